/*
 * The client's connection to the game server. Once connected it asks for the player service and
 * verifies with the account and check the login service gave. The server answers on
 * IClientPlayerNet: a failed verify, a request to create the player, the create result, each
 * broadcast to the screens; or the player's data, which creates Player.Me, chains its message
 * queue behind this connection and, on the first login, opens the lobby. A lost connection is made
 * again at the reconnect interval, and the verify runs again; a check refused then (the servers
 * restarted) goes back through log-in for a new one.
 */
using System;
using System.Collections.Generic;
using Game.Battles.Scenes;
using Game.Data;
using Game.NetInterface;
using Game.NetObject;
using Game.Messages;
using Game.Platform;
using Game.UI;

namespace Game
{
    public class ClientNetMgr : ClientNet, ISingleton, IClientPlayerNet
    {
        public const string PlayerServiceType = "Player";

        static ClientNetMgr s_singleton;
        IMessageSender mServiceSender;
        IMessageSender mSender;

        public ClientNetMgr()
            : base(MainLogic.singleton.pool_2K, GameRemotingTypeMgr.singleton, "ClientNet")
        {
            s_singleton = this;
            AddReciver(typeof(IClientPlayerNet), this);
            mServiceSender = AddSender(typeof(IServerService));
            mSender = AddSender(typeof(IServerPlayerNet));
            onConnected += OnConnectedVerify;
        }

        public static ClientNetMgr singleton { get { return s_singleton; } }

        public void ClearSingleton()
        {
            Dispose();
            s_singleton = null;
        }

        // The account the login service registered this client under.
        public static string GetRegAccount()
        {
            if (GameMain.singleton == null || GameMain.singleton.loginData == null)
                return string.Empty;
            return GameMain.singleton.loginData.account;
        }

        void OnConnectedVerify(ClientNet net)
        {
            SetReConnectInterval(TableBaseMgr.singleton.values.server_client_net_reconnect_cycle_time);
            LoginData_V1 login = GameMain.singleton.loginData;
            mServiceSender.PostSend("UseService", PlayerServiceType, new Guid(GameMain.singleton.GetEquipmentId()), new Dictionary<string, string>());
            mSender.PostSend("Verify", login.account, login.check, PlatformMgr.singleton.curSDK.platform.id, GameMain.singleton.GetDevice());
        }

        public void Send(string funName, params object[] args)
        {
            mSender.PostSend(funName, args);
        }

        // A player message is on its way: it shows the server this client is alive, so the next
        // heartbeat can wait.
        public void UpdateSendMessage()
        {
            lastSendActiveTime = TimeMgr.singleton.second;
        }

        public bool SendClientLog(LogLevel level, string log)
        {
            if (!IsConnected)
                return false;
            mSender.PostSend("ClientLog", level, log);
            return true;
        }

        public void VerifyCallBack(VerifyError error)
        {
            if (error == VerifyError.CheckFail && Player.Me != null)
                GameMain.singleton.ReLogin();
            else
                UIMgr.singleton.BoradCast("VerifyCallBackUI", error);
        }

        public void RequestCreatePlayer()
        {
            UIMgr.singleton.BoradCast("RequestCreatePlayer");
        }

        public void CreatePlayerResult(eCreatePlayerResult result)
        {
            UIMgr.singleton.BoradCast("CreatePlayerResult", result);
        }

        public void EnterGame(PlayerAsyncData data)
        {
            bool firstLogin = Player.Me == null;
            Player.ClearMe();
            Player.Create(data);
            Next = Player.Me.messageSink;
            if (firstLogin)
                SceneMgr.singleton.CreateHomland(true);
        }
    }
}
