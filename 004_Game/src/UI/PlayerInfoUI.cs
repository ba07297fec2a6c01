/*
 * Shows one player's profile from a ChatPlayerInfo passed in at creation: name, level, id,
 * experience gap, icon, per-role win and loss cards, total win rate, received gifts with their
 * charm sum, and friend buttons. RefreshView fills all of it in one pass and picks which buttons
 * to show by comparing the shown guid with Player.Me.guid. Renaming goes through
 * OnChangeNameConfirm, which checks the name locally, starts a CreateCommand that holds a loading
 * overlay, and sends the request. OnEvent handles UpdatePlayerName by setting closeLoading, and
 * the command polls that flag to finish. Icon changes arrive as OnChangeIcon and redraw from the
 * local player's data.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Data;
using Game.Commands;
using UnityEngine.UI;
using System;

namespace Game.UI
{
    public class PlayerInfoUI : View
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

        public Text meilizhiTxt;

        public GameObject no_gift;
        public GameObject change_name_ui;
        public InputField name_input;
        public Text txtTip;
        public Transform gift_content;

        public GameObject change_name_btn;
        public GameObject change_icon_btn;

        public GameObject delFriendBtn;
        public GameObject addFriendBtn;

        public GameObject giftGiveBtn;

        /// <summary>
        /// Assigned only in CreateImp and never null afterwards. RefreshView, the gift button and
        /// the friend and rename handlers all read it.
        /// </summary>
        ChatPlayerInfo player_info;

        protected override void CreateImp(object val)
        {
            // A missing or wrongly typed argument is replaced by an empty ChatPlayerInfo, so
            // RefreshView always has an object to read.
            player_info = val as ChatPlayerInfo;
            if (player_info == null)
                player_info = new ChatPlayerInfo();

            RefreshView();
        }

        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);

            switch (sevent)
            {
                // Redraws from Player.Me, not player_info, because only the local player's own
                // icon can change here.
                case "OnChangeIcon":
                    Resource360StoreHelper.GetIconTexure(playerIcon, Player.Me.data.baseInfo.icon_id, Player.Me.data.baseInfo.customIcon);
                    break;
                case "UpdatePlayerName":
                    // Set before the result is parsed, so the polling CreateCommand ends and
                    // closes the loading overlay on success and on failure.
                    closeLoading = true;
                    bool isSucess = false;
                    // A payload that is not a boxed bool is logged and then handled as a failed
                    // rename.
                    try
                    {
                        isSucess = (bool)obj;
                    }
                    catch (System.Exception erro)
                    {
                        MyLog.LogError("MainUI UpdatePlayerName erro={0}", erro.Message);
                    }
                    if (isSucess)
                    {
                        playerNameTxt.text = Player.Me.data.baseInfo.name;
                        player_info.info.name = Player.Me.data.baseInfo.name;
                        change_name_ui.SetActive(false);
                    }
                    else
                    {
                        txtTip.text = Singleton<ClientString>.singleton.GetClientString(30014);
                        txtTip.gameObject.SetActive(true);
                    }
                    break;
            }
        }

        public void RefreshView()
        {
            playerNameTxt.text = player_info.info.name;
            playerLevelTxt.text = player_info.info.level.ToString();
            playerIdTxt.text = player_info.info.user_id.ToString();
            // On the player's own profile the change buttons are shown and gifting is hidden. For
            // other players giftGiveBtn keeps whatever state it already had.
            if (player_info.info.guid == Player.Me.guid)
            {
                change_icon_btn.SetActive(true);
                change_name_btn.SetActive(true);
                giftGiveBtn.SetActive(false);
            }
            else
            {
                change_icon_btn.SetActive(false);
                change_name_btn.SetActive(false);
            }
            // The row for the current level supplies victory, and the text shows how much is still
            // missing. For example, victory 100 and exp 40 give "X60". With no row the previous
            // text stays.
            var item = TableMgr.singleton._Rolelevel_Table.GetItemByID(player_info.info.level);
            if (item != null)
            {
                playerExpTxt.text = "X" + (item.victory - player_info.info.exp);
            }

            Resource360StoreHelper.GetIconTexure(playerIcon, player_info.info.icon_id, player_info.info.customIcon);

            var playerTable = TableMgr.s_singleton._Player_Table;
            // Old role cards are removed first so that repeated refreshes do not stack duplicates.
            // One card is then built for every row in the player table.
            ClearParent(zheyezhanjiPanel);
            foreach (var item1 in playerTable.getEnumerator())
            {
                GameObject cardItem = resources.CreatItemAtParent(zhiyetubiaoItem, zheyezhanjiPanel);
                cardItem.SetActive(true);
                resources.LoadImage(cardItem.GetComponent<RawImage>(), item1.icon);
                cardItem.transform.FindChild("name").GetComponent<Text>().text = TableMgr.s_singleton._String[item1.nameid].m_value;
                // A role with no entry in battle_result shows 0 wins and 0 losses instead of
                // failing the lookup.
                cardItem.transform.FindChild("win").GetComponent<Text>().text = "" + (player_info.battle_result.ContainsKey(item1.id) ? player_info.battle_result[item1.id].win : 0);
                cardItem.transform.FindChild("lose").GetComponent<Text>().text = "" + (player_info.battle_result.ContainsKey(item1.id) ? player_info.battle_result[item1.id].fail : 0);
            }

            int allWinCount = 0;
            int allLoseCount = 0;
            foreach (var item2 in player_info.battle_result)
            {
                allWinCount += item2.Value.win;
                allLoseCount += item2.Value.fail;
            }
            winCountTxt.text = "" + allWinCount;
            loseCountTxt.text = "" + allLoseCount;
            // Whole percentages print without decimals, others with one. For example, 3 wins and 1
            // loss give 75 and "75%", and 1 win and 2 losses give 33.33 and "33.3%". With no games
            // the rate is "0%", which avoids dividing by zero.
            if (allWinCount + allLoseCount != 0)
            {
                float rate = (((float)allWinCount / (float)(allWinCount + allLoseCount)) * 100f);
                if (rate - (int)rate > 0)
                {
                    shenglvTxt.text = rate.ToString("f1") + "%";
                }
                else
                {
                    shenglvTxt.text = ((int)rate).ToString() + "%";
                }
            }
            else
            {
                shenglvTxt.text = "0%";
            }

            int charm_count = 0;
            // Gift ids missing from gift_table, or prefabs that fail to load or lack GiftItem, are
            // skipped and add nothing to the charm total.
            foreach (var item3 in player_info.receive_gifts)
            {
                var gift_data = TableMgr.singleton.gift_table.GetItemByID(item3.Key);
                if (gift_data == null)
                    continue;

                GameObject go = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/liwumengyan/giftItem", gift_content);
                if (go == null)
                    continue;
                GiftItem gift_item = go.GetComponent<GiftItem>();
                if (gift_item == null)
                    continue;
                gift_item.SetData(item3.Key, item3.Value);

                // Charm adds up per gift as table charm times the received count. For example, 3
                // gifts worth 5 charm each add 15.
                charm_count += gift_data.charm * item3.Value;
            }
            meilizhiTxt.text = charm_count.ToString();
            // no_gift follows the charm total, not the number of gift items created.
            if (charm_count <= 0)
            {
                no_gift.SetActive(true);
            }
            else
            {
                no_gift.SetActive(false);
            }

            //添加删除好友
            if (Player.Me.guid == player_info.info.guid)
            {
                delFriendBtn.SetActive(false);
                addFriendBtn.SetActive(false);
            }
            else if (Player.Me.friendDic.ContainsKey(player_info.info.guid))
            {
                delFriendBtn.SetActive(true);
                addFriendBtn.SetActive(false);
            }
            else
            {
                delFriendBtn.SetActive(false);
                // If a friend request to this player is already pending, addFriendBtn is left
                // unchanged.
                if (!Player.Me.friend_Apply.ContainsKey(player_info.info.guid))
                {
                    addFriendBtn.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Children are collected into a list before they are destroyed, so the loop over the
        /// Transform's children does not run while they are being removed.
        /// </summary>
        void ClearParent(Transform parent)
        {
            List<Transform> parentTras = new List<Transform>();
            foreach (Transform item in parent.transform)
            {
                parentTras.Add(item);
            }

            for (int i = 0; i < parentTras.Count; i++)
            {
                Destroy(parentTras[i].gameObject);
            }
        }

        public void OnClickChangeIcon()
        {
            Singleton<UIMgr>.singleton.Open("chosehead", null);
        }

        public void OnQuitClick()
        {
            GameMain.singleton.ReLogin();
        }

        public void OnCloseClick()
        {
            Singleton<UIMgr>.singleton.Close(window);
        }

        public void OnClickVudio()
        {
            GameMain.singleton.AudioToggle();
        }

        public void OnClickGift()
        {
            Singleton<UIMgr>.singleton.Open("GiftGiveUI", player_info.info);
        }

        public void OnClickChangeName()
        {
            change_name_ui.SetActive(true);
            name_input.text = string.Empty;
            txtTip.gameObject.SetActive(false);
        }

        public void OnChangeNameConfirm()
        {
            // Checks run in a fixed order and stop at the first failure: length within the table's
            // min and max, then the blacklist, then equality with the current name. Each failure
            // shows its own client string.
            string new_name = name_input.text.Trim();
            int nicknameLength = StringHelper.ComputNameCharCount(new_name);
            if (nicknameLength < Singleton<TableBaseMgr>.singleton.values.player_name_min_length || nicknameLength > Singleton<TableBaseMgr>.singleton.values.player_name_max_length)
            {
                txtTip.text = Singleton<ClientString>.singleton.GetClientString(30001);
                txtTip.gameObject.SetActive(true);
                return;
            }

            bool isContainsMgc = NameCheckMgr.singleton.is_black(new_name);
            if (isContainsMgc)
            {
                txtTip.text = Singleton<ClientString>.singleton.GetClientString(30002);
                txtTip.gameObject.SetActive(true);
                return;
            }

            if (new_name == player_info.info.name)
            {
                txtTip.text = Singleton<ClientString>.singleton.GetClientString(30014);
                txtTip.gameObject.SetActive(true);
                return;
            }

            // A stale true from an earlier rename is cleared before the new command starts, so the
            // command does not end on its first update.
            closeLoading = false;
            command = GameMain.singleton.commands.AddCommand<CreateCommand>(new CreateCommand(this));

            // The loading overlay stays up until OnEvent receives UpdatePlayerName and sets
            // closeLoading.
            Player.Me.SendR("ChangePlayerName", new_name);
        }

        public void OnChangeNameCancel()
        {
            change_name_ui.SetActive(false);
        }

        CreateCommand command;
        bool closeLoading;
        /// <summary>
        /// Opens a loading overlay when it starts and closes it when it ends. In between it checks
        /// each frame whether the owning view is gone or has set closeLoading. The base constructor
        /// receives the table value client_max_connec_timeout.
        /// </summary>
        public class CreateCommand : BaseCommand
        {
            LoadHandel hand;
            PlayerInfoUI infoUi;
            public CreateCommand(PlayerInfoUI ui)
                : base(Singleton<TableBaseMgr>.singleton.values.client_max_connec_timeout)
            {
                infoUi = ui;
            }
            protected override void OnStart()
            {
                hand = Singleton<LoadingUIMgr>.singleton.Open();
                base.OnStart();
            }

            protected override void OnUpdate(Game.FrameTimer ft)
            {
                base.OnUpdate(ft);

                if (infoUi == null)//被销毁了
                {
                    ToFinish();
                    return;
                }
                // The flag is reset after finishing so that a later rename starts from false.
                if (infoUi.closeLoading)
                {
                    ToFinish();
                    infoUi.closeLoading = false;
                    return;
                }
            }

            /// <summary>
            /// The loading handle is closed on every way the command can end, and it is nulled so
            /// it cannot be closed twice.
            /// </summary>
            protected override void OnEnd()
            {
                base.OnEnd();
                if (hand != null)
                {
                    hand.Close();
                    hand = null;
                }
            }
        }

        public void OnDelClick()
        {
            // The request carries the local guid and the shown player's guid, and the view closes
            // right away without waiting for a reply.
            Player.Me.SendToWorldFriend("RemoveFriend", Player.Me.guid, player_info.info.guid);
            Close();
        }
        public void OnAddClick()
        {
            Player.Me.SendToWorldFriend("ApplyFriend", Player.Me.guid, player_info.info.guid);
            Close();
        }

    }
}
