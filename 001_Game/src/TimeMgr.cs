/*
 * A TimeBaseMgr kept as a static singleton. Each new instance replaces the previous one and logs
 * an error when one already existed. ClearSingleton unsets it.
 */
namespace Game
{
	//线程不安全
    public class TimeMgr : TimeBaseMgr, ISingleton
    {
        static TimeMgr s_singleton;

        public TimeMgr()
        {
            if (s_singleton != null)
                MyLog.LogError("{0} repeat s_singleton error!", typeof(TimeMgr));

            s_singleton = this;
        }

        static public TimeMgr singleton { get { return s_singleton; } }

        public virtual void ClearSingleton()
        {
            s_singleton = null;
        }

    }
}
