/*
 * The units and states the period timers count with. The units run from the largest to the
 * smallest as consecutive values from 0, because the timers step through them with ++ and --.
 */
namespace Game.Period
{
    // Units of a calendar point: eNUM ends the list.
    public enum eTimeType
    {
        eYear,
        eMonth,
        eDay,
        eHour,
        eMin,
        eSecond,
        eNUM,
    }

    // Units of a point within the week.
    public enum eWeekType
    {
        eDayOfWeek,
        eHour,
        eMin,
        eSecond,
    }

    public enum eTimerState
    {
        eWait,
        eRunning,
        eDestroy,
    }
}
