/*
 * Client connection to the battle server, kept as a static singleton set by the constructor. On
 * each connect it sends Verify with the scene ID, the local player's guid, check_flag,
 * isFirstLogin and, on a resume, the next message ID the player's queue expects; a false result
 * leaves the battle for the homeland scene. ReLogin chains the current player's message sink
 * behind this connection and resends its queued messages. Update watches the link and the player's
 * queue, showing a loading screen and, after a configured time, a prompt. isFirstLogin becomes
 * true after errors, ToLogin or a long outage, and false only after a successful Verify.
 */
using Game.Battles.Datas;
using Game.Battles.Objects;
using Game.Battles.Scenes;
using Game.Data;
using Game.NetObject;
using Game.UI;
using System;
using UnityEngine;
using Game.Messages;

namespace Game
{
    /// <summary>
    /// 客户端战斗场景和角色的网络信息
    /// </summary>
    public class ClientBattleNet : ClientNet, IClientBattlePlayerNet, ISingleton
    {
        public IMessageSender netSender;
        public int check_flag = 0;
        public Guid scene_id;
        private static ClientBattleNet s_singleton;       
        private PlayerObj player;
        private bool isFirstLogin = true;
        /// <summary>
        /// Cap on how many VideoLogAndSend messages are also posted to the server.
        /// </summary>
        private const int VIDEOLOGSENDCOUNT = 20;
        private int logSendCOunt = 0;
        LoadHandel loadHand;
        IMessageReciver sceneReciver;
        MessgeBoxRequest msgBox;
        /// <summary>
        /// mStartConnectTime drives the prompt timeout and also restarts when the prompt is
        /// accepted; mStartConnectTimeTotol drives the relogin timeout and restarts only on a
        /// healthy tick or a new connection.
        /// </summary>
        private int mStartConnectTime;
        private int mStartConnectTimeTotol;

        public ClientBattleNet() :
            base(MainLogic.singleton.pool_2K, GameRemotingTypeMgr.singleton, "ClientBattle")
        {
            if (s_singleton != null)
            {
                // A second instance only logs an error and then replaces the first as the
                // singleton.
                MyLog.LogError("{0} repeat s_singleton error!", typeof(ClientBattleNet));
            }
            s_singleton = this;
            AddReciver(typeof(IClientBattlePlayerNet), this);
            netSender = AddSender(typeof(IServerBattlePlayerNet));
            logSendCOunt = 0;
            mStartConnectTime = TimeMgr.singleton.second;
            this.onConnected += OnConnectedVerify;

            SetReConnectInterval(1);
            SerConnectTimeout(Singleton<TableBaseMgr>.singleton.values.battle_client_connect_time_out);
            SetReciveActiveTimeOut(Singleton<TableBaseMgr>.singleton.values.battle_client_alive_timeout);
            SetActiveCycleTime(Singleton<TableBaseMgr>.singleton.values.battle_client_alive_cycle_time);
        }

        public static ClientBattleNet singleton
        {
            get
            {
                return s_singleton;
            }
        }

        public virtual void ClearSingleton()
        {
            // Disposes the connection, closes any loading screen and clears the singleton, which
            // makes Update return early after its base work.
            Dispose();
            if (loadHand != null)
            {
                loadHand.Close();
                loadHand = null;
            }
            s_singleton = null;
        }

        protected override void OnError(string _name, Exception e)
        {
            base.OnError(_name, e);
            // After any error the next Verify is a full first login rather than a resume.
            isFirstLogin = true;
        }

        public override void OnMessageError(bool isRecive, IMessage msg, Exception e)
        {
            base.OnMessageError(isRecive, msg, e);
            isFirstLogin = true;
        }

        public void EnterSceneStart(SceneAsyncData sceneData)
        {
            BattleScene scene = SceneMgr.singleton.CreateStage(sceneData);
            // EnterSceneEnd comes on this connection: the player's queue, which also receives the
            // scene's calls, is made only by the PlayerObj that EnterSceneEnd creates.
            if (sceneReciver != null)
                RemoveReciver(sceneReciver);
            // sceneReciver keeps this registration so the next EnterSceneStart can remove it; only
            // the latest scene gets scene calls from this connection.
            sceneReciver = AddReciver(typeof(IClientBattleScene), scene);
        }

        public void ReLogin(uint serialNumber)
        {
            SceneBase curScene = Singleton<Game.Battles.Scenes.SceneMgr>.singleton.curScene;
            player = (curScene).player;
            if (player != null)
            {
                // Incoming messages continue into the player's queue. If ReSendAll from
                // serialNumber fails, the session cannot resume, so the connection closes and the
                // next connect verifies as a first login.
                Next = player.messageSink;
                player.net = this;
                if (!player.msgQueue.ReSendAll(serialNumber))
                {
                    ToLogin();
                }
            }
        }

        public void ToLogin()
        {
            MyLog.Log("ClientBattleNet ToLogin");
            isFirstLogin = true;
            Close();
        }

        protected override void OnClose()
        {
            base.OnClose();
            // The implicit bool skips a destroyed player when notifying the scene, but net is
            // cleared on any non-null player.
            if (player)
            {
                SceneBase scene = player.scene;
                if (scene != null)
                {
                    scene.OnBattlePlayerNetClose();
                }
            }
            if (player != null)
            {
                player.net = null;
            }
            Next = null;
        }

        public void Send(string funName, params object[] args)
        {
            // Messages posted while the channel is closed are dropped, not queued.
            if (mChannel.IsClosed)
                return;
            netSender.PostSend(funName, args);
        }
        public void VideoLogAndSend(string msg)
        {

            // The counter is only reset in the constructor, so the 21st and later calls only log
            // locally.
            logSendCOunt++;
            if (logSendCOunt <= VIDEOLOGSENDCOUNT)
            {
                string _msg;
                if (player != null)
                {
                    _msg = string.Format("{0}:scene:{1},player {2}.msg:{3}",
                          DateTime.Now , scene_id, player.data.info.guid , msg);
                }
                else
                {

                    _msg = string.Format("{0}:scene:{1}.msg:{2}",
                        DateTime.Now, scene_id , msg);
                }
                netSender.PostSend("VideoLog", _msg);
            }
            MyLog.Log(msg);
        }

        public IAsyncCall SendR(string funName, params object[] args)
        {
            return netSender.Send(funName, args);
        }

        public override void Update(TimeInfo t)
        {
            base.Update(t);
            if (ClientBattleNet.singleton == null)
            {
                return;
            }
            bool hasmsg = false;
            if (player != null)
            {
                hasmsg = player.msgQueue.hasMessage;
            }

            // hasmsg keeps this branch running while the player's queue still has messages, even
            // on a live connection.
            if (!IsConnected || hasmsg )
            {
                // With a start time of 100 and a timeout of 10, the prompt opens at 110; choosing
                // OK clears msgBox and restarts the wait, so it can appear again after another
                // full timeout.
                if (t.second >= mStartConnectTime + Singleton<TableBaseMgr>.singleton.values.client_max_connec_timeout
                 && msgBox == null)
                {
                    //连接太久，提示用户要不要继续
                    msgBox = new MessgeBoxRequest(1);
                    msgBox.MessageBoxEvent += (MessgeBoxRequest.eEvent _event) =>
                    {
                        if (_event == MessgeBoxRequest.eEvent.eEventOK)
                        {
                            msgBox = null;
                            mStartConnectTime = TimeMgr.singleton.second;
                        }
                    };
                    Singleton<MessageBoxMgr>.singleton.Open(msgBox);
                }
                    
                // An outage longer than the relogin time forces the next Verify to be a first
                // login.
                if (t.second >= mStartConnectTimeTotol + Singleton<TableBaseMgr>.singleton.values.client_battle_relogin_time)
                {
                    isFirstLogin = true;
                }

                // The loading screen is not opened while the prompt is showing.
                if (msgBox == null && loadHand == null)
                    loadHand = Singleton<LoadingUIMgr>.singleton.Open();
            }
            else
            {
                // A healthy tick resets both timers and closes any prompt and loading screen.
                mStartConnectTime = t.second;
                mStartConnectTimeTotol = t.second;
                if (msgBox != null)
                {
                    msgBox.Close();
                    msgBox = null;
                }
                if (loadHand != null)
                {
                    loadHand.Close();
                    loadHand = null;
                }
            }

        }


        public void PlayerPoliceGiveUp(int pos)
        {
                Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
                if (wind != null)
                {
                    BattleMainUI view = wind.view as BattleMainUI;
                    if (view != null)
                    {
                        view.PlayerPoliceGiveUp(pos);
                    }
                }                      
        }

        public void BattleOver(int win_group, BattleRecords record)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    view.BattleOver(win_group, record);
                }
            }           
        }

        void OnConnectedVerify(ClientNet net)
        {
            uint msgID = 0;
            if (!isFirstLogin)
            {
                if (SceneMgr.singleton.curScene is BattleScene
                    && SceneMgr.singleton.curScene.player != null)
                {
                    // Resumes from the message ID the player's queue expects next; on a first
                    // login, or outside a battle scene with a player, 0 is sent.
                    msgID = SceneMgr.singleton.curScene.player.msgQueue.nextReciveID;
                }
            }
            IAsyncCall resultFun = netSender.Send("Verify", this.scene_id, Player.Me.guid, check_flag,isFirstLogin ,msgID);
            resultFun.OnResult += OnVerifyResult;
            mStartConnectTime = TimeMgr.singleton.second;
            mStartConnectTimeTotol = TimeMgr.singleton.second;
        }

        void OnPlayerMessageError(Exception e)
        {
            OnError("player message error", e);
        }

        void OnVerifyResult(object obj)
        {
            // The result must be a bool; the cast throws otherwise.
            bool res = (bool)obj;
            if (!res)
            {
                Singleton<UIMgr>.singleton.BoradCast("ReJoinBattle");
                MyLog.LogError("enter battle scene failse will exit");
                ClearSingleton();
                if (!(SceneMgr.singleton.curScene is Homeland))
                {
                    SceneMgr.singleton.CreateHomland(false);
                }
                return;
            }
            isFirstLogin = false;
        }
    }
}
