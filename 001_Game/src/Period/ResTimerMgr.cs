/*
 * Relays timer events to subscribers together with a resource id. Each
 * PeriodResTimerEventResponder holds one res id and forwards its timer's start, interval, stop and
 * destroy callbacks to the manager. The manager raises the matching event. Lookups go through a
 * dictionary keyed by res id.
 */
using System;
using System.Collections.Generic;
using Game;

namespace Game.Period
{
    public class ResTimerMgr : Singleton<ResTimerMgr>
    {
        /// <summary>
        /// Keyed by res id, not by the TimerMgr timer id.
        /// </summary>
        private Dictionary<int, TimerBase> timers = new Dictionary<int,TimerBase>();
        public ResTimerMgr()
        {

        }
        public delegate void TimerEventFun(TimerBase timer, int res_id);
        public event TimerEventFun OnTimerStart;
        public event TimerEventFun OnTimerEnd;
        public event TimerEventFun OnTimerInterval;
        public event TimerEventFun OnTimerDestroy;

        public void Load()
        {        
        }

        public void LoadServerOpenTimer(DateTime ServerOpenTime)
        {
        }

        /// <summary>
        /// TryGetValue leaves the out value null when the id is absent, so callers get null rather
        /// than an exception.
        /// </summary>
        public TimerBase FindTimerByResID(int res_id)
        {
            TimerBase timer;
            timers.TryGetValue(res_id, out timer);
            return timer;
        }

        /// <summary>
        /// An unknown res id counts as not running.
        /// </summary>
        public bool IsTimerRunning(int res_id)
        {
            TimerBase tb = this.FindTimerByResID(res_id);
            if (tb == null)
            {
                return false;
            }
            return tb.IsRunning();
        }

        /// <summary>
        /// Bound to one res id. The timer property is whatever timer it was attached to through
        /// AttachAndRegEventResponder.
        /// </summary>
        class PeriodResTimerEventResponder : ITimerEventResponder
        {
            private int mResID;
            private ResTimerMgr mgr;
            public PeriodResTimerEventResponder(ResTimerMgr _mgr, int _res_id)
            {
                this.mResID = _res_id;
                mgr = _mgr;
            }
            public int res_id
            {
                get
                {
                    return this.mResID;
                }
            }
            public override void OnStart()
            {
                mgr.OnStart(timer, this.res_id);
            }

            public override void OnInterval()
            {
                mgr.OnInterval(timer, this.res_id);
            }

            /// <summary>
            /// The timer's stop is reported as the manager's end event.
            /// </summary>
            public override void OnStop()
            {
                mgr.OnEnd(timer, this.res_id);
            }

            public override void OnDestroy()
            {
                mgr.OnDestroy(timer, this.res_id);
            }
        }


        /// <summary>
        /// The null check means that, with no subscribers, nothing is invoked and no exception is
        /// thrown. The other three raisers follow the same pattern.
        /// </summary>
        internal void OnStart(TimerBase timer, int res_id)
        {
            if(this.OnTimerStart != null)
                this.OnTimerStart.Invoke(timer, res_id);
        }

        
        internal void OnEnd(TimerBase timer, int res_id)
        {
            if (this.OnTimerEnd != null)
                this.OnTimerEnd.Invoke(timer, res_id);
        }

        internal void OnInterval(TimerBase timer, int res_id)
        {
            if (this.OnTimerInterval != null)
                this.OnTimerInterval.Invoke(timer, res_id);
        }
        
        internal void OnDestroy(TimerBase timer, int res_id)
        {
            if (this.OnTimerDestroy != null)
                this.OnTimerDestroy.Invoke(timer, res_id);
        }
    }
}
