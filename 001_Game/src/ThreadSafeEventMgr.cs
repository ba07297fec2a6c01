/*
 * Tracks request results that any thread may fill, with all table access under a lock on the
 * dictionary. OpenEvent stamps an absolute deadline on the TimeMgr clock. SetResult stores a
 * value, and Update, driven by a FrameTimer, marks expired entries as timed out and drops finished
 * ones. Callers poll an Event's flags with the Wait helpers, which measure their own limit in real
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Game
{
    //事件处理
    public class ThreadSafeEventMgr
    {
        public class Event
        {
            public int id;
            /// <summary>
            /// Absolute deadline in seconds on the TimeMgr clock, not a duration.
            /// </summary>
            public float time_out;
            public bool isTimeout = false;

            public bool hasResult { get; protected set; }
            public object result { get; protected set; }

            public void SetResult(object ret)
            {
                result = ret;
                Thread.MemoryBarrier();
                hasResult = true;
            }
        }

        Dictionary<int, Event> events = new Dictionary<int, Event>();
        List<int> deletes = new List<int>();

        private int next_id = 0;

        public Event OpenEvent(float time_out)
        {
            lock (events)
            {
                int id;
                do
                {
                    // Wraps to 0 after int.MaxValue and skips ids that are still open.
                    id = next_id++;
                    if (next_id < 0)
                        next_id = 0;
                } while (events.ContainsKey(id));

                Event e = new Event();
                e.id = id;
                // Needs TimeMgr.singleton to exist. For example, second 5000 with time_out 3 gives
                // a deadline of 5003.
                e.time_out = time_out + TimeMgr.singleton.second;

                events[id] = e;

                return e;
            }
        }

        public void Update(FrameTimer ft)
        {
            lock (events)
            {
                foreach (var e in events.Values)
                {
                    // The deadline is checked first, so an entry past its deadline is marked timed
                    // out even if its result has also arrived. hasResult is kept in that case.
                    if (ft.t.second >= e.time_out)
                    {
                        e.isTimeout = true;
                        // Removal waits until after the loop, because a dictionary cannot change
                        // while it is being enumerated.
                        deletes.Add(e.id);
                        continue;
                    }
                    if (e.hasResult)
                    {
                        deletes.Add(e.id);
                        continue;
                    }
                }
                foreach (var d in deletes)
                    events.Remove(d);
            }
            deletes.Clear();
        }

        public void SetResult(int id, object v)
        {
            lock (events)
            {
                Event e;
                // Results for ids that were never opened or were already removed are ignored.
                if (events.TryGetValue(id, out e))
                {
                    e.SetResult(v);
                }
            }
        }

        //等待响应
        public static bool Wait(Action update, Func<bool> com, float ftime)
        {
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

        /// <summary>
        /// hasResult is checked before isTimeout, and isTimeout is set only by Update. ftime caps
        /// the wait on its own, independent of the event's deadline, and after ftime the result is
        /// simply whether a value has arrived.
        /// </summary>
        public static bool Wait(Event _event, float ftime)
        {
            if (_event.hasResult)
            {
                return true;
            }
            if(_event.isTimeout)
            {
                return false;
            }

            DateTime t = DateTime.Now + TimeSpan.FromSeconds(ftime);
            while (DateTime.Now < t)
            {
                if (_event.hasResult)
                {
                    return true;
                }
                if(_event.isTimeout)
                {
                    return false;
                }
                Thread.Sleep(1);
            }

            return _event.hasResult;
        }

        /// <summary>
        /// update runs before every check, so a caller on the Update thread can advance the manager
        /// itself while waiting.
        /// </summary>
        public static bool Wait(Action update, Event _event, float ftime)
        {
            update();
            if (_event.hasResult)
            {
                return true;
            }

            if(_event.isTimeout)
            {
                return false;
            }

            DateTime t = DateTime.Now + TimeSpan.FromSeconds(ftime);
            while (DateTime.Now < t)
            {
                update();
                if (_event.hasResult)
                {
                    return true;
                }
                if(_event.isTimeout)
                {
                    return false;
                }
                Thread.Sleep(1);
            }

            return _event.hasResult;
        }
    }
}
