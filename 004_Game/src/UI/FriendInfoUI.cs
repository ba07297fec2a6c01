/*
 * Shows a chat player's profile card. CreateImp stores a ChatPlayerInfo, and RefreshView fills in
 * the name, level, id, icon and an experience figure. It then builds one row per Player_Table
 * entry with that entry's wins and losses from battle_result, sums all results into totals and a
 * win rate, and chooses between the delete and add friend buttons using the local player's friend
 * and application dictionaries. The button handlers send the friend request to the world server
 * and close the view.
 */
namespace Game.UI
{
    using Game.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class FriendInfoUI : View
    {
        public Text playerNameTxt;
        public Text playerLevelTxt;
        public Text playerIdTxt;
        public Text playerExpTxt;
        public RawImage playerIcon;
        public Text winCountTxt;
        public Text loseCountTxt;
        public Text shenglvTxt;
        public Transform zheyezhanjiPanel;
        public GameObject zhiyetubiaoItem;
        public GameObject delFriendBtn;
        public GameObject addFriendBtn;
        public Text meilizhiTxt;
        /// <summary>
        /// Set only by CreateImp; RefreshView checks it, but the click handlers read info.info
        /// without a check.
        /// </summary>
        ChatPlayerInfo info;

        #region 覆盖

        protected override void CreateImp(object val)
        {
            info = val as ChatPlayerInfo;
            RefreshView();
        }

        #endregion

        #region 刷新界面

        public void RefreshView()
        {
            // Returns before touching any widget when no profile was given, so the view keeps
            // whatever it showed before.
            if (info == null || info.info == null)
            {
                return;
            }

            // 基本信息
            playerNameTxt.text = info.info.name;
            playerLevelTxt.text = info.info.level.ToString();
            playerIdTxt.text = info.info.user_id.ToString();
            var data = TableMgr.singleton._Rolelevel_Table.GetItemByID(info.info.level);
            if (data != null)
            {
                // Shows the victory field of the Rolelevel row for the player's level minus the
                // current exp, e.g. victory 500 and exp 120 give "X380"; with no row for that
                // level the text is left unchanged.
                playerExpTxt.text = "X" + (data.victory - info.info.exp);
            }
            Resource360StoreHelper.GetIconTexure(playerIcon, info.info.icon_id, info.info.customIcon);
            meilizhiTxt.text = "0";

            // 职业对战
            var playerTabel = TableMgr.s_singleton._Player_Table;
            // Old rows are destroyed first so that repeated refreshes do not stack duplicates
            // under the panel.
            ClearParent(zheyezhanjiPanel);
            foreach (var item in playerTabel.getEnumerator())
            {
                var go = resources.CreatItemAtParent(zhiyetubiaoItem, zheyezhanjiPanel);
                go.SetActive(true);
                resources.LoadImage(go.GetComponent<RawImage>(), item.icon);
                go.transform.FindChild("name").GetComponent<Text>().text = TableMgr.s_singleton._String[item.nameid].m_value;
                // A class with no entry in battle_result shows 0 wins and 0 losses.
                go.transform.FindChild("win").GetComponent<Text>().text = (info.battle_result.ContainsKey(item.id) ? info.battle_result[item.id].win : 0) + string.Empty;
                go.transform.FindChild("lose").GetComponent<Text>().text = (info.battle_result.ContainsKey(item.id) ? info.battle_result[item.id].fail : 0) + string.Empty;
            }
            int totalWinCount = 0;
            int totalLoseCount = 0;
            // Totals come from battle_result itself, so entries whose id has no Player_Table row
            // still count here.
            foreach (var temp in info.battle_result)
            {
                totalWinCount += temp.Value.win;
                totalLoseCount += temp.Value.fail;
            }

            winCountTxt.text = totalWinCount + string.Empty;
            loseCountTxt.text = totalLoseCount + string.Empty;
            if (totalWinCount + totalLoseCount != 0)
            {
                // Win percentage, e.g. 1 win and 2 losses gives 33.33 and 3 wins and 1 loss gives
                // exactly 75.
                float result = totalWinCount * 1f / ((totalWinCount + totalLoseCount) * 1f) * 100f;
                // A non-zero fractional part chooses one decimal place ("33.3%"), while whole
                // values drop it ("75%").
                if (result - (int)result > 0)
                {
                    shenglvTxt.text = result.ToString("f1") + "%";
                }
                else
                {
                    shenglvTxt.text = ((int)result).ToString() + "%";
                }
            }
            else
            {
                shenglvTxt.text = "0%";
            }


            // 删除与添加
            if (Player.Me.friendDic.ContainsKey(info.info.guid))
            {
                // Already a friend: only the delete button shows.
                delFriendBtn.SetActive(true);
                addFriendBtn.SetActive(false);
            }
            else
            {
                delFriendBtn.SetActive(false);
                // Not a friend: the add button is shown only when no application to this guid is
                // pending; otherwise it keeps its previous active state.
                if (Player.Me.friend_Apply.ContainsKey(info.info.guid) == false)
                {
                    addFriendBtn.SetActive(true);
                }
            }
        }
        #endregion

        #region 按钮事件
        private void ClearParent(Transform parent)
        {
            // Children are collected into a list first so the Transform is not enumerated while
            // its children are being destroyed.
            var items = new System.Collections.Generic.List<Transform>();
            foreach (Transform item in parent)
            {
                items.Add(item);
            }
            for (int i = 0; i < items.Count; i++)
            {
                Object.Destroy(items[i].gameObject);
            }
        }

        /// <summary>
        /// 删除好友
        /// </summary>
        public void OnDelClick()
        {
            // 删除好友
            Player.Me.SendToWorldFriend("RemoveFriend", Player.Me.guid, info.info.guid);
            // The view closes right after sending, without waiting for any reply.
            Close();
        }

        /// <summary>
        /// 添加好友
        /// </summary>
        public void OnAddClick()
        {
            Player.Me.SendToWorldFriend("ApplyFriend", Player.Me.guid, info.info.guid);
            Close();
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public void OnCloseClick()
        {
            Close();
        }
        #endregion
    }
}
