/*
 * Turns refresh table rows into schedules, then answers how many refresh cycles separate two
 * moments and when a cycle starts. After the base table loads, FillData picks a schedule for each
 * row: a fixed-length cycle (CycleItem), a yearly date (MonthItem) or a monthly day (DayItem). It
 * wraps that schedule with the row ID in a LoopItem and stores it in both a list and an ID map.
 * Times are passed as TimeInfo, which holds a DateTime together with its whole-second offset from
 * TimeBaseMgr.cStartTime. The static helpers do the second-based arithmetic for CycleItem, while
 * the date schedules count calendar years or months.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class Refresh_Table : _Table<Refresh_TableItem>
    {

        /// <summary>
        /// Schedules in table enumeration order; m_LoopItemMap holds the same objects keyed by row
        /// ID.
        /// </summary>
        public List<LoopItem> m_LoopItems = new List<LoopItem>();
        protected Dictionary<int, LoopItem> m_LoopItemMap = new Dictionary<int, LoopItem>();

        public Refresh_Table()
            : base(new Dictionary<int, Refresh_TableItem>())
        {

        }

        /// <summary>
        /// Runs after base.FillData so that the enumerator sees the loaded rows, then rebuilds the
        /// schedules; returns true whatever the base returned.
        /// </summary>
        protected override bool FillData()
        {
            base.FillData();

            // The list and the map are both cleared, so a second fill with the same IDs starts
            // afresh.
            m_LoopItems.Clear();
            m_LoopItemMap.Clear();
            foreach (Refresh_TableItem kItem in this.getEnumerator())
            {
                int year = kItem.year;
                int month = kItem.month;
                int day = kItem.day;
                int hour = kItem.hour;
                int minute = kItem.minute;
                int second = kItem.second;
                ITimeItem item = null;
                // The first matching rule wins: year > 0 gives a fixed-length cycle, otherwise
                // month >= 0 gives a yearly date, otherwise day >= 0 gives a monthly day. A cycle
                // row with loop_time <= 0 is skipped and appears in neither collection.
                if (kItem.year > 0)
                {
                    if (kItem.loop_time <= 0)
                        continue;
                    item = new CycleItem(year, month, day, hour, minute, second, kItem.loop_time);
                }
                else if (kItem.month >= 0)
                {
                    item = new MonthItem(month, day, hour, minute, second);
                }
                else if (kItem.day >= 0)
                {
                    item = new DayItem(day, hour, minute, second);
                }
                LoopItem loopItem = new LoopItem(kItem.ID, item);
                m_LoopItems.Add(loopItem);
                // Dictionary.Add throws if the same ID occurs twice in one fill.
                m_LoopItemMap.Add(kItem.ID, loopItem);


            }
            return true;
        }

        /// <summary>
        /// 根据特定的起始时间，时间周期，当前时间，计算有多少个周期了
        /// </summary>
        public static long ann_time_cycle_count(long _tNow, long _tbegin, long _tcycle)
        {
            // A zero cycle is logged and counted as 0 rather than divided by.
            if (_tcycle == 0)
            {
                MyLog.LogError("Error:_tcycle==0");
                return 0;
            }

            // Integer division truncates toward zero: with begin 0 and cycle 60, now 130 gives 2,
            // and now -30 gives 0, not -1.
            long tdiff = _tNow - _tbegin;
            long tcount = tdiff / _tcycle;

            return tcount;
        }

        /// <summary>
        /// 两个时间相差了多少个周期
        /// </summary>
        public static long ann_time_span_cycle_count(long _tNow, long _tLast, long _tbegin, long _tcycle)
        {
            if (_tcycle == 0)
            {
                MyLog.LogError("Error:_tcycle==0");
                return 0;
            }

            // Both offsets are floored against the begin, so the difference counts the cycle
            // starts passed after last and up to now. Example: begin 0, cycle 60, last 50, now 130
            // gives 2 - 0 = 2; last -30, now 10 gives 0 - (-1) = 1.
            long tdiff_now = (_tNow - _tbegin);
            long tdiff_last = (_tLast - _tbegin);
            long tcount_now = FloorDiv(tdiff_now, _tcycle);
            long tcount_last = FloorDiv(tdiff_last, _tcycle);

            return tcount_now - tcount_last;
        }

        /// <summary>
        /// Division rounded toward negative infinity: a = -30, b = 60 gives q = 0 with remainder
        /// -30, and because the signs differ, q becomes -1.
        /// </summary>
        private static long FloorDiv(long a, long b)
        {
            long q = a / b;
            if (a % b != 0 && ((a < 0) != (b < 0)))
                q--;
            return q;
        }

        /// <summary>
        /// 计算指定的周期循环的开始时间
        /// </summary>
        public static long ann_get_start_time_by_cycle_count(long cycle_count, long _tbegin, long _tcycle)
        {
            // Inverse of the cycle count: begin 0, cycle 60, count 2 gives 120; negative counts
            // give starts before the begin.
            return _tbegin + _tcycle * cycle_count;
        }

        /// <summary>
        /// Returns null for an ID not loaded by the last FillData, including rows skipped for
        /// loop_time &lt;= 0.
        /// </summary>
        public LoopItem LoopItemMap(int id)
        {
            LoopItem hItem = null;
            if (m_LoopItemMap.TryGetValue(id, out hItem))
            {
                return hItem;
            }
            return null;
        }

        public enum eRefreshType
        {
            EveryDayFourClick = 26,
            P2PResetTime = 30,
        }

        /// <summary>
        /// One moment held in two forms that each constructor keeps in step: begin_second is the
        /// whole-second offset from TimeBaseMgr.cStartTime, and now is the DateTime.
        /// </summary>
        public class TimeInfo
        {

            public long begin_second = 0; //开始时间
            public DateTime now;

            public TimeInfo(DateTime _now)
            {
                // The cast truncates fractional seconds toward zero.
                begin_second = (long)(_now - TimeBaseMgr.cStartTime).TotalSeconds;
                now = _now;
            }
            public TimeInfo(long second)
            {
                begin_second = second;
                now = (TimeBaseMgr.cStartTime + TimeSpan.FromSeconds(second));
            }
            public TimeInfo(Game.TimeInfo gInfo)
            {
                now = gInfo.Now;
                begin_second = gInfo.secondL;
            }
        }

        /// <summary>
        /// Repeats once a year on a fixed month, day and time; mStartTime is that date in the year
        /// of TimeBaseMgr.cStartTime.
        /// </summary>
        public class MonthItem : ITimeItem
        {
            public DateTime mStartTime;
            public MonthItem(int month, int day, int hour, int minute, int second)
            {
                mStartTime = new DateTime(TimeBaseMgr.cStartTime.Year, month, day, hour, minute, second);
            }

            public DateTime GetResStartTime()
            {
                return mStartTime;
            }

            /// <summary>
            /// Number of yearly occurrences reached after last and up to now; 0 means both lie in
            /// the same year-long cycle.
            /// </summary>
            public long GetCycleCount(TimeInfo _tNow, TimeInfo _tLast)
            {
                return GetCycleCount(_tNow) - GetCycleCount(_tLast);
            }

            public long GetCycleCount(Refresh_Table.TimeInfo _tNow)
            {
                // One count per year since mStartTime's year, plus one if this year's date has
                // been reached. Example: the 1st of month 3 in year Y0, with now in month 4 of
                // Y0+2, gives 2 + 1 = 3; with now in month 2 of Y0+2, it gives 2.
                int diff = (_tNow.now.Year - mStartTime.Year);
                DateTime now = new DateTime(_tNow.now.Year, mStartTime.Month, mStartTime.Day,
                    mStartTime.Hour, mStartTime.Minute, mStartTime.Second);
                if (_tNow.now >= now)
                    return diff + 1;
                return diff;
            }

            public TimeInfo GetStartTime(TimeInfo _tNow, int iNexCycleCount)
            {
                // Offset 0 gives the most recent occurrence and 1 the next. Example: the 1st of
                // month 3, now in month 2 of year Y, offset 1: year becomes Y+1, then drops to Y
                // because this year's date is still ahead.
                int year = _tNow.now.Year;
                year += iNexCycleCount;
                DateTime now = new DateTime(_tNow.now.Year, mStartTime.Month, mStartTime.Day,
                    mStartTime.Hour, mStartTime.Minute, mStartTime.Second);
                if (_tNow.now < now)
                    year--;

                return new TimeInfo(new DateTime(year, mStartTime.Month, mStartTime.Day,
                    mStartTime.Hour, mStartTime.Minute, mStartTime.Second));
            }
        }

        /// <summary>
        /// Repeats monthly on a fixed day and time; mStartTime uses the year and month of
        /// TimeBaseMgr.cStartTime.
        /// </summary>
        public class DayItem : ITimeItem
        {
            public DateTime mStartTime;
            public DayItem(int day, int hour, int minute, int second)
            {
                mStartTime = new DateTime(TimeBaseMgr.cStartTime.Year, TimeBaseMgr.cStartTime.Month, day, hour, minute, second);
            }

            public DateTime GetResStartTime()
            {
                return mStartTime;
            }

            // The stored day and time in the given month; a month shorter than the stored day uses
            // its last day.
            DateTime OccurrenceIn(int year, int month)
            {
                return new DateTime(year, month, Math.Min(mStartTime.Day, DateTime.DaysInMonth(year, month)),
                    mStartTime.Hour, mStartTime.Minute, mStartTime.Second);
            }

            public long GetCycleCount(TimeInfo _tNow, TimeInfo _tLast)
            {
                return GetCycleCount(_tNow) - GetCycleCount(_tLast);
            }

            public long GetCycleCount(Refresh_Table.TimeInfo _tNow)
            {
                // Months elapsed since mStartTime's month, plus one if this month's occurrence has
                // been reached.
                int diff = (_tNow.now.Year - mStartTime.Year) * 12 + (_tNow.now.Month - mStartTime.Month);
                DateTime now = OccurrenceIn(_tNow.now.Year, _tNow.now.Month);
                if (_tNow.now >= now)
                    return diff + 1;
                return diff;
            }

            public TimeInfo GetStartTime(TimeInfo _tNow, int iNexCycleCount)
            {
                int year = _tNow.now.Year;
                int month = _tNow.now.Month;
                // Months are encoded as year * 12 + (month - 1) so that adding the offset carries
                // across years. Example: day 15, now the 20th of month 12 in year Y, offset 1
                // gives Y * 12 + 12, which decodes to month 1 of Y+1, so the 15th of that month.
                month--;
                int diff = year * 12 + month;
                diff += iNexCycleCount;
                DateTime now = OccurrenceIn(_tNow.now.Year, _tNow.now.Month);
                if (_tNow.now < now)
                    diff--;
                year = diff / 12;
                month = diff % 12;
                month++;
                return new TimeInfo(OccurrenceIn(year, month));

            }
        }

        /// <summary>
        /// Repeats every m_LoopTime seconds from a fixed moment; m_BeginTime is that moment's
        /// offset in seconds from TimeBaseMgr.cStartTime.
        /// </summary>
        public class CycleItem : ITimeItem
        {
            public long m_BeginTime;
            public long m_LoopTime;
            public DateTime m_TStartTime;
            public CycleItem(int year, int month, int day, int hour, int minute, int second, int loop_time)
            {
                DateTime ct = new DateTime(year, month, day, hour, minute, second);
                // A start before the base time is logged but kept, giving a negative m_BeginTime.
                if (ct < TimeBaseMgr.cStartTime)
                {
                    MyLog.LogError("Refresh Data Error id {0}! min DateTime is {1} , loop_time:{2} ",ct
                    , TimeBaseMgr.cStartTime, loop_time);
                    
                }
                long sec = (long)(ct - TimeBaseMgr.cStartTime).TotalSeconds;
                m_TStartTime = ct;
                m_BeginTime = sec;
                m_LoopTime = loop_time;
            }

            public DateTime GetResStartTime()
            {
                return m_TStartTime;
            }

            /// <summary>
            /// Uses the floored span count, so times before m_BeginTime still count each boundary
            /// crossed.
            /// </summary>
            public long GetCycleCount(TimeInfo _tNow, TimeInfo _tLast)
            {
                return Refresh_Table.ann_time_span_cycle_count(_tNow.begin_second, _tLast.begin_second,
                    m_BeginTime, m_LoopTime);
            }

            /// <summary>
            /// Takes an absolute cycle index, unlike GetStartTime, which counts from the cycle
            /// holding a given time.
            /// </summary>
            public TimeInfo ComputeStartTimeByCycleCount(long cycle_count)
            {
                return new TimeInfo(Refresh_Table.ann_get_start_time_by_cycle_count(cycle_count,
                    m_BeginTime, m_LoopTime));
            }


            public long GetCycleCount(Refresh_Table.TimeInfo _tNow)
            {
                // Truncating count of whole cycles since m_BeginTime; a time less than one cycle
                // before it gives 0.
                return Refresh_Table.ann_time_cycle_count(_tNow.begin_second,
                m_BeginTime, m_LoopTime);
            }

            public Refresh_Table.TimeInfo GetStartTime(Refresh_Table.TimeInfo _tNow, int iNexCycleCount)
            {
                long now_loop_count = Refresh_Table.ann_time_cycle_count(_tNow.begin_second,
                m_BeginTime, m_LoopTime);
                now_loop_count += iNexCycleCount;
                // As for month and day schedules, an offset of 0 gives the start of the current
                // cycle. Example: begin 0, loop 60, now 130 gives count 2 and returns 120.
                return new TimeInfo(Refresh_Table.ann_get_start_time_by_cycle_count(now_loop_count, m_BeginTime, m_LoopTime));
            }
        }

        /// <summary>
        /// Shared contract of the three schedules: the one-argument GetCycleCount is a running
        /// count of cycles reached, the two-argument form is now's count minus last's, and
        /// GetStartTime turns an offset from the current cycle into that cycle's start.
        /// </summary>
        public interface ITimeItem
        {
            DateTime GetResStartTime();
            long GetCycleCount(TimeInfo _tNow, TimeInfo _tLast);
            long GetCycleCount(TimeInfo _tNow);
            TimeInfo GetStartTime(TimeInfo _tNow, int iNexCycleCount);
        }

        /// <summary>
        /// Pairs a refresh row ID with its schedule and forwards each call to it.
        /// </summary>
        public class LoopItem
        {
            public int m_ID;
            ITimeItem mTimeItem = null;

            public LoopItem(int id, ITimeItem item)
            {
                m_ID = id;
                mTimeItem = item;
            }
            public ITimeItem timeItem
            {
                get
                {
                    return mTimeItem;
                }
            }

            public int id
            {
                get
                {
                    return m_ID;
                }
            }

            public bool IsSameCycle(TimeInfo _tNow, TimeInfo _tLast)
            {
                // True when no cycle start falls after last and at or before now, so no refresh
                // boundary was crossed; now earlier than a passed boundary of last gives a
                // negative count and false.
                return mTimeItem.GetCycleCount(_tNow, _tLast) == 0;
            }


            public long GetCycleCount(TimeInfo _tNow, TimeInfo _tLast)
            {
                return mTimeItem.GetCycleCount(_tNow, _tLast);
            }

            public TimeInfo GetStartTime(TimeInfo _tNow, int iNexCycleCount)
            {
                return mTimeItem.GetStartTime(_tNow, iNexCycleCount);
            }
        }
    }
}
