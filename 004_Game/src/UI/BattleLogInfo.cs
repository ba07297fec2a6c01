/*
 * Shows the details of one match. CreateImp takes a BattleRecords and calls RefreshView, which
 * clears both panels and adds one entry per seat to the winning or losing panel, depending on
 * whether the role's group matches win_group. Each entry shows the seat number, a dead marker and
 * the role icon. Closing the window raises OnCloseBtnClick, and the playback button opens
 * BattlePlayBack with the same record.
 */
using Game.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Game.MyLog;
using Game.Tables;
namespace Game.UI
{
    public class BattleLogInfo : View
    {
        public BattleRecords battleRecord;
        public Transform winPlayersPanel;
        public Transform losePlayersPanel;
        public GameObject playerItem;
        public Text WinGroupTxt, LoseGroupTxt;
        public delegate void OnBtnClick();
        public event OnBtnClick OnCloseBtnClick;

        protected override void CreateImp(object val)
        {
            
            battleRecord = val as Game.Data.BattleRecords;
            RefreshView();
        }

        void Start()
        {
        }
        public void RefreshView()
        {
            // Both panels are cleared before the null check, so old entries are removed even when
            // the record is missing.
            ClearParent(winPlayersPanel);
            ClearParent(losePlayersPanel);
            if (battleRecord == null)
            {
                LogError.Invoke("战斗概况为空！");
                return;
            }
            // A win_group of 1 labels the winners as the good camp and the losers as the wolf
            // camp, and 2 gives the reverse. Any other value labels both sides as the wolf camp.
            WinGroupTxt.text = battleRecord.win_group == 1 ? "好人阵营" : "狼人阵营";
            LoseGroupTxt.text = battleRecord.win_group == 2 ? "好人阵营" : "狼人阵营";

            foreach (var item in battleRecord.player_dic)
            {
                GameObject go = null;
                // Each player's side comes from the player table group of their role, compared
                // with win_group.
                if (TableMgr.s_singleton._Player_Table[item.Value.ply_id].group == battleRecord.win_group)
                {
                    go = resources.CreatItemAtParent(playerItem, winPlayersPanel);
                }
                else
                {
                    go = resources.CreatItemAtParent(playerItem, losePlayersPanel);
                }
                go.SetActive(true);
                PlayerIcon playerIcon = go.GetComponent<PlayerIcon>();
                // PlayerIcon is optional on the entry prefab. Without it, only the seat, dead
                // marker and role icon are set.
                if(playerIcon != null)
                    playerIcon.SetPlayerIcon(item.Value);

                // The dictionary key is the seat number shown on the entry.
                go.transform.FindChild("zuoweihao").GetComponent<Text>().text = item.Key.ToString();
                go.transform.FindChild("daopai").gameObject.SetActive(item.Value.dead);
                RawImage icon = (RawImage)go.transform.FindChild("zhiyeIcon").GetComponent<RawImage>();
                resources.LoadImage(icon, TableMgr.s_singleton._Player_Table[item.Value.ply_id].icon);
            }
        }

        void ClearParent(Transform parent)
        {
            List<Transform> list = new List<Transform>();
            foreach (Transform tf in parent)
            {
                list.Add(tf);
            }
            for (int i = 0; i < list.Count; i++)
            {
                Destroy(list[i].gameObject);
            }
        }
        public void OnCloseClick()
        {
            Singleton<UIMgr>.singleton.Close(window);
            // The window is closed first, and then any listeners are notified.
            if (OnCloseBtnClick != null)
            {
                OnCloseBtnClick();
            }
            
        }


        public void OnBattlePlayBack()
        {
            Singleton<UIMgr>.singleton.Open("BattlePlayBack", battleRecord);
        }
    }
}
