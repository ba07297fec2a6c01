/*
 * Collects actions from any thread and runs them, in the order added, on whichever thread calls
 * UpdateRun. Null actions are ignored, and Clear drops those not yet run.
 */
using System;

namespace Game
{
    public class ThreadLogic
    {
        /// <summary>
        /// Backed by a block queue holding 1024 entries per block. More blocks are added as needed.
        /// </summary>
        ThreadSafeBlockQuere<Action> mRunFuns = new ThreadSafeBlockQuere<Action>(1024);

        static Action<Action> au = null;
        public ThreadLogic()
        {
        }

        public void AddRun(Action runFun)
        {
            if(runFun != null)
                mRunFuns.Add(runFun);
        }

        public void UpdateRun()
        {
            mRunFuns.ProcessDatas((Action act) =>
            {
                act();
            });
        }

        public void Clear()
        {
            mRunFuns.Clear();
        }
    }
}
