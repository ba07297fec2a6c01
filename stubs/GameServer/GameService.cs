/*
 * Stands in for the game's servers: the game server's "Player" service. A client asks for it with
 * IServerService.UseService("Player", its device guid, any params) and gets a PlayerLogic, which
 * receives IServerPlayerNet on the connection: Verify with the login's account and check
 * (CheckFail, or RequestCreatePlayer, or EnterGame), CreatePlayer, ClientLog. Once the player has
 * entered, a queue of the ensured kind is chained behind the connection (a fresh one, ids from 0,
 * at each EnterGame): it receives IPlayer and calls the client back on IClientPlayer; the IWorld*
 * calls tunnelled through SendToWorld/SendToWorldFriend are answered, in the order they came, by
 * WorldResult/WorldFriendResult.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.Data;
using Game.Messages;
using Game.NetInterface;
using Game.NetObject;

namespace GameServer
{
    public class PlayerService : IServerServiceLogicCreator
    {
        World world;

        public PlayerService(World _world)
        {
            world = _world;
        }

        public string serviceType { get { return "Player"; } }

        public ServerServiceLogic Create()
        {
            return new PlayerLogic(world);
        }
    }

    public partial class PlayerLogic : ServerServiceLogic, IServerPlayerNet, IPlayer, IWorldFromClient
    {
        World world;
        Account me;
        IMessageSender login;
        public IMessageSender client;
        TranseSenderHelper tunnel;
        bool leadBack;

        public PlayerLogic(World _world)
        {
            world = _world;
        }

        public override void Create(ServerNetChannelSink _net, ConnectInfoData info)
        {
            base.Create(_net, info);
            net.SetReciveActiveTimeOut(world.values.game_client_alive_timeout);
            net.AddReciver(typeof(IServerPlayerNet), this);
            login = net.AddSender(typeof(IClientPlayerNet));
        }

        public void Verify(string account, string check, int platformId, DevicesData device)
        {
            me = world.Verify(account, check);
            if (me == null)
                login.PostSend("VerifyCallBack", VerifyError.CheckFail);
            else if (me.data == null)
                login.PostSend("RequestCreatePlayer");
            else
                Enter();
        }

        public void CreatePlayer(string name, string customIcon, int iconId)
        {
            if (me == null)
                return;
            var result = world.CreatePlayer(me, name, customIcon, iconId);
            login.PostSend("CreatePlayerResult", result);
            if (result == eCreatePlayerResult.Success)
                Enter();
        }

        public void ClientLog(LogLevel level, string log)
        {
            MyLog.Log("client {0} of account {1}: {2}", level, me == null ? "(not verified)" : me.account, log);
        }

        // The player enters here; a connection it was in the game through before is told and closed,
        // and a seat the player still holds leads it back to its room once its lobby is up.
        void Enter()
        {
            var old = me.online;
            if (old != null && old != this)
            {
                old.login.PostSend("VerifyCallBack", VerifyError.ReLogin);
                old.me = null;
                old.net.NotifyClose("entered elsewhere");
            }
            me.online = this;
            var queue = new NetQueueBaseObject(MainLogic.singleton.pool_2K, net.remotingTypes, eNetQueueType.SendRecive);
            queue.AddReciver(typeof(IPlayer), this);
            client = queue.AddSender(typeof(IClientPlayer));
            tunnel = new TranseSenderHelper(net.remotingTypes);
            net.Next = queue;
            world.NewGiftDay(me);
            me.data.ServerOpenTime = world.openTime;
            me.data.serverListData = world.rooms;
            login.PostSend("EnterGame", me.data);
            MyLog.Log("{0} entered the game", me.info.name);
            leadBack = true;
        }

        public override void Update(TimeInfo t)
        {
            if (client != null && me != null && world.NewGiftDay(me))
                client.PostSend("RefreshGiftPack", me.data.giftPack);
        }

        protected override void OnClose()
        {
            if (me != null && me.online == this)
            {
                me.online = null;
                MyLog.Log("{0} left the game", me.info.name);
            }
        }

        #region IPlayer: the lobby
        public void ChangeGameMode(int mode)
        {
            me.info.game_mode = mode;
        }

        public List<Announcement> GetAnnouncement()
        {
            return world.announcements;
        }

        public void SupportAnchor(Guid anchorPlayerId)
        {
            world.Support(me, anchorPlayerId);
        }

        public void SetArea(int areaId)
        {
            me.data.areaid = areaId;
            me.data.manual = true;
        }

        public Game.Collections.Queue<BattleRecords> GetBattleRecords()
        {
            return me.records;
        }

        // -1 keeps the icon and sets only the uploaded picture.
        public bool SetIcon(int iconId, string customIcon)
        {
            if (iconId >= 0)
                me.info.icon_id = iconId;
            me.info.customIcon = customIcon;
            return true;
        }

        public Dictionary<int, int> GetBattleDatas()
        {
            return me.battleDatas;
        }

        public bool GivePlayerGift(Guid target, int giftId)
        {
            bool given = world.GiveGift(me, target, giftId);
            if (given)
                world.battles.Gift(me, target, giftId);
            return given;
        }

        public Dictionary<int, int> GetPlayerGift()
        {
            return me.Items(1);
        }

        public GiftPackData OpenGiftPacks()
        {
            return world.OpenGiftPack(me);
        }

        public ChatPlayerInfo GetPlayerInfo()
        {
            return world.ChatInfo(me);
        }

        public List<Guid> GetPlayerDrabeViaInfo()
        {
            return me.supports;
        }

        public void ChangePlayerName(string name)
        {
            client.PostSend("PlayerNameChange", world.Rename(me, name), name);
        }

        public List<PlayerRankData> AskBattleDataRinking(int type)
        {
            return world.DataRankings(type);
        }

        public PlayerRankData GetPlayerRankData(int type)
        {
            return world.DataRankings(type).Find(r => r.name == me.info.name)
                ?? new PlayerRankData { name = me.info.name, score = me.battleDatas.GetValueOrDefault(type) };
        }

        public List<PlayerRanking> AskRinking(int type)
        {
            return world.Rankings(type);
        }

        public PlayerRanking GetPlayerRanking(RankingType type)
        {
            return world.Rankings((int)type).Find(r => r.guid == me.info.guid)
                ?? new PlayerRanking { name = me.info.name, guid = me.info.guid, level = me.info.level };
        }

        public void SendToWorld(Guid guid, SysBuffer buff)
        {
            client.PostSend("WorldResult", guid, tunnel.Call(this, false, buff));
            // The lobby's first call (MainUI's DateIsValid): the battle scene comes after the lobby.
            var seat = leadBack ? world.battles.SeatOf(me) : null;
            leadBack = false;
            if (seat != null)
                world.battles.Enter(seat);
        }

        public void SendToWorldFriend(Guid guid, SysBuffer buff)
        {
            client.PostSend("WorldFriendResult", guid, tunnel.Call(world, false, buff));
        }
        #endregion

        #region IWorldFromClient
        public void GetChatPlayerInfo(Guid guid)
        {
            var a = world.Find(guid);
            if (a != null)
                client.PostSend("SendChatPlayerInfo", world.ChatInfo(a));
        }

        public bool DateIsValid()
        {
            return world.settings.activityStart <= DateTime.Now && DateTime.Now <= world.settings.activityEnd;
        }

        public List<AnchorInfo> GetAnchorInfoList()
        {
            return world.Anchors();
        }

        public string GetActivityDesc()
        {
            return world.settings.activity;
        }
        #endregion
    }
}
