/*
 * Runs a timer inside a repeating weekly window. A t_week_point gives the window's start as a
 * weekday, hour, minute and second. LoopPeriodWeekTimer starts once the current second falls
 * within m_KeepTime seconds after that point in the current week. While it runs, it fires an
 * interval every m_LoopInterval seconds, on a grid anchored at the window start. It stops once
 * more than m_KeepTime seconds have passed since the start. TimerBase.Update polls the Can*
 * checks, and the On* handlers keep the timing fields in step with the state.
 */
using System;

namespace Game.Period
{
    /// <summary>
    /// Holds a point within the week. Get and Compare treat the units as consecutive enum values,
    /// running from eDayOfWeek up to eSecond.
    /// </summary>
    public class t_week_point
    {
        public int dayofweek;
        public int hour;
        public int min;
        public int second;
        public t_week_point()
        {

        }
        /// <summary>
        /// Any unit outside the four known ones yields -1.
        /// </summary>
        public int Get(eWeekType _type)
        {
            switch (_type)
            {
                case eWeekType.eDayOfWeek:
                    return this.dayofweek;
                case eWeekType.eHour:
                    return this.hour;
                case eWeekType.eMin:
                    return this.min;
                case eWeekType.eSecond:
                    return this.second;
                default:
                    return -1;
            }
        }
        public int Compare(t_week_point other)
        {
            return this.Compare(other, eWeekType.eDayOfWeek);
        }
        /// <summary>
        /// Gives the factor that turns one of the next larger unit into this unit: 24 hours, 60
        /// minutes, 60 seconds. Unknown units give 0.
        /// </summary>
        public int GetTypeMaxValue(eWeekType _ty)
        {
            switch (_ty)
            {
                case eWeekType.eDayOfWeek:
                    return 6;
                case eWeekType.eHour:
                    return 24;
                case eWeekType.eMin:
                    return 60;
                case eWeekType.eSecond:
                    return 60;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Multiplies the factors of every unit above _From up to _ConvertTo. For example, _From
        /// eHour and _ConvertTo eSecond gives 60 (seconds) times 60 (minutes), which is 3600. A
        /// finer _From than _ConvertTo yields 0.
        /// </summary>
        public long CalculateCycleMaxValue(eWeekType _From, eWeekType _ConvertTo)
        {
            if (_From == _ConvertTo)
            {
                return 1;
            }
            if (_ConvertTo < _From)
            {
                return 0;
            }

            long cycle = 1;

            for (eWeekType loop = _ConvertTo; loop > _From; loop--)
            {
                cycle *= this.GetTypeMaxValue(loop);
            }

            return cycle;
        }
        public long CalculateCycleCountByType(eWeekType _ty)
        {
            if (_ty < 0)
            {
                return 0;
            }

            long count = this.Get(_ty);

            for (eWeekType loop = _ty; loop > 0; loop--)
            {
                count = this.Get(loop - 1) * this.GetTypeMaxValue(loop) + count;
            }

            return count;
        }
        /// <summary>
        /// Compares unit by unit from _begin down to seconds, so the first unit that differs
        /// decides the result; it returns 0 when all are equal.
        /// </summary>
        public int Compare(t_week_point other, eWeekType _begin)
        {
            for (eWeekType _type = _begin; _type <= eWeekType.eSecond; _type++)
            {
                int r1 = this.Get(_type);
                int r2 = other.Get(_type);
                if (r1 < r2)
                    return -1;
                if (r1 > r2)
                    return 1;
            }

            return 0;
        }
    }
    public class LoopPeriodWeekTimer : TimerBase
    {
        protected t_week_point m_StartPointDesc;
        /// <summary>
        /// A negative keep time makes CanStop true on the first running tick.
        /// </summary>
        protected long m_KeepTime;
        /// <summary>
        /// A negative interval turns interval events off. A zero interval is refused in OnStart.
        /// </summary>
        protected long m_LoopInterval;
        //运行时间
        protected long m_Start_Time;
        /// <summary>
        /// Absolute second of the last interval grid point. It is -1 while the timer is not
        /// running.
        /// </summary>
        protected long m_Last_Loop;
        public LoopPeriodWeekTimer(TimerMgr pMgr, int id)
            : base(pMgr, id)
        {
            m_Start_Time = -1;
            m_KeepTime = -1;
            m_LoopInterval = -1;
            m_Last_Loop = -1;
        }
        public bool Create(t_week_point _start, long _KeepTime, long _LoopInterval)
        {
            m_StartPointDesc = _start;
            m_KeepTime = _KeepTime;
            m_LoopInterval = _LoopInterval;

            return true;
        }
        public long GetStartTime()
        {
            return m_Start_Time;
        }
        public long GetKeepTime()
        {
            return m_KeepTime;
        }
        public long GetLoopInterval()
        {
            return m_LoopInterval;
        }
        /// <summary>
        /// Turns the weekly start point into an absolute second in the current week. It subtracts
        /// the offset of now from that point. Example: the start is Monday 10:00:00 and now is
        /// Wednesday 12:30:00; the offset is 2 days 2:30:00, which is 181800 s, so the begin is now
        /// minus 181800. If now falls earlier in the week than the point, the offset is negative
        /// and the begin lies in the future.
        /// </summary>
        public long CalculateBeginTime(TimeInfo _t)
        {
            TimeSpan t1 = new TimeSpan(((int)_t.Now.DayOfWeek) - m_StartPointDesc.dayofweek,
                                        _t.Now.Hour - m_StartPointDesc.hour,
                                        _t.Now.Minute - m_StartPointDesc.min,
                                        _t.Now.Second - m_StartPointDesc.second);
            long begin = _t.secondL - (long)(t1.TotalSeconds);
            long week = (long)TimeSpan.FromDays(7).TotalSeconds;
            if (begin > _t.secondL && _t.secondL <= begin - week + m_KeepTime)
            {
                begin -= week;
            }
            return begin;
        }
        public override bool CanStart(TimeInfo last, TimeInfo cur)
        {
            if (IsRunning())
            {
                return false;
            }
            // Only a new second can start the timer, so it is not restarted twice within one tick.
            if (cur.secondL == last.secondL)
            {
                return false;
            }
            long CheckTime = CalculateBeginTime(cur);
            // The window is inclusive at both ends: from the begin to the begin plus the keep
            // time.
            if (CheckTime <= cur.secondL && cur.secondL <= (CheckTime + m_KeepTime))
            {
                return true;
            }
            return false;
        }
        public override bool CanInterval(TimeInfo last, TimeInfo cur)
        {
            if (!IsRunning())
            {
                return false;
            }
            if (m_LoopInterval <= 0)
            {
                return false;
            }
            // The interval fires only once strictly more than m_LoopInterval seconds have passed
            // since the last grid point.
            if (cur.secondL - m_Last_Loop > m_LoopInterval)
            {
                return true;
            }
            return false;
        }
        public override bool CanStop(TimeInfo last, TimeInfo cur)
        {
            if (m_KeepTime < 0)
            {
                return true;
            }
            // The stop check measures from the window begin, not from when OnStart actually ran. A
            // timer started late in its window therefore stops on schedule.
            if (cur.secondL - m_Start_Time > m_KeepTime)
            {
                return true;
            }
            return false;
        }
        protected override void OnStart(TimeInfo last, TimeInfo cur)
        {
            base.OnStart(last, cur);
            m_Start_Time = CalculateBeginTime(cur);
            if (m_LoopInterval == 0)
            {
                // 防0
                MyLog.LogError("Error:m_LoopInterval==0");
                return;
            }
            // Snaps to the latest grid point at or before now, using integer division. Example: a
            // start of 1000, now 1250 and an interval of 100 give 1200. Without this, a timer
            // started mid-window would fire an interval at once.
            m_Last_Loop = m_Start_Time + ((cur.secondL - m_Start_Time) / m_LoopInterval) * m_LoopInterval;
        }
        protected override void OnInterval(TimeInfo last, TimeInfo cur)
        {
            base.OnInterval(last, cur);
            if (m_Last_Loop == -1)
            {
                m_Last_Loop = cur.secondL;
            }
            else
            {
                // Stepping by exactly one interval keeps later events on the grid, even when a
                // tick arrives late.
                m_Last_Loop += m_LoopInterval;
            }
        }
        protected override void OnStop(TimeInfo last, TimeInfo cur)
        {
            base.OnStop(last, cur);
            // Resetting both fields makes the next OnStart recompute them for the next week's
            // window.
            m_Start_Time = -1;
            m_Last_Loop = -1;
        }
    }
}
