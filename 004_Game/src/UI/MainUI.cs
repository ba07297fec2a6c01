/*
 * Drives the main lobby screen. Init fills in the player's name, level, head icon and a row of
 * experience icons from the level table. It asks the world server whether to show the anchor
 * activity, and it registers RefreshGift with TimeMgr to update the gift countdown until packs run
 * out. Most buttons open other views by name, while joining a battle first checks a cooldown and
 * picks an area. OnEvent refreshes the icon, name or gift state, and Destroy removes the gift
 * timer so RefreshGift stops being called.
 */
using UnityEngine;
using Game;
using System;
using System.Collections.Generic;
using Game.Data;

namespace Game.UI
{
    /// <summary>
    /// Experience marker spawned by MainUI.Init; SetEnable turns its star child on or off.
    /// </summary>
    public class ExpIcon : UIItemWidget
    {
        public GameObject star;

        public void SetEnable(bool enable)
        {
            star.SetActive(enable);
        }
    }

    public class MainUI : View
    {
        [SerializeField]
        private UnityEngine.UI.Text txtName;
        [SerializeField]
        private PlayerIcon rawImgHeadIcon;
        [SerializeField]
        private UnityEngine.UI.Text txtLv;
        [SerializeField]
        private Transform expFrame;
        [SerializeField]
        private UnityEngine.UI.Text txtMsgCount;
        [SerializeField]
        private GameObject objFriendMsg;
        [SerializeField]
        private GameObject objGift;
        [SerializeField]
        private UnityEngine.UI.Text txtGiftTime;
        [SerializeField]
        public GameObject AnchorActivity;

        /// <summary>
        /// Handle of the RefreshGift timer; null means none is registered, which lets Init register
        /// one and lets RemoveGiftHandle run more than once without effect.
        /// </summary>
        TimeBaseMgr.IEventHandle giftHandle;

        protected override void CreateImp(object val)
        {
            Init();
        }

        public override void BecomeTopView()
        {
            base.BecomeTopView();
            Player.Me.chat.TotalUnReadCount();
        }

        void Init()
        {
            // The anchor entry is shown only when the reply is true, the player's drabeviaid is
            // non-empty and AnchorActivity is assigned; nothing here ever hides it again.
            Player.Me.SendToWorld("DateIsValid").OnResult += (obj) =>
            {
                bool isValid = (bool)obj;
                if (isValid && !string.IsNullOrEmpty(Player.Me.baseInfo.drabeviaid) && AnchorActivity != null)
                {
                    AnchorActivity.SetActive(true);
                }
            };

            Singleton<BackgroundAudioManager>.singleton.PlaySound(101);
            txtName.text = Player.Me.baseInfo.name;
            txtLv.text = Player.Me.baseInfo.level.ToString();
            rawImgHeadIcon.SetPlayerIcon(Player.Me.baseInfo);

            Rolelevel_TableItem levelItem = TableMgr.singleton._Rolelevel_Table.GetItemByID(Player.Me.baseInfo.level);
            // With no table row for the level, Init returns here, so the unread count and the gift
            // timer below are skipped as well.
            if (levelItem == null)
            {
                return;
            }
            // Spawns one icon per levelItem.victory and lights the first exp of them: victory 5
            // and exp 3 light icons 1 to 3 (i + 1 <= 3 for i = 0, 1, 2) and leave 4 and 5 dim.
            // Icons that fail to load or lack ExpIcon are skipped, so the row can come out
            // shorter.
            for (int i = 0; i < levelItem.victory; i++)
            {
                GameObject expObj = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/ExpIcon", expFrame);
                if (expObj == null)
                {
                    continue;
                }
                ExpIcon expIcon = expObj.GetComponent<ExpIcon>();
                if (expIcon == null)
                {
                    continue;
                }
                expIcon.SetEnable(i + 1 <= Player.Me.baseInfo.exp);
            }

            Player.Me.chat.TotalUnReadCount();

            // The null check keeps a repeated Init from registering a second timer.
            if (giftHandle == null)
            {
                giftHandle = TimeMgr.singleton.AddEvent(1, RefreshGift);
            }
        }

        void RefreshGift(TimeInfo t)
        {
            var giftPack = Player.Me.data.giftPack;
            int maxDayCount = TableMgr.singleton.values.get_gift_pack_day_count;
            // Packs are finished once the day count passes the table maximum, or reaches it with
            // no next pack (negative id). In that case the gift button is hidden and the timer
            // removed, so this method stops running.
            if (giftPack.getDayCount > maxDayCount || (giftPack.getDayCount == maxDayCount && giftPack.nextGiftPack < 0))
            {
                objGift.SetActive(false);
                RemoveGiftHandle();
                return;
            }

            // A negative next pack before the last day shows a fixed client string instead of a
            // countdown.
            if (giftPack.nextGiftPack < 0)
            {
                txtGiftTime.text = Singleton<ClientString>.singleton.GetClientString(50071);
                return;
            }

            GiftPacks_TableItem packItem = TableMgr.singleton.giftpack_table.GetPacks(giftPack.nextGiftPack);
            if (packItem == null)
            {
                MyLog.LogError("OpenGiftPacks not fount id={0}", giftPack.nextGiftPack);
                return;
            }

            // Remaining seconds are the pack time minus the time since the last claim. For
            // example, time 600, lastGetTime 1000 and now 1125 give 600 - 125 = 475, shown as
            // "07:55". Zero or less shows the ready string, and more than 99 minutes prints three
            // digits, as 6000 gives "100:00".
            int remain = packItem.time - (t.second - giftPack.lastGetTime);
            if (remain <= 0)
            {
                txtGiftTime.text = Singleton<ClientString>.singleton.GetClientString(50072);
            }
            else
            {
                txtGiftTime.text = string.Format("{0:D2}:{1:D2}", remain / 60, remain % 60);
            }
        }

        public void OnSelectAreaClick()
        {
            Singleton<UIMgr>.singleton.Open("AreaUI");
        }

        public void OnClickGift()
        {
            Singleton<UIMgr>.singleton.Open("GiftUI");
        }

        public void OnOpenBattleLog()
        {
            Singleton<UIMgr>.singleton.Open("BattleLogUI");
        }

        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);
            switch (sevent)
            {
                case "OnChangeIcon":
                    {
                        rawImgHeadIcon.SetPlayerIcon(Player.Me.baseInfo);
                    }
                    break;
                case "UpdatePlayerName":
                    {
                        // A payload that isn't a bool is logged and leaves changed false, so the
                        // name text stays as it was.
                        bool changed = false;
                        try
                        {
                            changed = (bool)obj;
                        }
                        catch (Exception e)
                        {
                            MyLog.LogError("MainUI UpdatePlayerName erro={0}", e.Message);
                        }
                        if (changed)
                        {
                            txtName.text = Player.Me.baseInfo.name;
                        }
                    }
                    break;
                case "RefreshGiftPack":
                    {
                        // Refreshes at once with the timer's current time rather than waiting for
                        // the next tick.
                        RefreshGift(TimeMgr.singleton.curTime);
                    }
                    break;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Removing the timer after the base Destroy keeps RefreshGift from touching this
            // view's objects afterwards.
            RemoveGiftHandle();
        }

        void RemoveGiftHandle()
        {
            // Skips removal when TimeMgr.singleton is null; clearing the handle lets a later Init
            // register again.
            if (giftHandle != null && TimeMgr.singleton != null)
            {
                TimeMgr.singleton.RemoveEvent(giftHandle);
                giftHandle = null;
            }
        }

        public void OnJoinGameClick()
        {
            // While the current second is below quicklyCDTime, the cooldown view opens and no join
            // request is sent.
            if (TimeMgr.singleton.second < Player.Me.quicklyCDTime)
            {
                Singleton<UIMgr>.singleton.Open("QuicklyCdUI");
                return;
            }
            // A manual choice uses the stored areaid, and otherwise the area is computed from
            // level and complain. The same id goes to both the loading view and the JoinBattle
            // request.
            int areaid = Player.Me.data.manual ? Player.Me.data.areaid : global::AreaItem.GetAreaLegalAreaId(Player.Me.data.baseInfo.level, Player.Me.data.baseInfo.complain);
            Singleton<UIMgr>.singleton.Open("QuicklyLoadingUI", new QuicklyLoadingData { showBtn = true, roomid = areaid });
            Player.Me.SendR("JoinBattle", areaid);
        }

        public void onTestBtnClick()
        {
            Debug.Log("onTestBtnClick");
        }

        public void OnCreateGameClick()
        {
            Singleton<UIMgr>.singleton.Open("RoomSetUI");
        }

        public void OnFindTeamClick()
        {
            Singleton<UIMgr>.singleton.Open("FindRoomUI");
        }

        public void OnStudyClick()
        {
            Singleton<UIMgr>.singleton.Open("StudyUI");
        }

        public void OnAnnouncementClick()
        {
            Player.Me.SendR("GetAnnouncement").OnResult = (obj) =>
            {
                Singleton<UIMgr>.singleton.Open("AnnouncementUI", obj);
            };
        }

        public void OnPlayerInfoClick()
        {
            Player.Me.SendR("GetPlayerInfo").OnResult = (ret) =>
            {
                // A reply of any other type becomes null through the as cast and is logged instead
                // of opening the view.
                ChatPlayerInfo info = ret as ChatPlayerInfo;
                if (info != null)
                {
                    Singleton<UIMgr>.singleton.Open("PlayerInfoUI", info);
                }
                else
                {
                    MyLog.LogError("OnPlayerInfoClick GetBattleResult return null");
                }
            };
        }

        public void OnRankingClick()
        {
            Singleton<UIMgr>.singleton.Open("rankingsUI");
        }

        public void OnBattleDataClick()
        {
            Singleton<UIMgr>.singleton.Open("DatasRankingUI");
        }

        public void OnFriendClick()
        {
            // UnReadCountJson is called only while the badge is showing; the badge is hidden after
            // FriendUI opens either way.
            if (objFriendMsg.activeSelf)
            {
                Player.Me.chat.UnReadCountJson();
            }
            Singleton<UIMgr>.singleton.Open("FriendUI");
            objFriendMsg.SetActive(false);
        }

        public void ShowFriendMsg(int count)
        {
            // Pending friend applications are added to the count, so 2 unread plus 1 application
            // shows 3. A total of zero or less hides the badge.
            count += Player.Me.friend_Receive_Apply.Count;
            if (count > 0)
            {
                txtMsgCount.text = count.ToString();
                objFriendMsg.SetActive(true);
            }
            else
            {
                objFriendMsg.SetActive(false);
            }
            MyLog.Log("ShowFriendMsg {0}", count);
        }

        public void OnSystemClick()
        {
            Singleton<UIMgr>.singleton.Open("SystemSetUI");
        }

        public void OnAnchoClick()
        {
            // The three requests are nested, each sent from the previous reply's handler, so they
            // run one after another and AnchorUI opens only after all three answer. A reply of an
            // unexpected type becomes null in the parameter.
            Player.Me.SendToWorld("GetAnchorInfoList").OnResult += (anchorObj) =>
            {
                Player.Me.SendR("GetPlayerDrabeViaInfo").OnResult += (supportObj) =>
                {
                    Player.Me.SendToWorld("GetActivityDesc").OnResult += (descObj) =>
                    {
                        AnchorUIParam param = new AnchorUIParam();
                        param.anchorList = anchorObj as List<AnchorInfo>;
                        param.supportList = supportObj as List<Guid>;
                        param.text = descObj as string;
                        Singleton<UIMgr>.singleton.Open("AnchorUI", param);
                    };
                };
            };
        }
    }
}
