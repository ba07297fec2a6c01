/*
 * Builds the face-effect picker and holds the state its entries share. FaceUCore keeps static
 * fields for the chosen effect id, the label and highlight of the entry showing it, a video flag
 * and a per-id download map. It also starts or stops the effect on the current battle scene's
 * video. On Start, FaceUUI checks device support, then instantiates one FaceUItem per config row
 * in ascending price order and scrolls to the start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Battles.Scenes;

namespace Game.UI
{
    public class FaceUCore
    {     
        public static string curChoiceFaceU = null;

        public static Text tempFaceUText = null;

        public static GameObject tempFaceSelect = null;
        public static bool videoState = false;
        /// <summary>
        /// Created lazily by either accessor; maps an effect id to true while that effect
        /// downloads.
        /// </summary>
        public static Dictionary<string, bool> downloadState = null;

        public static bool getDownloadState(string faceUID)
        {
            if (downloadState == null)
                downloadState = new Dictionary<string, bool>();
            // Ids that were never set count as not downloading.
            if (downloadState.ContainsKey(faceUID))
                return downloadState[faceUID];
            else
                return false;
        }

        public static void setDownloadState(string faceUID, bool DownloadState)
        {
            if (downloadState == null)
                downloadState = new Dictionary<string, bool>();
            if (downloadState.ContainsKey(faceUID))
                downloadState[faceUID] = DownloadState;
            else
                downloadState.Add(faceUID, DownloadState);
        }

        public static void FaceUPlay(string faceUID)
        {
            // Nothing plays for an empty id or for one still downloading, and only while
            // videoState is true.
            if (String.IsNullOrEmpty(faceUID) || getDownloadState(faceUID)) return;

            if (videoState && faceUID != null)
            {
                if (SceneMgr.singleton.curScene == null)
                    return;

                BattleScene scene = SceneMgr.singleton.curScene as BattleScene;
                curChoiceFaceU = faceUID;

                // Passes no callback, unlike the download path in FaceUItem.
                string faceUPath = ResourceFaceU.faceuPathWithFaceID(faceUID, null);
                scene.video.OpenFaceuWithIDAndPath(faceUID, faceUPath);             
            }
        }

        public static void FaceUStop()
        {
            if (SceneMgr.singleton.curScene == null)
                return;
            BattleScene scene = SceneMgr.singleton.curScene as BattleScene;
            if (scene != null && scene.video != null)
                scene.video.StopFaceu();
        }
    }

    public class FaceUUI : View
    {
        public Transform Content;
        public ScrollRect scrollRect;

        public  Text Waring;

        public GameObject Meiyan;
        string to_do_language1 = "您的手机不支持萌颜";
        void Start()
        {
            BattleScene scene = SceneMgr.singleton.curScene as BattleScene;
            // Outside a battle scene, or on an unsupported device, the warning is shown and the
            // list is never built.
            if (scene == null || !scene.video.deviceIsSupportFaceu())
            {
                Waring.text = to_do_language1;
                Meiyan.SetActive(false);
                return;
            }
            Waring.gameObject.SetActive(false);
            GameObject faceUPrefab = Resources.Load<GameObject>("UI/liwumengyan/mengyanItem");

            List<KeyValuePair<int, int>> list = GetConfigList();
            for (int i = 0; i < list.Count; i++)
            {
                GameObject item = GameObject.Instantiate(faceUPrefab);
                FaceUItem FaceUItem = item.GetComponent<FaceUItem>();
                // ID is set before init because init reads the config row with it.
                FaceUItem.ID = list[i].Key;
                FaceUItem.init();
                item.transform.SetParent(Content);
            }
            scrollRect.horizontalNormalizedPosition = 0;
        }

        List<KeyValuePair<int, int>> GetConfigList()
        {
            List<KeyValuePair<int, int>> kvList = new List<KeyValuePair<int, int>>();
            int count = TableMgr.singleton._FaceU_Config.itemCount;
            // Ids are taken as 1 through itemCount; each key is an id and each value its price.
            for (int i = 1; i <= count; i++)
            {
                FaceUConfig config = TableMgr.singleton._FaceU_Config.GetItemByID(i);
                KeyValuePair<int, int> kv = new KeyValuePair<int, int>(i, config.price);
                kvList.Add(kv);
            }
            // Sorts by ascending price, e.g. prices 30, 0, 10 give ids in the order 2, 3, 1.
            // List.Sort is not stable, so entries with equal prices may come out in any order.
            kvList.Sort(delegate(KeyValuePair<int, int> keyValue1, KeyValuePair<int, int> keyValue2)
            {
                    //升序
                    return keyValue1.Value.CompareTo(keyValue2.Value);
                });
            return kvList;
        }
        void Update()
        {
        }
    }
}
