/*
 * Provides the shared timer core. TimerMgr owns every timer in a dictionary keyed by id and
 * subscribes to TimeMgr's second-change event. On each new second it calls Update on every timer,
 * passing the previous and current TimeInfo. Each TimerBase is a small state machine: eWait moves
 * to eRunning when CanStart holds, and eRunning returns to eWait when CanStop holds. Distroy moves
 * it to the final eDestroy state. Subclasses supply the Can* rules, and attached
 * ITimerEventResponder objects hear each transition. Destroying timers and removing responders are
 * both deferred until iteration over their collections has ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;

namespace Game.Period
{
    /// <summary>
    /// A base class whose callbacks do nothing, so a subclass overrides only the events it needs.
    /// The timer link is null until AttachAndRegEventResponder sets it.
    /// </summary>
    public class ITimerEventResponder
    {
        protected TimerBase m_pTimer;
        public ITimerEventResponder()
        {
            this.m_pTimer = null;
        }
        public TimerBase timer
        {
            get
            {
                return m_pTimer;
            }
        }
        public void AttachAndProductID(TimerBase pTimer)
        {
            this.m_pTimer = pTimer;
        }
        public virtual void OnStart()
        {
        }
        public virtual void OnInterval()
        {
        }
        public virtual void OnStop()
        {
        }
        public virtual void OnDestroy()
        {
        }
    }

    public class TimerBase
    {
        //id;
        protected int m_id;
        /// <summary>
        /// Starts in eWait. It only becomes eDestroy through Distroy, and a destroyed timer ignores
        /// Update from then on.
        /// </summary>
        protected eTimerState m_State;
        /// <summary>
        /// The optional timer this one depends on. This timer is held stopped while its dependency
        /// sits in eWait.
        /// </summary>
        protected TimerBase m_depend;
        protected TimerMgr m_pMgr;
        protected List<ITimerEventResponder> m_EventResponderTable = new List<ITimerEventResponder>();
        /// <summary>
        /// Responders queued for removal. They are taken out only after event dispatch, because
        /// removing from m_EventResponderTable during a foreach over it would throw
        /// InvalidOperationException.
        /// </summary>
        protected List<ITimerEventResponder> m_WillDeleteResponders = new List<ITimerEventResponder>();
        public TimerBase(TimerMgr pMgr, int id)
        {
            this.m_pMgr = pMgr;
            m_id = id;
            m_State = eTimerState.eWait;
        }
        /// <summary>
        /// The base rules never fire. Subclasses override the three checks.
        /// </summary>
        public virtual bool CanStart(TimeInfo last, TimeInfo cur)
        {
            return false;
        }
        public virtual bool CanInterval(TimeInfo last, TimeInfo cur)
        {
            return false;
        }
        public virtual bool CanStop(TimeInfo last, TimeInfo cur)
        {
            return false;
        }
        public int id
        {
            get
            {
                return m_id;
            }
        }
        public eTimerState state
        {
            get
            {
                return m_State;
            }
        }
        public virtual void Update(TimeInfo last, TimeInfo cur)
        {
            if (this.state == eTimerState.eDestroy)
            {
                return ;
            }
            // A destroyed dependency is dropped, and this timer then runs on its own rules. A
            // waiting dependency stops this timer if it is running and skips the rest of the tick.
            if (m_depend != null)
            {
                TimerBase depend = m_depend;
                if (depend != null)
                {
                    if (m_depend.state == eTimerState.eDestroy)
                    {
                        this.m_depend = null;
                    }
                    else if (depend.state == eTimerState.eWait)
                    {
                        if (IsRunning())
                        {
                            this.OnStop(last,cur);
                        }
                        return;
                    }
                }
            }
            if (this.state == eTimerState.eWait)
            {
                if (this.CanStart(last, cur))
                {
                    this.OnStart(last, cur);
                }
            }
            else if (this.state == eTimerState.eRunning)
            {
                // The interval is checked before the stop, so the tick that ends the timer can
                // still deliver a final interval first.
                if (this.CanInterval(last, cur))
                {
                    this.OnInterval(last, cur);
                }
                if (this.CanStop(last, cur))
                {
                    this.OnStop(last, cur);
                }
            }
            // Pending removals are applied after all callbacks of this tick have run.
            this.UpdateWillDeleteResponders();
        }

        private void UpdateWillDeleteResponders()
        {
            if (m_WillDeleteResponders.Count <= 0)
            {
                return;
            }
            foreach (ITimerEventResponder r in m_WillDeleteResponders)
            {
                m_EventResponderTable.Remove(r);
            }
            m_WillDeleteResponders.Clear();
        }
        public void SetDependTimer(TimerBase _depend)
        {
            this.m_depend = _depend;
        }
        public TimerBase depend
        {
            get
            {
                return m_depend;
            }
        }
        /// <summary>
        /// Attaches the responder to this timer and then registers it. Registering the same
        /// responder twice makes it receive every event twice.
        /// </summary>
        public void AttachAndRegEventResponder(ITimerEventResponder pEventResponder)
        {
            pEventResponder.AttachAndProductID(this);
            m_EventResponderTable.Add(pEventResponder);
        }
        /// <summary>
        /// Only queues the responder. It keeps receiving events until the next Update or Distroy.
        /// </summary>
        public void UnRegAndDeleteEventResponder(ITimerEventResponder pEventResponder)
        {
            m_WillDeleteResponders.Add(pEventResponder);
        }
        public bool IsRunning()
        {
            return state == eTimerState.eRunning;
        }
        protected virtual void OnStart(TimeInfo last, TimeInfo cur)
        {
            // The state is set before responders are notified, so a responder calling IsRunning
            // sees true.
            this.m_State = eTimerState.eRunning;
            foreach (ITimerEventResponder pEventResponder in m_EventResponderTable)
            {
                pEventResponder.OnStart();
            }
        }
        protected virtual void OnInterval(TimeInfo last, TimeInfo cur)
        {
            foreach (ITimerEventResponder pEventResponder in m_EventResponderTable)
            {
                pEventResponder.OnInterval();
            }
        }
        protected virtual void OnStop(TimeInfo last, TimeInfo cur)
        {
            this.m_State = eTimerState.eWait;
            foreach (ITimerEventResponder pEventResponder in m_EventResponderTable)
            {
                pEventResponder.OnStop();
            }
        }
        //释放计时器
        public virtual void Distroy()
        {
            this.UpdateWillDeleteResponders();
            if (this.IsRunning())
            {
                this.OnStop(m_pMgr.lastProcessTime,TimeMgr.singleton.curTime);
            }
            foreach (ITimerEventResponder pEventResponder in m_EventResponderTable)
            {
                pEventResponder.OnDestroy();
            }
            m_EventResponderTable.Clear();
            this.m_State = eTimerState.eDestroy;
        }
    }
    public class TimerMgr : Singleton<TimerMgr>
    {       
        /// <summary>
        /// The TimeInfo of the last processed second. It is handed to timers as the last argument
        /// and used as the base for Calculagraph start offsets.
        /// </summary>
        protected TimeInfo m_lastTime;
        protected Dictionary<int, TimerBase> m_Timers = new Dictionary<int, TimerBase>();
        /// <summary>
        /// Ids queued for destruction. They are processed after the Update loop, because removing
        /// from m_Timers while enumerating its Values would throw.
        /// </summary>
        protected List<int> m_WillDistroyTimer = new List<int>();
        private int m_last_use_id;
        public TimerMgr()
        {
            this.m_last_use_id = 0;
            m_lastTime = TimeMgr.singleton.curTime;
            // This subscription drives all timer updates. Update is private and is reached only
            // through this event.
            TimeMgr.singleton.AddEvent(1, this.Update);
        }

        public LoopPeriodTimer CreatePeriodTimer(t_loop_time_point _start, long _KeepTime, long _LoopInterval)
        {
            LoopPeriodTimer LPT = new LoopPeriodTimer(this, ProductID());
            if (LPT != null)
            {
                LPT.Create(_start, _KeepTime, _LoopInterval);
                this.m_Timers[LPT.id] = LPT;
            }
            return LPT;
        }
        public LoopPeriodWeekTimer CreatePeriodWeekTimer(t_week_point _start, long _KeepTime, long _LoopInterval)
        {
            LoopPeriodWeekTimer LPT = new LoopPeriodWeekTimer(this, ProductID());
            if (LPT != null)
            {
                LPT.Create(_start, _KeepTime, _LoopInterval);
                this.m_Timers[LPT.id] = LPT;
            }
            return LPT;
        }
        public Calculagraph CreateCalculagraph(long _start, long _KeepTime, long _LoopInterval)
        {
            Calculagraph calcgraph = new Calculagraph(this, ProductID());
            if (calcgraph != null)
            {
                // For this timer type _start is relative: an offset in seconds from the last
                // processed second, not an absolute second.
                calcgraph.Create(_start + this.m_lastTime.secondL, _KeepTime, _LoopInterval);
                this.m_Timers[calcgraph.id] = calcgraph;
            }
            return calcgraph;
        }
        public void DistroyTimer(int id)
        {
            TimerBase timer = this.GetTimerByID(id);
            if (timer != null)
            {
                this.DistroyTimer(timer);
            }
        }
        /// <summary>
        /// Only queues the id, and only if the timer is still registered. The actual Distroy
        /// happens in DistroyWillDistroyTimers.
        /// </summary>
        public void DistroyTimer(TimerBase timer)
        {
            if (timer != null)
            {
                int timerid = timer.id;
                if (GetTimerByID(timerid) != null)
                {
                    this.m_WillDistroyTimer.Add(timerid);
                }
            }
        }
        /*
         * 更新系统
         */
        private void Update(TimeInfo t)
        {
            // Repeated events within the same second are ignored. Each second is processed once.
            if (m_lastTime.secondL == t.secondL)
            {
                return;
            }
            foreach (TimerBase timer in this.m_Timers.Values)
            {
                timer.Update(m_lastTime, t);
                // A timer that became destroyed during this tick is queued for removal. An id
                // queued twice is harmless, because the second lookup simply fails.
                if (timer.state == Period.eTimerState.eDestroy)
                {
                    m_WillDistroyTimer.Add(timer.id);
                }
            }
            this.DistroyWillDistroyTimers();
            // m_lastTime advances only after every timer has seen the pair of old time and new
            // time.
            m_lastTime = t;
        }
        //释放定时器
        public void Distroy()
        {
            this.DistroyWillDistroyTimers();

            foreach (TimerBase timer in this.m_Timers.Values)
            {
                if (timer != null)
                    timer.Distroy();
            }
            m_Timers.Clear();
        }
        public void DistroyWillDistroyTimers()
        {
            foreach (int id in this.m_WillDistroyTimer)
            {
                TimerBase timer = null;
                if (m_Timers.TryGetValue(id, out timer))
                {
                    // Removed first, so a timer whose stop queues itself again is not re-added
                    // to the list being walked.
                    m_Timers.Remove(id);
                    timer.Distroy();
                }
            }
            m_WillDistroyTimer.Clear();
        }
        /// <summary>
        /// Increments the id and skips ids still in use. When the int wraps past int.MaxValue to a
        /// negative value, it restarts at 0, so ids stay non-negative.
        /// </summary>
        protected int ProductID()
        {
            do
            {
                m_last_use_id++;
                if (m_last_use_id < 0)
                {
                    m_last_use_id = 0;
                }
            } while (null != GetTimerByID(m_last_use_id));

            return m_last_use_id;
        }
        public TimeInfo lastProcessTime
        {
            get
            {
                return m_lastTime;
            }
        }
        //公用方法
        public TimerBase GetTimerByID(int id)
        {
            TimerBase bp;
            if (m_Timers.TryGetValue(id, out bp))
            {
                return bp;
            }
            return null;
        }
    }
}
