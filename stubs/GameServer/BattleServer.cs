/*
 * Stands in for the game's servers: the battle server's connections. A client the game server sent
 * here (EnterBattleScene) connects and, with no UseService, sends IServerBattlePlayerNet.Verify with
 * the scene, its guid and the seat's check: each connection gets a BattleLogic at once. A first
 * login (or one whose lost calls can't be resent) gets EnterSceneStart; once the client has loaded
 * the scene (EnterSceneSuccess) the seat gets a fresh ensured queue, the client EnterSceneEnd and
 * ReLogin(0), and the queue is chained behind the connection. A reconnect within the relogin time
 * gets ReLogin with the queue's next id, and the queue resends what the client missed.
 */
using System;
using System.Net;
using Game;
using Game.Messages;
using Game.Net;
using Game.NetObject;

namespace GameServer
{
    class BattleServer : AddressService
    {
        Battles battles;

        public BattleServer(RemotingTypeCatchMgr types, IPAddress address, Battles _battles) : base(types, address)
        {
            battles = _battles;
        }

        protected override ServerNetChannelSink Create(IChannel channel)
        {
            return new BattleNet(this, channel, new BattleLogic(battles));
        }

        public override void Update(TimeInfo t)
        {
            base.Update(t);
            battles.Update();
        }

        class BattleNet : ServerNetChannelSink
        {
            BattleLogic logic;

            public BattleNet(BattleServer server, IChannel channel, BattleLogic _logic) : base(server, channel, eNetQueueType.Net)
            {
                logic = _logic;
                logic.Create(this, new ConnectInfoData { ServiceType = "Battle" });
            }

            public override void Update(TimeInfo t)
            {
                base.Update(t);
                logic.Update(t);
            }

            protected override void OnClose()
            {
                base.OnClose();
                logic.Close();
            }
        }
    }

    public class BattleLogic : ServerServiceLogic, IServerBattlePlayerNet, IServerBattlePlayer
    {
        Battles battles;
        Seat seat;
        IMessageSender client, scene;

        public BattleLogic(Battles _battles)
        {
            battles = _battles;
        }

        public override void Create(ServerNetChannelSink _net, ConnectInfoData info)
        {
            base.Create(_net, info);
            net.SetReciveActiveTimeOut(battles.values.battle_client_alive_timeout);
            net.AddReciver(typeof(IServerBattlePlayerNet), this);
            client = net.AddSender(typeof(IClientBattlePlayerNet));
            scene = net.AddSender(typeof(IClientBattleScene));
        }

        public bool Verify(Guid sceneId, Guid playerGuid, int checkFlag, bool isFirstLogin, uint nextReciveId)
        {
            var s = battles.Find(sceneId, playerGuid);
            if (s == null || s.check != checkFlag)
                return false;
            if (s.net != null && s.net != this)
                s.net.Close();
            seat = s;
            s.net = this;
            if (!isFirstLogin && s.queue != null && s.queue.messageQueue.ReSendAll(nextReciveId))
            {
                client.PostSend("ReLogin", s.queue.messageQueue.nextReciveID);
                Attach();
            }
            else
            {
                s.queue = null;
                client.PostSend("EnterSceneStart", s.room.SceneData(s));
            }
            return true;
        }

        public void EnterSceneSuccess()
        {
            if (seat == null || seat.net != this)
                return;
            var queue = new NetQueueBaseObject(MainLogic.singleton.pool_2K, net.remotingTypes, eNetQueueType.Ensure);
            seat.player = queue.AddSender(typeof(IClientBattlePlayer));
            seat.scene = queue.AddSender(typeof(IClientBattleScene));
            seat.queue = queue;
            seat.reciver = null;
            scene.PostSend("EnterSceneEnd", seat.room.Players(seat));
            client.PostSend("ReLogin", 0u);
            Attach();
            seat.room.Entered(seat);
        }

        // The seat's queue receives the player's calls through this connection from now on.
        void Attach()
        {
            if (seat.reciver != null)
                seat.queue.RemoveReciver(seat.reciver);
            seat.reciver = seat.queue.AddReciver(typeof(IServerBattlePlayer), this);
            net.Next = seat.queue;
            seat.room.Online(seat);
        }

        public void VideoLog(string msg)
        {
            MyLog.Log("video log: {0}", msg);
        }

        protected override void OnClose()
        {
            if (seat != null && seat.net == this)
            {
                seat.net = null;
                seat.room.Online(seat);
            }
        }

        #region IServerBattlePlayer: the seat's calls, to its room
        public void UseSkill(int skillId, int pos) { seat.room.UseSkill(seat, skillId, pos); }
        public void TalkEnd() { seat.room.TalkEnd(seat); }
        public void PoliceApply() { seat.room.PoliceApply(seat, true); }
        public void PoliceGiveUp() { seat.room.PoliceApply(seat, false); }
        public void KillSelf() { seat.room.KillSelf(seat); }
        public void TalkOrder(int order) { seat.room.TalkOrder(seat, order); }
        public bool ExitBattle() { return seat.room.Exit(seat); }
        public void ShowVote() { seat.room.ShowVote(seat); }
        public void PlayerChangeGameMode(int mode) { seat.room.Relay(seat, "PlayerChangeGameMode", seat.pos, seat.a.info.game_mode = mode); }
        public void RemovePlayer(int pos) { seat.room.Kick(seat, pos); }
        public void WolfTalk(int talkId, int pos, int plyId) { seat.room.WolfTalk(seat, talkId, pos, plyId); }
        public void PlayAudio() { seat.room.Relay(seat, "PlayAudio", seat.a.info.guid, TimeMgr.singleton.second + battles.values.OnePlayerSpeekTime); }
        public void StopAudio() { seat.room.Relay(seat, "StopAudio", seat.a.info.guid); }
        public void BattleReady(bool ready) { seat.room.Ready(seat, ready); }
        public void BattleStartMatch(bool start) { seat.room.StartMatch(seat, start); }
        public void CreateVideoRoomResult(string roomId) { seat.room.VideoRoom(roomId); }
        public void CreateVideoRoomResultError(string msg) { MyLog.LogWarning("video room of {0}: {1}", seat.a.info.name, msg); }
        public void JoinVideoSuccessResult(string sn) { seat.room.Relay(seat, "SetJoinVideoSn", seat.pos, seat.sn = sn); }
        #endregion
    }
}
