/*
 * A game clock measured in seconds and milliseconds from a fixed start date, with an offset that
 * SetTime can change. Each Update samples the time, builds a FrameTimer from the previous sample,
 * runs every frame callback, then pops due timed events from a priority queue ordered by their
 * next second. Repeating events are pushed back with their next due time. Nothing is locked, so
 * everything runs on one thread.
 */
using System;
using System.Collections.Generic;
using Game.Collections;

namespace Game
{
    public class FrameTimer
    {
        /// <summary>
        /// Holds the previous sample, not the new one, because makeFrameTime stores tLast here.
        /// </summary>
        public TimeInfo t;

        public TimeSpan Elapse;
        /// <summary>
        /// Elapsed milliseconds between the two samples.
        /// </summary>
        public int iElapse;
        public long lElapse;
        public float deltaTime;
    }

    // 时间信息
    public class TimeInfo
    {
        public DateTime Now;
        public int second;
        public long secondL;
        public double secondD;
        public long ticks;
    }

    public class TimeBaseMgr
    {
		//时间事件处理
        public interface IEventHandle
        {
            int excCount { get; }
            event OnTimeEvent onEvent;
            void Cancle();
        }

        private class EventInfo : IEventHandle
        {
            public int mSecondPerEvent;
            public int mNextEventSecond;

			public event OnTimeEvent onEvent;

            /// <summary>
            /// -1 repeats forever, a positive value is the number of runs left, and 0 means
            /// finished or cancelled.
            /// </summary>
            public int eventCount = -1;
            private int mExcCount = 0;
            public int excCount { get { return mExcCount; } }

            /// <summary>
            /// Returns whether to reschedule. A count of 1 runs once and returns false, while 3
            /// returns true, true, then false. With no handler, the run is counted but the event is
            /// dropped.
            /// </summary>
            public bool Exc(TimeInfo curTime)
            {
                if(eventCount == 0)//已经被回收的事件
                    return false;

                mExcCount++;

                if (onEvent != null)
                {
                    onEvent(curTime);

                    if (eventCount < 0)
                        return true;
                    if (eventCount > 0)
                        eventCount--;
                    return eventCount > 0;
                }
                return false;
            }

            public void Cancle()
            {
                eventCount = 0;
            }
        }

        private class EventInfoCom : IComparer<EventInfo>
        {
            /// <summary>
            /// Update stops at the first top entry that is not yet due, so this reversed order must
            /// put the earliest next second on top.
            /// </summary>
            public int Compare(EventInfo x, EventInfo y)
            {
                return y.mNextEventSecond.CompareTo(x.mNextEventSecond);
            }
        }
        //时间起点为2016_1_1
        public static readonly DateTime cStartTime = new DateTime(2016, 1, 1);

        /// <summary>
        /// Sample from the latest Update, which is what the second, ticks and Now properties
        /// report.
        /// </summary>
        TimeInfo mCurTime;
        TimeInfo mLastTime;

		//时间偏移量
        TimeSpan mTimeOffset = new TimeSpan(0);

		//逻辑帧事件
        public delegate void OnUpdateEvent(FrameTimer frame);
        List<OnUpdateEvent> mFrameEvents = new List<OnUpdateEvent>();

        /// <summary>
        /// A cancelled event stays queued until its due second, then Exc returns false and it is
        /// dropped.
        /// </summary>
        PriorityQueue<EventInfo> mCurstomEvents = new PriorityQueue<EventInfo>(new EventInfoCom());

        public TimeBaseMgr()
        {
            mCurTime = this.makeTimeInfo();
            mLastTime = mCurTime;
        }

        public DateTime Now
        {
            get { return mCurTime.Now; }
        }

        public int second
        {
            get { return mCurTime.second; }
        }

        public long secondL
        {
            get { return mCurTime.secondL; }
        }

        public double secondD
        {
            get { return mCurTime.secondD; }
        }

        public long ticks
        {
            get { return mCurTime.ticks; }
        }

        public TimeInfo curTime
        {
            get { return mCurTime; }
        }

        public void Clear()
        {
            mCurstomEvents.Clear();
            mFrameEvents.Clear();
        }

        public void AddFrameUpdate(OnUpdateEvent _update)
        {
            mFrameEvents.Add(_update);
        }

        public delegate void OnTimeEvent(TimeInfo time);

        public IEventHandle AddEvent(int iSecondPerEvent, OnTimeEvent _event = null)
        {
            return AddEventEx(iSecondPerEvent, -1, _event);
        }

        public IEventHandle AddOnceEvent(int iSecondPerEvent, OnTimeEvent _event = null)
        {
            return AddEventEx(iSecondPerEvent, 1, _event);
        }

        //指定执行次数
        public IEventHandle AddEventEx(int iSecondPerEvent, int iEventCount, OnTimeEvent _event = null)
        {
            EventInfo ei = new EventInfo();
            ei.mSecondPerEvent = iSecondPerEvent;

			//这里不释放所以时间不偏移
            ei.mNextEventSecond = this.second + iSecondPerEvent;
            ei.eventCount = iEventCount;
            if (_event != null)
            {
                ei.onEvent += _event;
            }
            mCurstomEvents.Push(ei);

            return ei;
        }

        public void RemoveEvent(IEventHandle handle)
        {
            if (handle != null)
            {
                handle.Cancle();
            }
        }

		//创建时间信息
		TimeInfo makeTimeInfo()
		{
			return makeTimeInfo(DateTime.Now + mTimeOffset);
		}

        static public TimeInfo makeTimeInfoBySecond(int _second)
        {
            return makeTimeInfo(cStartTime + TimeSpan.FromSeconds(_second));
        }

        /// <summary>
        /// ticks holds milliseconds. For example, 1.5 s after cStartTime gives secondD 1.5, second
        /// 1 and ticks 1500.
        /// </summary>
        static public TimeInfo makeTimeInfo(DateTime t)
        {
            TimeInfo res = new TimeInfo();
            res.Now = t;

            TimeSpan ts = res.Now - cStartTime;
            res.secondD = ts.TotalSeconds;
            res.secondL = (long)res.secondD;
            res.second = (int)res.secondL;
            res.ticks = ts.Ticks / TimeSpan.TicksPerMillisecond;

            return res;
        }

		//设置时间
        public void SetTime(DateTime time)
        {
            // The offset stays fixed afterwards, so later samples follow the real clock shifted by
            // it. For example, a time one hour ahead keeps the clock one hour ahead.
            mTimeOffset = time - DateTime.Now;
        }
        
        //创建新的时间信息间隔
        static public FrameTimer makeFrameTime(TimeInfo tLast, TimeInfo tNew)
        {
            FrameTimer ft = new FrameTimer();
            ft.t = tLast;
            ft.Elapse = tNew.Now - tLast.Now;
            ft.lElapse = tNew.ticks - tLast.ticks;
            ft.iElapse = (int)ft.lElapse;
            // Milliseconds to seconds, so 16 ms gives 0.016.
            ft.deltaTime = ft.iElapse * 0.001f;

            return ft;
        }

		//时间信息更新
        public FrameTimer Update()
        {
            TimeInfo t = this.makeTimeInfo();

            mLastTime = mCurTime;
            mCurTime = t;

            FrameTimer ft = makeFrameTime(this.mLastTime, t);

			//处理逻辑帧事件
            foreach (OnUpdateEvent upd in mFrameEvents)
            {
                // Iterated with foreach, so registering another frame callback from inside one
                // throws InvalidOperationException.
                upd(ft);
            }

			//处理时间事件
            while (mCurstomEvents.Count > 0)
            {
                EventInfo id = mCurstomEvents.Top();
                // Catches up within one call. For example, a 1-second repeater due at 100 whose
                // Update sees 103 runs four times, at 100, 101, 102 and 103.
                if (mCurTime.secondL >= id.mNextEventSecond)
                {
                    mCurstomEvents.Pop();

                    if (id.Exc(this.mCurTime))
                    {
                        id.mNextEventSecond += id.mSecondPerEvent;
                        mCurstomEvents.Push(id);
                    }
                }
                else
                {
                    break;
                }
            }

            return ft;
        }
    }
}
