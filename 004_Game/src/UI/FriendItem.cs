/*
 * Drives one row of a friend list. Init sets which action buttons are visible for the row's
 * FriendUI_Type and fills the icon and name from a PlayerInfo. SetFriendInfo adds the online or
 * offline marker from a FriendInfo, while RefreshPlayerInfo takes bare player data. The click
 * handlers read the stored PlayerInfo and either send friend requests to the world server, raise
 * OnInviteClick for an owning invite screen, or, on the MyFriend tab only, open a chat
 * conversation and clear the unread count.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Data;
using Game.Platform;
using Game.Battles.Scenes;

namespace Game.UI
{
    public class FriendItem : UIItemWidget
    {
        public Text Name;
        public Text Level;
        public RawImage Icon;
        public GameObject Online;
        public GameObject Outline;
        public GameObject FollowBtn;
        public GameObject InviteBtn;
        public GameObject AddBtn;
        public GameObject AcceptBtn;
        public GameObject RefuseBtn;
        public GameObject InfoBtn;


        public Text MsgCount; //未读信息数
        public Text MsgText;
        public GameObject FriendMsg;

        /// <summary>
        /// Decides the button layout and whether OnPlayerClick opens a chat; set by Init.
        /// </summary>
        FriendUI_Type ui_type;
        FriendInfo friendInfo;
        PlayerInfo plyInfo;

        #region 设置信息
        public delegate void InviteBtnClick(PlayerInfo plyInfo);
        /// <summary>
        /// Raised by OnInviteBtnClick with the row's player; subscribers do the actual invite.
        /// </summary>
        public event InviteBtnClick OnInviteClick; //监听

        /// <summary>
        /// Every case sets all six buttons explicitly, so a reused row never keeps buttons from a
        /// previous type; FollowBtn is hidden in every case.
        /// </summary>
        private void Init(PlayerInfo info, FriendUI_Type type)
        {
            ui_type = type;
            plyInfo = info;
            switch (ui_type)
            {
                case FriendUI_Type.MyFriend:
                    {
                        FollowBtn.SetActive(false);
                        InviteBtn.SetActive(false);
                        AddBtn.SetActive(false);
                        AcceptBtn.SetActive(false);
                        RefuseBtn.SetActive(false);
                        InfoBtn.SetActive(true);
                    }
                    break;

                case FriendUI_Type.SearchFriend:
                    {
                        FollowBtn.SetActive(false);
                        InviteBtn.SetActive(false);
                        AddBtn.SetActive(true);
                        AcceptBtn.SetActive(false);
                        RefuseBtn.SetActive(false);
                        InfoBtn.SetActive(false);
                    }
                    break;

                case FriendUI_Type.ApplyFriend:
                    {
                        FollowBtn.SetActive(false);
                        InviteBtn.SetActive(false);
                        AddBtn.SetActive(false);
                        AcceptBtn.SetActive(true);
                        RefuseBtn.SetActive(true);
                        InfoBtn.SetActive(false);
                    }
                    break;

                case FriendUI_Type.InviteFriend:
                    {
                        FollowBtn.SetActive(false);
                        InviteBtn.SetActive(true);
                        AddBtn.SetActive(false);
                        AcceptBtn.SetActive(false);
                        RefuseBtn.SetActive(false);
                        InfoBtn.SetActive(false);
                    }
                    break;
            }

            // Buttons are set even without player data; only the icon, name and status markers
            // need it.
            if (info == null)
            {
                return;
            }

            Resource360StoreHelper.GetIconTexure(Icon, info.icon_id, info.customIcon);

            // Name and level share one text, e.g. name Kite at level 12 gives "Kite  lv.12".
            Name.text = info.name + "  lv." + info.level;

            // Both status markers start hidden; SetFriendInfo then turns one of them on, while
            // rows set through RefreshPlayerInfo show neither.
            Online.SetActive(false);
            Outline.SetActive(false);
        }

        /// <summary>
        /// 显示我的好友信息
        /// </summary>
        public void SetFriendInfo(FriendUI_Type type, FriendInfo info)
        {
            ui_type = type;
            friendInfo = info;
            // The friend's PlayerInfo is mFriend, so info itself must not be null here.
            Init(info.mFriend, type);

            if (info.isOnline)
            {
                Online.SetActive(true);
                Outline.SetActive(false);
            }
            else
            {
                Online.SetActive(false);
                Outline.SetActive(true);
            }
        }

        /// <summary>
        /// 刷新玩家信息
        /// </summary>
        public void RefreshPlayerInfo(FriendUI_Type type, PlayerInfo info)
        {
            Init(info, type);
            plyInfo = info;
        }

        /// <summary>
        /// Turns on the buttons for the current ui_type without hiding any others.
        /// </summary>
        void ShowBtn()
        {
            switch (ui_type)
            {
                case FriendUI_Type.MyFriend:
                    FollowBtn.SetActive(true);
                    break;
                case FriendUI_Type.ApplyFriend:
                    AcceptBtn.SetActive(true);
                    RefuseBtn.SetActive(true);
                    break;
                case FriendUI_Type.SearchFriend:
                    AddBtn.SetActive(true);
                    break;
                case FriendUI_Type.InviteFriend:
                    InviteBtn.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// 显示玩家未读信息
        /// </summary>
        public void SetMsgCount(UnReadMsg msg)
        {
           
            // No message or a non-positive count hides the badge and clears the preview text;
            // MsgCount keeps its old value.
            if (msg == null || msg.count <= 0)
            {
                FriendMsg.SetActive(false);
                MsgText.text = string.Empty;
                return;
            }

            MsgCount.text = msg.count.ToString();
            MsgText.text = msg.lastMessage;
            FriendMsg.SetActive(true);
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// 追踪好友
        /// </summary>
        public void OnFollowBtnClick()
        {

        }

        /// <summary>
        /// 邀请好友
        /// </summary>
        public void OnInviteBtnClick()
        {
            if(plyInfo == null)
            {
                return;
            }
            if (OnInviteClick != null)
            {
                OnInviteClick(plyInfo);
            }
            // Hides the button after raising the event so the same row cannot invite twice.
            InviteBtn.SetActive(false);
        }
        
        /// <summary>
        /// 添加好友
        /// </summary>
        public void OnAddBtnClick()
        {
            if(plyInfo == null)
            {
                return;
            }
            // The tip (client string 50081 with the player's name) appears right after sending,
            // not after any server reply.
            Player.Me.SendToWorldFriend("ApplyFriend", Player.Me.guid, plyInfo.guid);

            //提示发送消息成功
            Singleton<TipMgr>.singleton.ShowItem(Singleton<ClientString>.singleton.GetClientString(50081,plyInfo.name));
        }

        /// <summary>
        /// 接受好友
        /// </summary>
        public void OnAcceptBtnClick()
        {
            if (plyInfo == null)
            {
                return;
            }

            // Only sends the agreement; the row itself is not changed here.
            Player.Me.SendToWorldFriend("FriendAgree", Player.Me.guid, plyInfo.guid);


        }

        /// <summary>
        /// 拒绝好友
        /// </summary>
        public void OnRefuseBtnClick()
        {
            if (plyInfo == null)
            {
                return;
            }
            Player.Me.SendToWorldFriend("FriendIgnore", Player.Me.guid, plyInfo.guid);
        }

        public void OnInfoBtnClick()
        {
            if (plyInfo == null)
            {
                return;
            }

            // Only sends the profile request; nothing here handles the reply.
            Player.Me.SendToWorld("GetChatPlayerInfo", plyInfo.guid);
        }

        public void OnPlayerClick()
        {
            if (plyInfo == null)
            {
                return;
            }

            //只有在好友界面点击才 弹出聊天框
            if (ui_type != FriendUI_Type.MyFriend)
            {
                return;
            }


            // Caches the player under the account key, opens the conversation, then sets its
            // display name and icon URL from the same record.
            Player.Me.friendInfoDic[plyInfo.account] = plyInfo;
            Player.Me.chat.OpenConversation(plyInfo.account, plyInfo.name, "#ffffff");
            Player.Me.chat.SetUserInfo(plyInfo.account, plyInfo.name, Resource360StoreHelper.GetIconUrl(plyInfo.icon_id, plyInfo.customIcon));
            
            //清除该玩家未读信息数
            Player.Me.unreadMsgDic.Remove(plyInfo.guid);
            // Unread counts are keyed by guid while the conversation uses the account; removing
            // the entry and hiding the badge resets this row's counter.
            FriendMsg.SetActive(false);
        }
        #endregion
    }
}
