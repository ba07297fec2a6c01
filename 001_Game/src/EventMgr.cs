/*
 * Tracks pending requests by integer id, each with a one-shot timeout scheduled on a TimeBaseMgr.
 * A result arrives either through SetResult(id, value) or from the timeout firing during
 * TimeBaseMgr.Update, and whichever comes first removes the entry and raises onResult exactly
 * once. Everything runs on the thread that drives the TimeBaseMgr, because nothing is locked. The
 * static Wait helpers busy-poll a condition for up to a number of real seconds.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace Game
{
    //事件处理
    public class EventMgr
    {
        public interface IEvent
        {
            int id { get; }
            event Action<IEvent, object, bool> onResult;
        }

        private class Event : IEvent
        {
            public int _id;
            public int id { get { return _id; } }

            public TimeBaseMgr.IEventHandle timeoutHandle;

            public event Action<IEvent, object, bool> onResult;
            public void SetResult(object ret, bool isTimeout)
            {
                if(onResult != null)
                    onResult(this, ret, isTimeout);
            }
        }

        /// <summary>
        /// Open requests by id. An id is removed when its result or timeout is delivered, so it can
        /// then be reused.
        /// </summary>
        Dictionary<int, Event> events = new Dictionary<int, Event>();
        List<int> deletes = new List<int>();

        private int next_id = 0;
        TimeBaseMgr timeMgr;

        public EventMgr(TimeBaseMgr timeMgr)
        {
            this.timeMgr = timeMgr;
        }

        public IEvent OpenEvent(int time_out)
        {
            int id;
            do
            {
                // After int.MaxValue the increment wraps to a negative value and the counter
                // restarts at 0. The loop skips any id that is still open.
                id = next_id ++;
                if (next_id < 0)
                    next_id = 0;
            } while (events.ContainsKey(id));

            Event e = new Event();
            e._id = id;

            // The timeout is in whole seconds on the manager's clock. It fires on the first Update
            // whose second reaches the current second plus time_out.
            var timeoutHandle = timeMgr.AddOnceEvent(time_out);
            e.timeoutHandle = timeoutHandle;
            // On timeout, the request is dropped from the table and listeners receive a null
            // result with isTimeout set to true.
            timeoutHandle.onEvent += (TimeInfo t) => {
                events.Remove(e.id);
                e.SetResult(null, true);
            };

            events[id] = e;
            return e;
        }

        public void SetResult(int id, object v)
        {
            Event e;
            if (events.TryGetValue(id, out e))
            {
                events.Remove(id);

                if(e.timeoutHandle != null)
                {
                    // excCount 0 means the timeout has not run yet. It is cancelled so it cannot
                    // fire later. If the timeout already ran, the late value is discarded.
                    if (e.timeoutHandle.excCount == 0)
                    {
                        e.timeoutHandle.Cancle();
                        e.SetResult(v, false);
                    }
                }
                else
                {
                    e.SetResult(v, false);
                }
            }
        }

        //等待响应
        public static bool Wait(Action update, Func<bool> com, float ftime)
        {
            // Calls update before every check so the condition can change on this same thread. It
            // sleeps about 1 ms between rounds and makes one final check after the deadline.
            update();
            if (com())
            {
                return true;
            }

            DateTime t = DateTime.Now + TimeSpan.FromSeconds(ftime);
            while (DateTime.Now < t)
            {
                update();
                if (com())
                {
                    return true;
                }
                Thread.Sleep(1);
            }

            return com();
        }

        //等待响应
        public static bool Wait(Func<bool> com, float ftime)
        {
            // Same polling as the overload above, without an update step, so only another thread
            // can make com become true.
            if (com())
            {
                return true;
            }

            DateTime t = DateTime.Now + TimeSpan.FromSeconds(ftime);
            while (DateTime.Now < t)
            {
                if (com())
                {
                    return true;
                }
                Thread.Sleep(1);
            }

            return com();
        }

    }
}
