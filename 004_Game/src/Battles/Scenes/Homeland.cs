/*
 * Loads the homeland main scene through AsyncLoadScene with no switch scene. When loading ends, it
 * opens MainUI, reads the spawn point from a HomelandInfo component in the scene, and on first
 * login asks the server for the announcement, showing the reply in AnnouncementUI.
 */
using UnityEngine;
using static Game.MyLog;
using Game.Battles.Scenes;

namespace Game.Battles.Scenes
{
    public class Homeland : SceneBase
    {
        public static string PathHomelandScene = "Scenes/MainScene";

        public class HomelandCreateParam : Battles.Datas.SceneAsyncData
        {
        }

        bool isFirstLogin;
        public Homeland(bool _isFirstLogin)
        {
            isFirstLogin = _isFirstLogin;
        }

        public override void CollectResource()
        {
            base.CollectResource();
        }

        public override void Create(Battles.Datas.SceneAsyncData sceneInfo)
        {
            base.Create(sceneInfo);

            AsyncLoadScene loader = new AsyncLoadScene(this);
            loader.load("",PathHomelandScene);
        }

        public override void LoadSceneEndImp()
        {
            base.LoadSceneEndImp();

            var mainUI = Game.UI.UIMgr.singleton.Open("MainUI");

            //获取出生点
            Vector3 target = Vector3.zero;
            Quaternion direction = Quaternion.identity;
            // With no HomelandInfo in the scene, the origin and identity rotation are kept.
            var baseMain = GameObject.FindObjectOfType<HomelandInfo>();
            if (baseMain)
            {
                target = baseMain.PlayerPos.position;
                direction = baseMain.PlayerPos.rotation;
            }

            // The announcement is fetched only when the scene was created with isFirstLogin set to
            // true.
            if(isFirstLogin)
            {
                Player.Me.SendR("GetAnnouncement").OnResult = delegate(object obj)
                {
                    Game.UI.UIMgr.singleton.Open("AnnouncementUI",obj);
                };
            }
        }
    }
    public class HomelandInfo : MonoBehaviour
    {
        public Transform PlayerPos;
    }
}
