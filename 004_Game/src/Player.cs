/*
 * Holds the logged-in client player: its server-sent data, the network senders and receiver that
 * carry calls to and from the game and world servers, the platform chat connection, and the local
 * friend and unread-message state. Create stores the data and runs Init, which builds the message
 * queue before the chat; the private constructor publishes the instance as Player.Me, and many
 * handlers write through Me. Server callbacks such as ReturnAllFriend or UpdateUnreadMsg update
 * the dictionaries and then refresh whichever UI window is open. FriendData pairs a friend's info
 * with its unread chat record.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Data;
using Game.NetObject;
using Game.NetInterface;
using Game.Messages;
using Game.Platform;
using Game.UI;
using Game.Battles.Datas;
using Game.Battles.Scenes;
using Game.Plugins;
using Game.Collections;
namespace Game
{
public class Player : BasePlayer, IClientPlayer
{
    /// <summary>
    /// Starts at -1; QuicklyToCDTime sets it to an absolute time counted in TimeMgr seconds.
    /// </summary>
    public int quicklyCDTime = -1;
    /// <summary>
    /// Set by the private constructor, so the most recently created Player becomes Me; ClearMe
    /// resets it to null.
    /// </summary>
    public static Player Me
    {
        get;
        protected set;
    }
    public IChat chat
    {
        get;
        protected set;
    }
    Data.PlayerAsyncData _data;
    public Data.PlayerAsyncData data
    {
        get 
        {
            return _data;
        }
    }

    /// <summary>
    /// Calls Destroy on the current Me first, which disconnects chat, and then clears the static
    /// reference; with no Me it only sets null.
    /// </summary>
    public static void ClearMe()
    {
        if(Me != null)
        {
            Me.Destroy();
        }
        Me = null;
    }
    /// <summary>
    /// _data must be assigned before Init, because Init reads baseInfo.token, and baseInfo reads
    /// through data.
    /// </summary>
    public static Game.Player Create(Data.PlayerAsyncData baseInfo)
    {
        Game.Player playr = new Game.Player();
        playr._data = baseInfo;
        playr.Init();
        return playr;
    }

    /// <summary>
    /// Reads through data, so it throws until Create has assigned _data.
    /// </summary>
    public override Game.Data.PlayerInfo baseInfo
    {
        get 
        {
            return data.baseInfo;
        }
    }
    public override Guid guid
    {
        get 
        {
            return data.baseInfo.guid;
        }
    }
    
    private Player()
    {
        Player.Me = this;
    }

    public bool hasPlayer
    {
        get;set;
    }
    
    
    /// <summary>
    /// InitNet runs first so the senders exist before anything calls Send. Chat is always created
    /// but connected only when the player has a token; RefreshRongTokenR connects it later when one
    /// arrives. The click handler is attached in both cases.
    /// </summary>
    public virtual void Init()
    {
        
        InitNet();
        
        chat = PlatformMgr.singleton.CreateChat();
        if(!string.IsNullOrEmpty(baseInfo.token))
        {
            chat.Connect(baseInfo.account, baseInfo.token);
            chat.DisableMessageAlertSound(true);
            UpdateChatInfo();
        }
        chat.onMessageClick += OnMessageClick;
    }
    /// <summary>
    /// Finds the key whose id equals typeid, then fetches that key's list; rooms stays null when no
    /// list is stored for the key.
    /// </summary>
    public List<ServerListSysData> GetRoomList(int typeid)
    {
        List<ServerListSysData> rooms;
        ServerListSysDataKey key = GetRoomType(typeid);
        data.serverListData.TryGetValue(key,out rooms);
        return rooms;
    }
    
    /// <summary>
    /// Disconnects with true and nulls chat, so a second call does nothing and UpdateChatInfo stops
    /// at its null check.
    /// </summary>
    public void Destroy()
    {
        if(chat!=null)
        {
            chat.Disconnect(true);
            chat = null;
        }
    }
    /// <summary>
    /// Returns early when the mode is unchanged, so no ChangeGameMode message or ChangeModel
    /// broadcast goes out; it reads, writes and sends through Me rather than this.
    /// </summary>
    public void ChangeModel(int type)
    {
        if (Me.data.baseInfo.game_mode == type)
           return;
        Me.data.baseInfo.game_mode = type;
        Me.Send("ChangeGameMode", Me.data.baseInfo.game_mode);
        UIMgr.singleton.BoradCast("ChangeModel");
    }
    /// <summary>
    /// Cached total for AllGetRoomCount; zero means not yet computed.
    /// </summary>
    int roomCount = 0;
    /// <summary>
    /// Sums the counts of all non-null room lists once and returns the cached total afterwards;
    /// e.g. lists of 3, null and 5 give 8. A total of zero is never treated as cached, so empty
    /// data is recounted on each call.
    /// </summary>
    public int AllGetRoomCount()
    {
        if(roomCount != 0)
        {
            return roomCount;
        }

        foreach(var a in data.serverListData.Values)
        {
            if(a==null)
                continue;
            roomCount +=a.Count;
        }
        return roomCount;
    }
    
    /// <summary>
    /// Scans every list in turn, skipping null lists and null entries, and returns the first room
    /// whose id matches; logs an error and returns null when none does.
    /// </summary>
    public ServerListSysData GetRoomById(int id)
    {
        foreach(var list in data.serverListData.Values)
        {
            if(list==null)
                continue;
            foreach(var a in list)
            {
                if(a==null)continue;
                if(a.id==id)
                    return a;
            }
        }
        MyLog.LogError("GetRoomById not fount id={0}",id);
        return null;
    }
    
    /// <summary>
    /// Linear search over the keys by id; it returns null after logging when no key matches.
    /// </summary>
    public ServerListSysDataKey GetRoomType(int typeid)
    {
        foreach(var a in data.serverListData.Keys)
        {
            if(a.id==typeid)
                return a;
        }
        MyLog.LogError("GetRoomType not fount id={0}",typeid);
        return null;
    }
    /// <summary>
    /// Builds battle data with id 0 and the player's current baseInfo.
    /// </summary>
    public PlayerBattleAsyncData makeAsyncData()
    {
        PlayerBattleAsyncData player = new PlayerBattleAsyncData();
        player.id = 0;
        player.info = data.baseInfo;
        return player;
    }

    public void QuicklySearchNotFind()
    {
    }

    public DateTime friendListTime = new DateTime();

    /// <summary>
    /// Example: with second at 1000 and quickly_punish_time 30, quicklyCDTime becomes 1030.
    /// </summary>
    public void QuicklyToCDTime()
    {
        quicklyCDTime = TimeMgr.singleton.second + TableMgr.singleton.values.quickly_punish_time;
    }
    public void QuicklyCount(int count)
    {
        UIMgr.singleton.BoradCast("QuicklyCountUI", count);
    }
    public void RefreshComplain(int count)
    {
        Me.data.baseInfo.complain = count;
    }
    /// <summary>
    /// Maps four join failures to tip dialogs; any other result shows nothing.
    /// </summary>
    public void JoinRoomError(EnterRoomResult resu)
    {
       if(resu == EnterRoomResult.ChooseHero)
        {
            MessageBoxMgr.singleton.ShowSimpleMsgbox(MSGTipID.ChooseHero);
        }
        else if (resu == EnterRoomResult.HasFull)
        {
            MessageBoxMgr.singleton.ShowSimpleMsgbox(MSGTipID.FullPlayer);
        }
        else if (resu == EnterRoomResult.LeaveTime)
        {
            MessageBoxMgr.singleton.ShowSimpleMsgbox(MSGTipID.JoinRoomTipLeaveTime);
        }
        else if (resu == EnterRoomResult.HasStart)
        {
            MessageBoxMgr.singleton.ShowSimpleMsgbox(MSGTipID.JoinRoomTipPlayingFull);
        }
    }
    /// <summary>
    /// The close handler is attached only when Open returns a BattleLogInfo; closing that window
    /// returns to the home scene.
    /// </summary>
    public void BattleEndRecord(BattleRecords record)
    {
        BattleLogInfo ui = UIMgr.singleton.Open("BattleLogInfo", record) as BattleLogInfo;
        if (ui != null)
        {
            ui.OnCloseBtnClick += () =>
            {
                SceneMgr.singleton.CreateHomland();
            };
        }
    }
    public void RefreshGiftPack(Game.Data.GiftPackData data)
    {
        Me.data.giftPack = data;
        UIMgr.singleton.BoradCast("RefreshGiftPack");
    }
    public void PlayerExpLv(int exp, int lv)
    {
        this.data.baseInfo.exp = exp;
        this.data.baseInfo.level = lv;
    }
    /// <summary>
    /// The name changes locally only on success, but UpdatePlayerName is broadcast either way with
    /// suc, so the UI also learns of a failure.
    /// </summary>
    public void PlayerNameChange(bool suc, string name)
    {
        if(suc)
        {
            this.data.baseInfo.name = name;
        }
        Game.UI.UIMgr.singleton.BoradCast("UpdatePlayerName", suc);
    }

    /// <summary>
    /// Pushes account, name and icon URL to the chat service; it does nothing once Destroy has
    /// nulled chat.
    /// </summary>
    public void UpdateChatInfo()
    {
        if(chat == null)
        {
            return;
        }
        chat.SetUserInfo(baseInfo.account,baseInfo.name,Game.Resource360StoreHelper.GetIconUrl(baseInfo.icon_id,baseInfo.customIcon));
    }
    /// <summary>
    /// Handles a tapped chat message: the text is parsed as JSON into RoomMessage, and its roomid
    /// and password are sent in a JoinRoom request. Empty text or a null parse result stops here.
    /// </summary>
    public void OnMessageClick(string msg)
    {
        if(string.IsNullOrEmpty(msg))
        {
            return;
        }
        MyLog.Log("onMessageClick call back msg:{0}",msg); 
        RoomMessage room = JsonUtility.FromJson<RoomMessage>(msg); 
        if (room == null)
        {
            return;
        }
        Me.SendR("JoinRoom", room.roomid, room.password);  
        MyLog.Log("onMessageClick call back room.roomid:{0}",room.roomid);   
    }
    
    #region ==> net trans
    /// <summary>
    /// Both properties expose the queue built in InitNet; before that has run, msgQueue throws and
    /// messageSink is null.
    /// </summary>
    public Game.NetObject.MessageQueue msgQueue
    {
        get 
        {
            return mNetQueueObject.messageQueue;
        }
    }
    public IMessageSink messageSink
    {
        get
        {
            return mNetQueueObject;
        }
    }
    /// <summary>
    /// mSerder carries calls to the player's own server; the three world senders only build calls,
    /// which the SendTo methods relay through mSerder.
    /// </summary>
    NetQueueBaseObject mNetQueueObject;
    IMessageSender mSerder;
    public IMessageSender mWorldPlayerSender;
    public IMessageSender mWorldFriendSender;
    public IMessageSender mWorldSender;

    TranseSenderHelper transSenderHelper;

    /// <summary>
    /// Registers this player as the receiver for IClientPlayer calls and adds one sender per
    /// outgoing interface; the helper is built from the same queue's remoting types.
    /// </summary>
    void InitNet()
    {
        mNetQueueObject = new NetQueueBaseObject(MainLogic.singleton.pool_2K, GameRemotingTypeMgr.singleton, eNetQueueType.SendRecive);
        mNetQueueObject.AddReciver(typeof(IClientPlayer), this);
        mSerder = mNetQueueObject.AddSender(typeof(IPlayer));
        mWorldPlayerSender = mNetQueueObject.AddSender(typeof(IWorldPlayerFromClient));
        mWorldFriendSender = mNetQueueObject.AddSender(typeof(IWorldFriendFromServer));
        mWorldSender = mNetQueueObject.AddSender(typeof(IWorldFromClient));
        transSenderHelper = new TranseSenderHelper(mNetQueueObject.remotingTypes);
    }
    

	/// <summary>
	/// Fire-and-forget: PostSend returns nothing, unlike SendR. UpdateSendMessage is called on each
	/// send when ClientNetMgr exists.
	/// </summary>
	public void Send(string funName, params object[] args)
	{
        if(ClientNetMgr.singleton != null)
            ClientNetMgr.singleton.UpdateSendMessage();  
        mSerder.PostSend(funName, args);
    }
    public IAsyncCall SendR(string funName, params object[] args)
    {
        if (ClientNetMgr.singleton != null)
            ClientNetMgr.singleton.UpdateSendMessage(); 
        var call = mSerder.Send(funName, args);
        return call;
    }
    /// <summary>
    /// Same as the params overload, but builds the one-element argument array itself.
    /// </summary>
    public IAsyncCall SendR(string funName, object arg1)
    {
        if (ClientNetMgr.singleton != null)
            ClientNetMgr.singleton.UpdateSendMessage(); 
        var call = mSerder.Send(funName, new object[] { arg1 });
        return call;
    }
    /// <summary>
    /// Builds the call with the world-player sender without sending it, has the helper pack it into
    /// a guid and buffer, and relays those to the player server as SendToWorld; the returned call
    /// is the world call, not the relay.
    /// </summary>
    public IAsyncCall SendToWorldPlayer(string funName, params object[] args)
    {
        var call = mWorldPlayerSender.Make(funName, args);
        TranseSenderHelper.MsgSendInfo info = transSenderHelper.MakeSend(call);
        SendR("SendToWorld", info.guid, info.buff);
        return call;
    }
    public IAsyncCall SendToWorld(string funName, params object[] args)
    {
        var call = mWorldSender.Make(funName, args);
        TranseSenderHelper.MsgSendInfo info = transSenderHelper.MakeSend(call);
        SendR("SendToWorld", info.guid, info.buff);
        return call;
    }
    /// <summary>
    /// Same relay, but through the world-friend sender and the SendToWorldFriend remote method.
    /// </summary>
    public IAsyncCall SendToWorldFriend(string funName,params object[] args)
    {
        var call = mWorldFriendSender.Make(funName, args);
        TranseSenderHelper.MsgSendInfo info = transSenderHelper.MakeSend(call);
        SendR("SendToWorldFriend", info.guid, info.buff);
        return call;
    }
	/// <summary>
	/// World replies arrive as a guid and buffer and go back to the same helper that packed the
	/// outgoing call.
	/// </summary>
	public void WorldResult(Guid guid, SysBuffer buff)
	{
        transSenderHelper.Result(this, guid, buff); 
    }
    public void WorldFriendResult(Guid guid, SysBuffer buff)
    {
        transSenderHelper.Result(this, guid, buff);
    }
    /// <summary>
    /// Re-entering the scene that is already connected is ignored; any other scene replaces the
    /// battle client. check_flag and scene_id are set before Connect, and an ip that doesn't parse
    /// is reported to the server log instead of connecting.
    /// </summary>
    public void EnterBattleScene(string ip, int port, Guid sceneGuid, int check_flag)
    {
        MatchingUI.CloseMsg();


        if (ClientBattleNet.singleton != null)
        {
            if (ClientBattleNet.singleton.scene_id == sceneGuid)
                return;
            ClientBattleNet.singleton.ClearSingleton();
        }
        SingletonMgr.singleton.AddSingleton(new ClientBattleNet());
        var client = ClientBattleNet.singleton;
        client.check_flag = check_flag;
        client.scene_id = sceneGuid;
        string ipstr = client.ParseIP(ip);
        if (!string.IsNullOrEmpty(ipstr))
            client.Connect(ipstr, port);
        else
        {
            ClientNetMgr.singleton.SendClientLog(LogLevel.Error, string.Format("ParseIpError {0}", ip));
        }
    }

    /// <summary>
    /// Stores the new token and repeats Init's connect sequence with it.
    /// </summary>
    public void RefreshRongTokenR(string token)
    {
        baseInfo.token = token;
        chat.Connect(baseInfo.account, baseInfo.token);
        chat.DisableMessageAlertSound(true);
        UpdateChatInfo();
    }
    #endregion
   #region 好友系统
    /// <summary>
    /// Friends keyed by guid; friend_Apply holds requests this player sent and friend_Receive_Apply
    /// those received, as sorted by ReturnAllFriend.
    /// </summary>
    public Dictionary<Guid, Game.Data.FriendInfo> friendDic = new Dictionary<Guid, Game.Data.FriendInfo>();

    public Dictionary<Guid, Game.Data.FriendInfo> friend_Apply = new Dictionary<Guid, Game.Data.FriendInfo>();

    public Dictionary<Guid, Game.Data.FriendInfo> friend_Receive_Apply = new Dictionary<Guid, Game.Data.FriendInfo>();

    /// <summary>
    /// Unread chat records keyed by friend guid; UpdateUnreadMsg rebuilds it from scratch.
    /// </summary>
    public Dictionary<Guid, Game.Platform.UnReadMsg> unreadMsgDic = new Dictionary<Guid, Game.Platform.UnReadMsg>();

    public List<Guid> invite_List = new List<Guid>();

    public Dictionary<string, Game.Data.PlayerInfo> friendInfoDic = new Dictionary<string, Game.Data.PlayerInfo>();
//--------------->成功移除好友
    public void ReturnRemoveFriend(Guid friendGuid)
    {
        //本地删除
        if (friendDic.ContainsKey(friendGuid))
        {
            // Removal happens only for a known friend; an unknown guid changes nothing and touches
            // no UI.
            friendDic.Remove(friendGuid);
            MyLog.Log("RemoveFriend friendid={0}",friendGuid);
            UI.Window window = UIMgr.singleton.Find("FriendUI");
            if (window != null)
            {
                FriendUI friendUI = window.view as FriendUI;
                if (friendUI != null)
                {
                    friendUI.DeleteMyFriend(friendGuid);
                }
            }
        }
    }

    /// <summary>
    /// Ignores a guid that is already pending or already a friend, so a request is never added
    /// twice.
    /// </summary>
    public void AddApplyFriend(Game.Data.FriendInfo friend)
    {
        if (!friend_Apply.ContainsKey(friend.mFriend.guid)
              && !friendDic.ContainsKey(friend.mFriend.guid))
        {
            friend_Apply.Add(friend.mFriend.guid, friend);

            UI.Window window = UIMgr.singleton.Find("FriendUI");
            if (window != null)
            {
                FriendUI friendUI = window.view as FriendUI;
                if (friendUI != null)
                {
                    friendUI.DeleteMyFriend(friend.mFriend.guid);
                }
            }
        }
    }

    /// <summary>
    /// Same duplicate rule as AddApplyFriend; a new request also shows the friend notice on MainUI
    /// if that window is open.
    /// </summary>
    public void AddReceiveApplyFriend(Game.Data.FriendInfo friend)
    {
        if (!friend_Receive_Apply.ContainsKey(friend.mFriend.guid)
            && !friendDic.ContainsKey(friend.mFriend.guid))
        {
            friend_Receive_Apply.Add(friend.mFriend.guid, friend);  

            UI.Window window = UIMgr.singleton.Find("MainUI");
            if (window != null)
            {
                MainUI mainUI = window.view as MainUI;
                if (mainUI != null)
                {
                    mainUI.ShowFriendMsg(0);
                }
            }
            Player.Me.chat.TotalUnReadCount();
        }
    }

    /// <summary>
    /// Remove ignores a missing guid; FriendUI is updated regardless.
    /// </summary>
    public void DeleteApplyFriend(Guid friendGuid)
    {
        friend_Apply.Remove(friendGuid);
        UI.Window window = UIMgr.singleton.Find("FriendUI");
        if (window != null)
        {
            FriendUI friendUI = window.view as FriendUI;
            if (friendUI != null)
            {
                friendUI.DeleteMyFriend(friendGuid);
            }
        }
    }

    public void DeleteReceiveApplyFriend(Guid friendGuid)
    {
        // Removing a missing guid is a no-op, but DeleteFriendRow subscribers and FriendUI are
        // still told.
        friend_Receive_Apply.Remove(friendGuid);
        if (DeleteFriendRow != null)
        {
            DeleteFriendRow(friendGuid);
        }

        UI.Window window = UIMgr.singleton.Find("FriendUI");
        if (window != null)
        {
            FriendUI friendUI = window.view as FriendUI;
            if (friendUI != null)
            {
                friendUI.DeleteMyFriend(friendGuid);
            }
        }
    }

//--------------->成功添加好友 
    public void AddPlayerToFriend(Game.Data.FriendInfo info)
    {
        // An existing entry is kept, not replaced; the RefreshApplyPlayer broadcast goes out
        // either way.
        if (!friendDic.ContainsKey(info.mFriend.guid))
        {
            friendDic.Add(info.mFriend.guid, info);
        }
        Game.UI.UIMgr.singleton.BoradCast("RefreshApplyPlayer", info.mFriend);
    }
    
    public void FriendMaxLimit()
    {
        TipMgr.singleton.ShowItem(ClientString.singleton.GetClientString(50085));
    }
    /// <summary>
    /// Optional hook that DeleteReceiveApplyFriend invokes with the removed guid; null means no
    /// listener.
    /// </summary>
    public DelegateT<Guid> DeleteFriendRow;
    //----------------》邀请玩家加入房间
    public void InvitePlayerJoinRoom(Guid guid, string name)
    {
    }
    //---------------》返回好友列表数据
    public void ReturnAllFriend(Dictionary<Guid, Game.Data.FriendInfo> dic)
    {
        // Sorts each entry by state into the three dictionaries, overwriting entries with the same
        // guid; other states are skipped, and nothing is cleared first.
        foreach (var u in dic)
        {
            if (u.Value.state == FriendApplyState.IsFriend)
            {
                friendDic[u.Key] = u.Value;
            }
            else if (u.Value.state == FriendApplyState.SelfApply)
            {
                friend_Apply[u.Key] = u.Value;
            }
            else if (u.Value.state == FriendApplyState.OtherApply)
            {
                friend_Receive_Apply[u.Key] = u.Value;
            }
        }

        {
            // Only one window is refreshed: FriendUI if open, otherwise InviteFriendUI.
            UI.Window window = UIMgr.singleton.Find("FriendUI");
            if (window != null)
            {
                FriendUI friendUI = window.view as FriendUI;
                if (friendUI != null)
                {
                    friendUI.ShowAllFriend();
                }
                return;
            }

            window = UIMgr.singleton.Find("InviteFriendUI");
            if (window != null)
            {
                InviteFriendUI friendUI = window.view as InviteFriendUI;
                if (friendUI != null)
                {
                    friendUI.ShowAllFriend();
                }
                return;
            }
        }
    }
//---------------》好友申请返回
    public void ReturnApplyFriend(Dictionary<Guid, Game.Data.FriendInfo> dic)
    {
        // Replaces the whole dictionary with the server's, so this object now holds the same dic
        // instance the caller passed in.
        friend_Receive_Apply = dic;

        UI.Window window = UIMgr.singleton.Find("FriendUI");
        if (window != null)
        {
            FriendUI friendUI = window.view as FriendUI;
            if (friendUI != null)
            {
                friendUI.ShowApplyFriend(dic);
            }
        }
    }
//---------------》成功刷新好友
    public void ReturnRefreshFriend(Game.Collections.Queue<PlayerInfo> plys)
    {
        UI.Window window = UIMgr.singleton.Find("FriendUI");
        if (window != null)
        {
            FriendUI friendUI = window.view as FriendUI;
            if (friendUI != null)
            {
                friendUI.ShowRefreshFriend(plys);
            }
        }
    }
//---------------》成功查询好友
    public void ReturnFindFriend(Data.FriendPlayerInfo info)
    {
        // A null reply or isSucceed false shows the player-not-found tip and skips the UI.
        if (info == null || info.isSucceed == false)
        {
            //不存在此玩家
            Game.UI.MessageBoxMgr.singleton.ShowSimpleMsgbox(MSGTipID.NotFindPlayerTip);
            return;
        }
        UI.Window window = UIMgr.singleton.Find("FriendUI");
        if (window != null)
        {
            FriendUI friendUI = window.view as FriendUI;
            if (friendUI != null)
            {
                friendUI.ShowFindFriend(info);
            }
        }
    }

//-----------------> 聊天相关
    public void UpdateUnreadMsg(List<UnReadMsg> msg_list)
    {
        // Cleared first so each update is the full set. Each record's uid is matched to a friend
        // by account; a conversation with no matching friend is removed from the chat service and
        // not stored.
        unreadMsgDic.Clear(); 
        foreach (var u in msg_list)
        {
            Guid id = GetFriendGuidByUid(u.uid);
            if(id == Guid.Empty)
            {
                chat.RemoveConversation(u.uid);
                continue;
            }
            unreadMsgDic[id] = u;
            MyLog.Log("UpdateUnreadMsg account:{0} count:{1}",u.uid,u.count);
        }
        UI.Window window = UIMgr.singleton.Find("FriendUI");
        if (window != null)
        {
            FriendUI friendUI = window.view as FriendUI;
            if (friendUI != null)
            {
                friendUI.UpdateFriendMsg();
            }
        }
    }
    /// <summary>
    /// Linear search of friendDic by account; the first match wins, and Guid.Empty means no friend
    /// has that account.
    /// </summary>
    public Guid GetFriendGuidByUid(string uid)
    {
        foreach (var f in friendDic)
        {
            if(f.Value.mFriend.account == uid)
            {
                return f.Key;
            }
        }
        return Guid.Empty;
    }
    /// <summary>
    /// Returns null when the friend has no unread record.
    /// </summary>
    public UnReadMsg GetUnreadMsgCount(Guid guid)
    {
        Game.Platform.UnReadMsg msg;
        if(!unreadMsgDic.TryGetValue(guid, out msg))
        {
            return null;
        }
        return msg;
    }
    public void SendChatPlayerInfo(Data.ChatPlayerInfo info)
    {
        UIMgr.singleton.Open("PlayerInfoUI", info);
    }
#endregion
}
/// <summary>
/// 好友数据对象
/// </summary>
public class FriendData
{
    /// <summary>
    /// 好友信息对象
    /// </summary>
    public Game.Data.FriendInfo info;
    /// <summary>
    /// 融聊未读消息对象
    /// </summary>
    public UnReadMsg msg;
}
}
