/*
 * Reference-counts requests for the shared "connecting" view: each Open raises a counter and opens
 * the view if it is not already open, and Close calls that bring the count back to zero close it.
 */
using UnityEngine;
using Game.UI;

namespace Game.UI
{
    public class LoadHandel
    {
        /// <summary>
        /// Lets each handle lower the shared count at most once, however many times its Close is
        /// called.
        /// </summary>
        private bool flg;
        public LoadHandel()
        {
            flg = true;
        }

        public void Close()
        {
            if (flg == true)
            {
                flg = false;
                if(Singleton<LoadingUIMgr>.singleton != null)
                {
                    Singleton<LoadingUIMgr>.singleton.Close();
                }
            }
        }
    }

    public class LoadingUIMgr : Singleton<LoadingUIMgr>
    {
        View curLoadUI;
        //界面打开计数器
        int openUICount;

        public LoadHandel Open()
        {
            ++openUICount;
            if (!curLoadUI)
            {
                curLoadUI = Singleton<UIMgr>.singleton.Open("connecting", null);
            }
            return new LoadHandel();
        }

        public void Close()
        {
            --openUICount;
            if (curLoadUI != null && openUICount <= 0)
            {
                curLoadUI.Close();
                curLoadUI = null;
            }
            // Extra Close calls made straight on the manager are clamped so the count never stays
            // negative.
            if (openUICount < 0)
            {
                openUICount = 0;
            }
        }
    }
}
