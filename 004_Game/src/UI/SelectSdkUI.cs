/*
 * Login choice screen where each button calls GameMain.InitPlatform with its own number: 1, 2 or
 * 3. On PC configs, CreateImp instead opens LoginUI, uses platform 0 and closes at once. Before
 * using platform 3, the third button shows a tip prefab under tipTrans, which a TimeMgr event
 * deletes later.
 */
using UnityEngine;
using System.Collections;
using Game;
using Game.UI;
using Game.Messages;

namespace Game.UI
{
    public class SelectSdkUI : View
    {
        [SerializeField]
        private Transform tipTrans;

        TimeBaseMgr.IEventHandle tipHandle;
        GameObject tipObj;
            
        protected override void CreateImp(object val)
        {
            base.CreateImp(val);
            if (Singleton<GameConfig>.singleton.config.isPc)
            {
                Singleton<UIMgr>.singleton.Open("LoginUI");
                GameMain.singleton.InitPlatform(0);
                Close();
            }
        }

        public void OnClickWelnodorLogin()
        {
            GameMain.singleton.InitPlatform(1);
        }
        public void OnClickDrabeViaLogin()
        {
            GameMain.singleton.InitPlatform(2);
        }
        public void OnClickWeChatLogin()
        {
            // Deletes any earlier tip so that repeated taps leave only one.
            if(tipObj)
            {
                ResourceMgr.singleton.DeleteInstance(tipObj);
            }
            tipObj = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/liwumengyan/weixintip", tipTrans);
            StartCoroutine(ClickWeixin());
        }

        IEnumerator ClickWeixin()
        {
            // InitPlatform(3) runs only after this 0.1-second wait.
            yield return new WaitForSeconds(0.1f);

            // Cancels the previous removal event so that an older one can't delete the new tip
            // early.
            if (tipHandle != null)
            {
                tipHandle.Cancle();
                tipHandle = null;
            }

            tipHandle = TimeMgr.singleton.AddOnceEvent(5, (t) => {
                // Failures while deleting the tip are logged rather than thrown out of the timer
                // callback.
                try
                {
                    if (tipObj)
                    {
                        ResourceMgr.singleton.DeleteInstance(tipObj);
                    }
                }
                catch (System.Exception ex)
                {
                    MyLog.LogError("OnClickWeChatLogin ex={0}", ex);
                }
            });

            GameMain.singleton.InitPlatform(3);
        }
    }
}
