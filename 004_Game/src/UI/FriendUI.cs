/*
 * Runs the friends window, whose tabs are indexed like FriendUI_Type: my friends, received
 * applications and search. OnFriendBtnClick activates a tab's page and content transform, and
 * ShowDate then either asks the world server for friends, lists the locally held applications, or
 * clears the search. Rows are FriendItem instances created under the active content and indexed by
 * guid in myFriendDic, which DeleteMyFriend and UpdateFriendMsg use to reach them. RemoveGrid
 * clears both the rows and that index. ShowAllFriend, ShowApplyFriend, ShowRefreshFriend and
 * ShowFindFriend rebuild the list from data passed in or held on Player.Me.
 */
using System;
using Game.Data;
using Game.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using Game.Platform;

namespace Game.UI
{
    public class FriendUI : View
    {
        public Text friend_count;
        public InputField search_input;
        public GameObject no_friend;
        public GameObject no_apply;
        public List<SelectImage> big_btn_list = new List<SelectImage>();
        public List<GameObject> page_list = new List<GameObject>();
        public List<Transform> content_list = new List<Transform>();

        public Text txtMsgCount;        //好友信息条数
        public GameObject objFriendMsg;     //好友消息对象

        /// <summary>
        /// Content transform of the selected tab; null until OnFriendBtnClick runs, and RemoveGrid
        /// does nothing while it is null.
        /// </summary>
        Transform content;
        ScrollRect scroll;
        private FriendUI_Type cur_type;
        /// <summary>
        /// Maps guid to row for whatever is currently listed, including search results, not only
        /// friends.
        /// </summary>
        Dictionary<Guid, FriendItem> myFriendDic = new Dictionary<Guid, FriendItem>();

        /// <summary>
        /// Kept across calls because UpdateFriendCount reports onLineList.Count and DeleteMyFriend
        /// removes from it.
        /// </summary>
        List<FriendInfo> onLineList = new List<FriendInfo>();
        List<FriendInfo> offLineList = new List<FriendInfo>();

        protected override void CreateImp(object val)
        {
            // Opens on tab index 0.
            OnFriendBtnClick(0);
        }

        private void ShowDate(FriendUI_Type type)
        {
            cur_type = type;
            switch (cur_type)
            {
                case FriendUI_Type.MyFriend:
                    {
                        // Records when the friend list was last requested, clears the rows and
                        // sends the request; this case builds no rows, while ShowAllFriend builds
                        // them from Player.Me.friendDic.
                        Player.Me.friendListTime = TimeMgr.singleton.Now;
                        RemoveGrid();
                        Player.Me.SendToWorldFriend("GetFriendsToClient", Player.Me.guid);

                    }
                    break;

                case FriendUI_Type.ApplyFriend:
                    {
                        RemoveGrid();
                        Dictionary<Guid,FriendInfo> tempDic =Player.Me.friend_Receive_Apply;
                        List<FriendInfo> tempList = new List<FriendInfo>();
                        foreach(var item in tempDic)
                        {
                            tempList.Add(item.Value);
                        }
                        // Oldest application first; LoadFriendList then skips any older than the
                        // save period.
                        tempList.Sort(SortFriend);
                        LoadFriendList(tempList);
                        
                    }
                    break;

                case FriendUI_Type.SearchFriend:
                    {
                        // Clears the search box and requests a refreshed player list instead of
                        // keeping old results.
                        OnClearSearchClick();
                    }
                    break;
            }
        }

        //显示邀请
        public void ShowInviteMsg()
        {
            // The badge counts received applications, e.g. 3 pending shows "3"; zero hides it.
            int infoCount = Player.Me.friend_Receive_Apply.Count;

            if (infoCount > 0)
            {
                txtMsgCount.text = infoCount.ToString();
                objFriendMsg.SetActive(true);
            }
            else
            {
                objFriendMsg.SetActive(false);
            }

            MyLog.Log("ShowFriendMsg {0}", infoCount);
        }


        #region 好友界面
        public void ShowAllFriend()
        {
            SortFriendList(Player.Me.friendDic);

            // 好友显示邀请信息
            ShowInviteMsg();
        }

        /// <summary>
        /// 显示所有好友申请列表信息
        /// </summary>
        /// <param name="dic"></param>
        public void ShowApplyFriend(Dictionary<Guid, FriendInfo> dic)
        {
            RemoveGrid();
            List<FriendInfo> temp = new List<FriendInfo>();
            foreach (var item in dic)
            {
                temp.Add(item.Value);
            }
            temp.Sort(SortFriend);
            LoadFriendList(temp);
        }

        /// <summary>
        /// 刷新好友
        /// </summary>
        /// <param name="list"></param>
        public void ShowRefreshFriend(Game.Collections.Queue<PlayerInfo> list)
        {
            RemoveGrid();
            LoadPlayerList(list);
        }

        /// <summary>
        /// 查找
        /// </summary>
        public void ShowFindFriend(FriendPlayerInfo ply)
        {
            RemoveGrid();
            if (ply.isSucceed == false)
            {
                return;
            }

            LoadPlayer(ply.playInfo);
        }

        /// <summary>
        /// 对我的好友进行排序
        /// </summary>
        /// <param name="list"></param>
        void SortFriendList(Dictionary<Guid, FriendInfo> list)
        {
            // With no friends the online list is emptied and the count updated; no rows are
            // loaded.
            if (list == null || list.Count <= 0)
            {
                onLineList.Clear();
                UpdateFriendCount();
                return;
            }

            onLineList.Clear();
            offLineList.Clear();
            foreach (var item in list)
            {
                if (item.Value.isOnline)
                {
                    onLineList.Add(item.Value);
                }
                else
                {
                    offLineList.Add(item.Value);
                }
            }

            onLineList.Sort(SortFriend);
            offLineList.Sort(SortFriend);

            // Online friends are loaded first so they appear above offline ones, each group oldest
            // first.
            LoadFriendList(onLineList);
            LoadFriendList(offLineList);
        }

        void UpdateFriendCount()
        {
            if (cur_type == FriendUI_Type.MyFriend)
            {
                // Client string 30041 gets "online/total", e.g. 3 online out of 10 friends gives
                // "3/10".
                friend_count.text = Singleton<ClientString>.singleton.GetClientString(30041, onLineList.Count + "/" + Player.Me.friendDic.Count);
                if (Player.Me.friendDic.Count > 0)
                {
                    no_friend.SetActive(false);
                }
                else
                {
                    no_friend.SetActive(true);
                }
            }
            else if (cur_type == FriendUI_Type.ApplyFriend)
            {
                if (Player.Me.friend_Receive_Apply.Count <= 0)
                {
                    no_apply.SetActive(true);
                }
                else
                {
                    no_apply.SetActive(false);
                }
            }

        }

        /// <summary>
        /// 加载我的好友
        /// </summary>
        /// <param name="list"></param>
        void LoadFriendList(List<FriendInfo> list )
        {
            if (list == null || list.Count <= 0)
            {
                return;
            }

            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                if(cur_type == FriendUI_Type.ApplyFriend)
                {
                    // Applications created at or before now minus friend_apply_save_day days are
                    // not shown; e.g. with 7 days, one created exactly 7 days ago is skipped.
                    if (list[i].createTime <= TimeMgr.singleton.Now.AddDays(-TableMgr.singleton.values.friend_apply_save_day))
                    {
                        continue;
                    }
                }


                GameObject go = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/FriendItem", content);
                if (go == null)
                {
                    continue;
                }

                FriendItem item = go.GetComponent<FriendItem>();
                if (item == null)
                {
                    continue;
                }

                item.SetFriendInfo(cur_type, list[i]);

                // Rows without an mFriend are shown but not indexed, so DeleteMyFriend and
                // UpdateFriendMsg cannot reach them.
                if (list[i].mFriend != null)
                {
                    item.SetMsgCount(Player.Me.GetUnreadMsgCount(list[i].mFriend.guid));
                    myFriendDic[list[i].mFriend.guid] = item;
                }
            }

            // Runs once per call, so SortFriendList refreshes the count after each of its two
            // groups.
            UpdateFriendCount();
        }

        public void DeleteMyFriend(Guid guid)
        {
            FriendItem friend;
            if (myFriendDic.TryGetValue(guid, out friend))
            {
                myFriendDic.Remove(guid);
                // Destroys the row, then drops the guid from onLineList; the break leaves the
                // foreach right after Remove, before the changed list would be enumerated again.
                ResourceMgr.singleton.DeleteInstance(friend.gameObject, false);
                foreach(var item in onLineList)
                {
                    if(item.mFriend.guid == guid)
                    {
                        onLineList.Remove(item);
                        break;
                    }
                }
                UpdateFriendCount();

                // 好友更新界面(显示邀请数量)
                ShowInviteMsg();
            }
        }

        /// <summary>
        /// 搜索出玩家
        /// </summary>
        void LoadPlayerList(Game.Collections.Queue<PlayerInfo> list)
        {
            if (list == null || list.Count <= 0)
            {
                return;
            }

            // imax is read before the loop because each Dequeue shrinks the queue; the passed
            // queue is empty afterwards.
            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                LoadPlayer(list.Dequeue());
            }

        }

        void LoadPlayer(PlayerInfo ply)
        {
            if (ply == null)
            {
                return;
            }

            GameObject go = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/FriendItem", content);
            if (go == null)
            {
                return;
            }

            FriendItem item = go.GetComponent<FriendItem>();
            if (item == null)
            {
                return;
            }

            item.RefreshPlayerInfo(cur_type, ply);
            //方便清除列表
            myFriendDic[ply.guid] = item;
        }

        //清空列表
        void RemoveGrid()
        {
            if (content == null)
            {
                return;
            }

            // Finds rows through their FriendItem component anywhere under content.
            FriendItem[] items = content.GetComponentsInChildren<FriendItem>();
            for (int i = 0; i < items.Length; i++)
            {
                //清除好友条目
                ResourceMgr.singleton.DeleteInstance(items[i].gameObject, false);
                //滚动视图回到顶部
                scroll.verticalNormalizedPosition = 1;
            }
            // The guid index is cleared even when content holds no rows.
            myFriendDic.Clear();
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// 总的按钮点击事件
        /// </summary>
        public void OnFriendBtnClick(int type)
        {
            // The loop stops at the shortest of the three lists, so a tab index works only if all
            // three have an entry for it; the same integer is then cast to FriendUI_Type, so list
            // order must follow the enum values.
            for (int i = 0; i < big_btn_list.Count && i < content_list.Count && i < page_list.Count; i++)
            {
                if (type == i )
                {

                    content = content_list[i];
                    // The ScrollRect is expected on content's parent; RemoveGrid uses it to scroll
                    // back to the top.
                    scroll = content.parent.GetComponent<ScrollRect>();

                    page_list[i].SetActive(true);
                    big_btn_list[i].SetSelect(true);

                }
                else
                {
                    page_list[i].SetActive(false);
                    big_btn_list[i].SetSelect(false);
                }
            }

            ShowDate((FriendUI_Type)type);
        }

        public void OnClearSearchClick()
        {
            search_input.text = string.Empty;
            Player.Me.SendToWorldFriend("RefreshFriend", Player.Me.guid);
        }

        public void OnSearchClick()
        {
            string name = search_input.text;
            if (string.IsNullOrEmpty(name))
            {
                // Empty input asks for a refreshed list instead of searching.
                Player.Me.SendToWorldFriend("RefreshFriend", Player.Me.guid);
                return;
            }

            RemoveGrid();
            // A leading '#' means a numeric user id, e.g. "#1234" searches for id 1234; text that
            // does not parse, or the player's own id, sends nothing, after the grid has already
            // been cleared.
            if (name.IndexOf('#') == 0)
            {
                int userId;
                if (!int.TryParse(name.Substring(1), out userId) || userId == Player.Me.data.baseInfo.user_id)
                {
                    return;
                }
                Player.Me.SendToWorldFriend("FindFriendByUserId", Player.Me.guid, userId);
            }
            else
            {
                // 不能搜索自己的名字
                if (name == Player.Me.data.baseInfo.name)
                {
                    // The comparison is exact, so only an identical spelling of the player's own
                    // name is stopped.
                    return;
                }
                Player.Me.SendToWorldFriend("FindFriendByName", Player.Me.guid, name);
            }
        }
        #endregion


        int SortFriend(FriendInfo one, FriendInfo two)
        {
            // Ascending createTime, so earlier entries sort first.
            return one.createTime.CompareTo(two.createTime);
        }

        /// <summary>
        /// 好友消息事件
        /// </summary>
        public void UpdateFriendMsg()
        {
            // Only rows currently indexed are updated; unread entries for players not listed are
            // ignored.
            foreach(var item in Player.Me.unreadMsgDic)
            {
                FriendItem listItem;
                if(myFriendDic.TryGetValue(item.Key, out listItem))
                {
                    listItem.SetMsgCount(item.Value);
                }
            }
        }
    }

}
