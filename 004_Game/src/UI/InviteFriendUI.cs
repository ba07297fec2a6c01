/*
 * Invites friends into a room. CreateImp takes a RoomMessage with the room id and password and
 * requests the friend list from the world server. ShowAllFriend then lists online friends before
 * offline ones, each oldest first, as FriendItem rows in invite mode. Inviting sends a chat
 * message carrying the room id and password to the friend's account and records the guid in
 * Player.Me.invite_List, which decides which rows still offer an invite.
 */
using System;
using Game.Data;
using Game.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


namespace Game.UI
{
    /// <summary>
    /// Room id and password handed to InviteFriendUI.CreateImp.
    /// </summary>
    public class RoomMessage
    {
        public int roomid;
        public string password;
    }

    /// <summary>
    /// 好友邀请列表
    /// </summary>
    public class InviteFriendUI : View
    {
        public Text friend_count;
        public Transform content;
        public ScrollRect scroll;
        FriendUI_Type cur_type;

        RoomMessage room_msg;
        Dictionary<Guid, GameObject> myFriendDic = new Dictionary<Guid, GameObject>();

        List<FriendInfo> onLineList = new List<FriendInfo>();
        List<FriendInfo> offLine = new List<FriendInfo>();

        protected override void CreateImp(object val)
        {
            // An argument of another type leaves room_msg null, and OnInviteClick then sends
            // nothing.
            room_msg = val as RoomMessage;
            ShowDate(FriendUI_Type.InviteFriend);
        }

        private void ShowDate(FriendUI_Type type)
        {
            cur_type = type;

            Player.Me.SendToWorldFriend("GetFriendsToClient", Player.Me.guid);
        }

        public void ShowAllFriend()
        {
            SortFriendList(Player.Me.friendDic);
        }

        void SortFriendList(Dictionary<Guid, FriendInfo> list)
        {
            if (list == null)
            {
                return;
            }

            foreach (var item in list)
            {
                if (item.Value.isOnline)
                {
                    onLineList.Add(item.Value);
                }
                else
                {
                    offLine.Add(item.Value);
                }
            }

            onLineList.Sort(SortFriend);
            offLine.Sort(SortFriend);

            //清空好友条目字典
            myFriendDic.Clear();

            //在线的优先显示
            LoadFriendList(onLineList);
            LoadFriendList(offLine);

            // Client string 30041 gets "online/total", e.g. 2 online out of 5 friends gives "2/5".
            friend_count.text = Singleton<ClientString>.singleton.GetClientString(30041, onLineList.Count + "/" + Player.Me.friendDic.Count);
        }

        void LoadFriendList(List<FriendInfo> list)
        {
            if (list == null || list.Count <= 0)
            {
                return;
            }

            foreach (var item in list)
            {

                GameObject go = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/FriendItem", content);
                if (go == null)
                {
                    continue;
                }

                FriendItem friend = go.GetComponent<FriendItem>();
                if (friend == null)
                {
                    continue;
                }

                friend.SetFriendInfo(cur_type, item);
                
                //判断本界面是否已邀请
                if (Player.Me.invite_List.Contains(item.mFriend.guid) == false)
                {
                    // Rows not yet invited route their invite button here; rows already invited
                    // get no handler and have the button hidden.
                    friend.OnInviteClick += OnInviteClick;
                }
                else
                {
                    friend.InviteBtn.SetActive(false);
                }
                // Add throws on a guid that is already present, so SortFriendList clears the
                // dictionary before loading.
                myFriendDic.Add(item.mFriend.guid, go);
            }
        }

        /// <summary>
        /// 发送组队邀请
        /// </summary>
        /// <param name="plyInfo"></param>
        public void OnInviteClick(PlayerInfo plyInfo)
        {
            if (plyInfo == null || room_msg == null)
            {
                return;
            }
            // Client string 30040 formatted with the room id is the visible text; the room id
            // string and the password go along as further arguments.
            Player.Me.chat.SendMsg(plyInfo.account, Singleton<ClientString>.singleton.GetClientString(30040, room_msg.roomid), room_msg.roomid.ToString(), room_msg.password);

            Player.Me.invite_List.Add(plyInfo.guid);
        }

        int SortFriend(FriendInfo one, FriendInfo two)
        {
            return one.createTime.CompareTo(two.createTime);
        }

        /// <summary>
        /// 一键邀请在线好友
        /// </summary>
        public void OnAllInviteClick()
        {
            // Only the online list is walked, so offline friends are not invited by this button.
            foreach (var item in onLineList)
            {
                if (Player.Me.invite_List.Contains(item.mFriend.guid))
                {
                    continue;
                }

                OnInviteClick(item.mFriend);


                Player.Me.invite_List.Add(item.mFriend.guid);
            }

            // Closes after the loop, whether or not anyone was invited.
            Close();
        }

    }
}
