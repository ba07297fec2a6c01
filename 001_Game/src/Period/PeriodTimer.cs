/*
 * Timers that decide, from the previous and current TimeInfo, when to start, when to fire interval
 * ticks and when to stop. Calculagraph works from a fixed begin second with an optional duration
 * and loop interval. LoopPeriodTimer starts from a repeating calendar point in t_loop_time_point,
 * whose negative fields are filled from the current time. t_time_point reads fields by eTimeType,
 * compares them and folds them into cycle counts. Both timers align m_Last_Loop to whole intervals
 * from the start.
 */
using System;

namespace Game.Period
{
    public class Calculagraph : TimerBase
    {
        /// <summary>
        /// Seconds on the same scale as TimeInfo.secondL; -1 marks an unset value.
        /// </summary>
        public Int64 m_BeginTime;
        public Int64 m_KeepTime;
        public Int64 m_LoopInterval;
        public bool m_IsLimitTime;

        protected Int64 m_Last_Loop;
        public Calculagraph(TimerMgr pMgr, int id)
            : base(pMgr, id)
        {
            m_BeginTime = -1;
            m_KeepTime = -1;
            m_LoopInterval = -1;
            m_Last_Loop = -1;
            m_IsLimitTime = true;
        }
        /// <summary>
        /// A negative _KeepTime turns off the end limit, so CanStop never returns true; m_KeepTime
        /// then keeps its previous value.
        /// </summary>
        public bool Create(Int64 _begin, Int64 _KeepTime, Int64 _LoopInterval)
        {
            m_BeginTime = _begin;
            m_LoopInterval = _LoopInterval;
            if (_KeepTime < 0)
            {
                m_IsLimitTime = false;
            }
            else
            {
                m_IsLimitTime = true;
                m_KeepTime = _KeepTime;
            }
            return true;
        }
        public override bool CanStart(TimeInfo last, TimeInfo cur)
        {
            if (IsRunning())
            {
                return false;
            }

            if (cur == last)
            {
                return false;
            }
            //查看是否到了时间
            if (cur.secondL >= m_BeginTime)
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
            //不适合循环
            if (m_LoopInterval < 0)
            {
                return false;
            }

            // The comparison is strict: with interval 30 and last loop 160, a tick is reported at
            // 191 but not at 190.
            if ((cur.secondL - m_Last_Loop) > m_LoopInterval)
            {
                return true;
            }

            return false;
        }
        public override bool CanStop(TimeInfo last, TimeInfo cur)
        {
            if (!m_IsLimitTime)
            {
                return false;
            }
            // For example, begin 100 and keep 60 reports a stop from second 160 on.
            Int64 endTime = m_BeginTime + m_KeepTime;
            if (cur.secondL >= endTime)
            {
                return true;
            }
            return false;
        }

        protected override void OnStart(TimeInfo last, TimeInfo cur)
        {
            base.OnStart(last, cur);
            if (m_LoopInterval == 0)
            {
                MyLog.LogError("Error: m_LoopInterval==0");
                return;
            }

            // Aligns to the latest whole interval since begin. With begin 100, interval 30 and
            // current 175, this gives 100 + (75/30)*30 = 160, so the next tick waits until after
            // 190.
            m_Last_Loop = m_BeginTime + ((cur.secondL - m_BeginTime) / m_LoopInterval) * m_LoopInterval;
        }
        protected override void OnInterval(TimeInfo last, TimeInfo cur)
        {
            base.OnInterval(last, cur);
            // -1 means OnStart did no alignment, as with a zero interval, so the first tick
            // anchors to now; otherwise the tick advances one interval to stay on the grid.
            if (m_Last_Loop == -1)
            {
                m_Last_Loop = cur.secondL;
            }
            else
            {
                m_Last_Loop += m_LoopInterval;
            }
        }
        protected override void OnStop(TimeInfo last, TimeInfo cur)
        {
            base.OnStop(last, cur);
            // Clears the begin and loop state, then hands the timer to the manager's DistroyTimer
            // when a manager is set.
            m_BeginTime = -1;
            m_Last_Loop = -1;
            if (m_pMgr != null)
            {
                m_pMgr.DistroyTimer(this);
            }
        }
    }

    public class t_time_point
    {
        public int year;
        public int month;
        public int day;
        public int hour;
        public int min;
        public int second;
        public t_time_point() { }
        public static int Get(t_time_point t, eTimeType _type)
        {
            switch (_type)
            {
                case eTimeType.eYear:
                    return t.year;
                case eTimeType.eMonth:
                    return t.month;
                case eTimeType.eDay:
                    return t.day;
                case eTimeType.eHour:
                    return t.hour;
                case eTimeType.eMin:
                    return t.min;
                case eTimeType.eSecond:
                    return t.second;
            }
            // Any type outside the six calendar fields yields -1.
            return -1;
        }
        /// <summary>
        /// Year to minute come from t.Now, but the seconds level comes from t.second rather than
        /// t.Now.Second.
        /// </summary>
        public static int Get(TimeInfo t, eTimeType _type)
        {
            switch (_type)
            {
                case eTimeType.eYear:
                    return t.Now.Year;
                case eTimeType.eMonth:
                    return t.Now.Month;
                case eTimeType.eDay:
                    return t.Now.Day;
                case eTimeType.eHour:
                    return t.Now.Hour;
                case eTimeType.eMin:
                    return t.Now.Minute;
                case eTimeType.eSecond:
                    return t.second;
            }
            return -1;
        }
        public int Compare(t_time_point other)
        {
            return Compare(other, eTimeType.eYear);
        }

        /// <summary>
        /// Size of each level, used as a radix. Year has no upper bound and returns 0.
        /// </summary>
        public static int GetTypeMaxValue(eTimeType _ty)
        {
            switch (_ty)
            {
                case eTimeType.eYear:
                    return 0;
                case eTimeType.eMonth:
                    return 12;
                case eTimeType.eDay:
                    return 31;
                case eTimeType.eHour:
                    return 24;
                case eTimeType.eMin:
                    return 60;
                case eTimeType.eSecond:
                    return 60;
            }
            return 0;
        }

        /// <summary>
        /// Multiplies the level sizes from _ConvertTo up to, but not including, _From. From eHour
        /// to eSecond this gives 60*60 = 3600. The same level gives 1, and a _ConvertTo coarser
        /// than _From gives 0.
        /// </summary>
        public Int64 CalculateCycleMaxValue(eTimeType _From, eTimeType _ConvertTo)
        {
            if (_From == _ConvertTo)
            {
                return 1;
            }
            else if (_ConvertTo < _From)
            {
                return 0;
            }
            Int64 CycleCount = 1;
            for (eTimeType _curType = _ConvertTo; _curType > _From; _curType--)
            {
                CycleCount *= GetTypeMaxValue(_curType);
            }
            return CycleCount;
        }
        /// <summary>
        /// Starts with the _ty field, then walks towards the year, each step adding the next
        /// coarser field times the current level's size. For eHour with day 3 and hour 5, the first
        /// step gives 3*24 + 5 = 77, then month*31 is added, and so on. A negative _ty yields 0.
        /// </summary>
        public static Int64 CalculateCycleCountByType(TimeInfo t, eTimeType _ty)
        {
            if (_ty < 0)
                return 0;
            Int64 life_cycle = Get(t, _ty);
            for (eTimeType _Ty = _ty; _Ty > 0; _Ty--)
            {
                life_cycle = Get(t, _Ty - 1) * (Int64)GetTypeMaxValue(_Ty) + life_cycle;
            }
            return life_cycle;
        }

        public static Int64 CalculateCycleCountByType(t_time_point t, eTimeType _ty)
        {
            if (_ty < 0)
                return 0;
            Int64 life_cycle = Get(t, _ty);
            for (eTimeType _Ty = _ty; _Ty > 0; _Ty--)
            {
                life_cycle = Get(t, _Ty - 1) * (Int64)GetTypeMaxValue(_Ty) + life_cycle;
            }
            return life_cycle;
        }
        /// <summary>
        /// Returns at the first differing field from _begin towards seconds. From eHour, 10:30
        /// against 10:45 returns -1 at the minutes.
        /// </summary>
        public int Compare(t_time_point other, eTimeType _begin)
        {
            for (eTimeType _ty = _begin; _ty < eTimeType.eNUM; _ty++)
            {
                eTimeType type = _ty;
                int left = Get(this, type);
                int right = Get(other, type);
                if (left < right)
                {
                    return -1;
                }
                else if (left > right)
                {
                    return 1;
                }
            }
            return 0;
        }
        public void FromTM(DateTime _t)
        {
            year = _t.Year;
            month = _t.Month;
            day = _t.Day;
            hour = _t.Hour;
            min = _t.Minute;
            second = _t.Second;
        }
        public DateTime ToTM()
        {
            // DateTime's constructor throws for out-of-range fields, such as the negative values a
            // loop point uses.
            return new DateTime(year, month, day, hour, min, second);
        }
    }
    //循环的日期
    public class t_loop_time_point : t_time_point
    {
        public t_loop_time_point()
        { }
        /// <summary>
        /// Takes the coarsest non-negative field and compares the cycle counts of last and cur at
        /// that field. A change means the point was crossed. With year, month and day at -1 and
        /// hour 8, 07:59 and 08:00 on one day differ by the +1 from
        /// CalculateCycleCountUsePointTime. If every field is negative, the result is false.
        /// </summary>
        public bool IsMiddleOfTM(TimeInfo last, TimeInfo cur)
        {
            eTimeType _ty = GetFirstValidateLoop(this);
            if (_ty >= eTimeType.eNUM)
            {
                return false;
            }
            Int64 last_life_cycle = CalculateCycleCountUsePointTime(last, _ty);
            Int64 life_cycle = CalculateCycleCountUsePointTime(cur, _ty);
            return last_life_cycle != life_cycle;
        }
        public DateTime MackPointTimeUseTM(TimeInfo _t)
        {
            // Negative fields take the current value from _t.Now. The day is capped at the month's
            // length, so day 31 in a 30-day month becomes 30.
            int _year = year >= 0 ? year : _t.Now.Year;
            int _month = month >= 0 ? month : _t.Now.Month;
            return new DateTime(_year,
                                _month,
                                Math.Min(day >= 0 ? day : _t.Now.Day, DateTime.DaysInMonth(_year, _month)),
                                hour >= 0 ? hour : _t.Now.Hour,
                                min >= 0 ? min : _t.Now.Minute,
                                second >= 0 ? second : _t.Now.Second);
        }
        //寻找第一个合法精度的时间点
        public eTimeType GetFirstValidateLoop(t_time_point t)
        {
            for (eTimeType _ty = eTimeType.eYear; _ty < eTimeType.eNUM; _ty++)
            {
                if (Get(t, _ty) >= 0)
                {
                    return _ty;
                }
            }
            return eTimeType.eNUM;
        }

        //用相对于这个时间点的周期来衡量时间
        public Int64 CalculateCycleCountUsePointTime(TimeInfo _tpoint, eTimeType _ty)
        {
            Int64 life_cycle = CalculateCycleCountByType(_tpoint, _ty - 1);
            DateTime begin_time = MackPointTimeUseTM(_tpoint);
            if (_tpoint.Now >= begin_time)
            {
                return life_cycle + 1;
            }
            return life_cycle;
        }
    }
    //循环的时间段
    public class LoopPeriodTimer : TimerBase
    {
        protected t_loop_time_point m_StartPointDesc;
        protected Int64 m_KeepTime;
        protected Int64 m_LoopInterval;
        /// <summary>
        /// Begin second of the current run; set in OnStart and reset to -1 in OnStop.
        /// </summary>
        protected Int64 m_Start_Time;
        protected Int64 m_Last_Loop;

        public LoopPeriodTimer(TimerMgr pMgr, int id)
            : base(pMgr, id)
        {
            m_Start_Time = -1;
            m_KeepTime = -1;
            m_LoopInterval = -1;
            m_Last_Loop = -1;
        }
        /// <summary>
        /// _start 起始时间点 _KeepTime持续时间（以秒为单位 而且不能为-1，-1时系统不会执行） _LoopInterval循环时间间隔
        /// </summary>
        public bool Create(t_loop_time_point _start, Int64 _KeepTime, Int64 _LoopInterval)
        {
            m_StartPointDesc = _start;
            m_KeepTime = _KeepTime;
            m_LoopInterval = _LoopInterval;
            return true;
        }
        public Int64 GetStartTime()
        {
            return m_Start_Time;
        }
        public Int64 GetKeepTime()
        {
            return m_KeepTime;
        }
        public Int64 GetLoopInterval()
        {
            return m_LoopInterval;
        }

        public Int64 CalculateBeginTime(TimeInfo _t)
        {
            DateTime _begin = m_StartPointDesc.MackPointTimeUseTM(_t);
            // Seconds from TimeBaseMgr.cStartTime to the point filled in from _t; this value is
            // compared with secondL.
            return (Int64)(_begin - TimeBaseMgr.cStartTime).TotalSeconds;
        }
        public override bool CanStart(TimeInfo last, TimeInfo cur)
        {
            if (IsRunning())
            {
                return false;
            }

            if (cur.secondL == last.secondL)
            {
                return false;
            }
            //这个时间点正好比last超过了起始时间
            if (m_StartPointDesc.IsMiddleOfTM(last, cur))
            {
                return true;
            }
            //在起始事件和持续时间限定的区间内
            //查看是否到了时间
            Int64 _realStartTime = CalculateBeginTime(cur);
            // Also allows a late start inside a period. With the point at second 1000 and keep
            // 300, any cur from 1000 to 1300 inclusive qualifies.
            if ((_realStartTime <= cur.secondL) && (cur.secondL <= (_realStartTime + m_KeepTime)))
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
            //不适合循环
            if (m_LoopInterval < 0)
            {
                return false;
            }
            if ((cur.secondL - m_Last_Loop) > m_LoopInterval)
            {
                return true;
            }
            return false;
        }
        public override bool CanStop(TimeInfo last, TimeInfo cur)
        {
            // A negative keep time stops the timer as soon as it is checked.
            if (m_KeepTime < 0)
            {
                return true;
            }
            // The comparison is strict: a run that started at 1000 with keep 300 continues at 1300
            // and stops at 1301.
            if ((cur.secondL - m_Start_Time) > m_KeepTime)
            {
                return true;
            }

            return false;
        }

        protected override void OnStart(TimeInfo last, TimeInfo cur)
        {
            base.OnStart(last, cur);
            // The start is recomputed from the point filled in from cur, not taken from when the
            // crossing was first seen.
            m_Start_Time = CalculateBeginTime(cur);
            if (m_LoopInterval == 0)
            {
                MyLog.LogError("Error:m_LoopInterval ==0");
                return;
            }
            // Same alignment as in Calculagraph: start 1000, interval 60 and cur 1130 give 1120.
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
                m_Last_Loop += m_LoopInterval;
            }
        }
        protected override void OnStop(TimeInfo last, TimeInfo cur)
        {
            base.OnStop(last, cur);
            m_Start_Time = -1;
            m_Last_Loop = -1;
        }
    }

}
