/*
 * Process-wide singletons. A Singleton<T> publishes itself as the static singleton when it is
 * constructed; ClearSingleton unsets it. SingletonMgr keeps the singletons added to it so that a
 * restart can clear them all at once.
 */
using System.Collections.Generic;

namespace Game
{
    public interface ISingleton
    {
        void ClearSingleton();
    }

    public class Singleton<T> : ISingleton where T : class
    {
        static T s_singleton;

        public Singleton()
        {
            if (s_singleton != null)
                MyLog.LogError("{0} repeat s_singleton error!", typeof(T));

            s_singleton = this as T;
        }

        public static T singleton { get { return s_singleton; } }

        public virtual void ClearSingleton()
        {
            s_singleton = null;
        }
    }

    public class SingletonMgr : ISingleton
    {
        static SingletonMgr s_singleton;

        List<ISingleton> mSingletons = new List<ISingleton>();

        public SingletonMgr()
        {
            s_singleton = this;
        }

        public static SingletonMgr singleton { get { return s_singleton; } }

        public T AddSingleton<T>(T singleton) where T : ISingleton
        {
            mSingletons.Add(singleton);
            return singleton;
        }

        // Clears every added singleton, the last added first.
        public void ClearAddReleases()
        {
            for (int i = mSingletons.Count - 1; i >= 0; --i)
                mSingletons[i].ClearSingleton();
            mSingletons.Clear();
        }

        public void ClearSingleton()
        {
            s_singleton = null;
        }
    }
}
