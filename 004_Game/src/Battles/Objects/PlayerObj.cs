/*
 * Represents the local main player in a battle and receives incoming player and scene calls.
 * Create runs the base chain and then InitNet, which builds a message queue with senders for the
 * server player and scene interfaces and registers this object and its scene as receivers.
 * ClientBattleNet.ReLogin then points the connection's Next at messageSink and sets net. Most
 * incoming calls are forwarded to the view of the BattleMainUI window and do nothing when that
 * window or view is absent.
 */
using Game.Battles.Datas;
using Game.Battles.Scenes;
using Game.Data;
using Game.Messages;
using Game.NetObject;
using Game.UI;
using System.Collections.Generic;

namespace Game.Battles.Objects
{
    public class PlayerObj : BasePlayer, IClientBattlePlayer
    {
        public ClientBattleNet net;
        private NetQueueBaseObject mNetQueueObject;
        private IMessageSender sender;
        private IMessageSender scnenSender;

        public PlayerObj()
        {
        }

        public MessageQueue msgQueue
        {
            get
            {
                // Throws if InitNet has not run, since mNetQueueObject is only created there.
                return mNetQueueObject.messageQueue;
            }
        }

        public IMessageSink messageSink { get { return mNetQueueObject; } }

        public void InitNet()
        {
            mNetQueueObject = new NetQueueBaseObject(MainLogic.singleton.pool_2K, GameRemotingTypeMgr.singleton, eNetQueueType.ClientAndServer, 0, 0);
            sender = mNetQueueObject.AddSender(typeof(IServerBattlePlayer));
            scnenSender = mNetQueueObject.AddSender(typeof(IServerBattleScene));
            mNetQueueObject.AddReciver(typeof(IClientBattlePlayer), this);
            // The scene is read at this point, so NotifyScene must have run before Create; the
            // queue then delivers scene calls to that scene object.
            mNetQueueObject.AddReciver(typeof(IClientBattleScene), scene);
        }

        public IAsyncCall SendR(string funName, params object[] args)
        {
            // With no connection attached, which is the case after ClientBattleNet closes, nothing
            // is sent and a fresh MessageCall is returned instead.
            if (net == null)
                return new MessageCall();
            return sender.Send(funName, args);
        }

        public void StartSkill(int skill_id, int dead_pos)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    // skill_id and dead_pos are passed through unchanged; the role handlers below
                    // call this same view method with fixed IDs.
                    view.StartSkill(skill_id, dead_pos);
                }
            }                      
        }

        public void PlayerGroup(int pos, int group)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    view.PlayerGroup(pos, group);
                }
            }
        }

        public void CreateVideoRoom()
        {
            BattleMainUI ui = Singleton<UIMgr>.singleton.FindView<BattleMainUI>();
            if (ui != null)
            {
                // Uses the generic FindView lookup and the view's own scene, unlike JoinVideoRoom,
                // which uses this object's scene.
                ui.scene.CreateVideoRoom();
            }
        }

        public void JoinVideoRoom(string roomID)
        {
            // Logs the room ID, then hands it to this object's scene to start joining.
            MyLog.Log("recive JoinVideoRoom:{0}",roomID);
            this.scene.StartJoinVideoRoom(roomID);
        }

        public void StartWolfKill()
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    // Fixed skill IDs used by these handlers: 1 for StartWolfKill, 2 StartSeer, 3
                    // StartWitchSave, 4 StartWitchDrug, 5 StartHunter, 6 StartGuard and 8
                    // PoliceChange. They pass -1 where no position applies.
                    view.StartSkill(1, -1);
                }
            }
        }

        public void KillPlayer(int ply_pos, int kill_pos)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    // Both positions go to the view unchanged; unlike the role handlers this uses
                    // its own view method, not StartSkill.
                    view.KillPlayer(ply_pos, kill_pos);
                }
            }                        
        }

        public void StartWitchSave(int kill_pos)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    // kill_pos fills the position slot, so the view receives the killed player's
                    // position together with skill 3.
                    view.StartSkill(3, kill_pos);
                }
            }            
        }

        public void StartWitchDrug()
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    view.StartSkill(4, -1);
                }
            }
        }

        public void StartSeer()
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    view.StartSkill(2, -1);
                }
            }
        }

        public void StartHunter()
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    view.StartSkill(5, -1);
                }
            }
        }

        public void StartGuard(int guard_pos)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    // guard_pos fills the position slot that most of the other fixed-ID handlers
                    // leave at -1.
                    view.StartSkill(6, guard_pos);
                }
            }
        }

        public void SkillOptEnd()
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    view.SkillOptEnd();
                }
            }
        }

        public void PoliceChange()
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    view.StartSkill(8, -1);
                }
            }
        }



        public void PlayerVote(int type, List<int> target_list)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    // The vote type and target list are passed to the view as received.
                    view.PlayerVote(type, target_list);
                }
            }
        }

        public void WolfTalk(int ply_pos, int talk_id, int target_id, int role_id)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("WolfTalkUI");
            if (wind != null)
            {
                WolfTalkUI view = wind.view as WolfTalkUI;
                if (view != null)
                {
                    // Wolf chat goes to the WolfTalkUI window, not BattleMainUI, so it is dropped
                    // when that window is not open.
                    view.AddWolfTalk(ply_pos, talk_id, target_id, role_id);
                }
            }
        }

        public void UpdatePlayerState(List<PlayerBattleState> state_list)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null)
                {
                    view.UpdatePlayerState(state_list);
                }
            }
        }

        public void ShowVoteResult(Dictionary<int, List<int>> vote_dic, List<int> rst_list, bool is_police)
        {
            Window wind = Singleton<UIMgr>.singleton.Find("BattleMainUI");
            if (wind != null)
            {
                BattleMainUI view = wind.view as BattleMainUI;
                if (view != null  )
                {
                    // The vote map, result list and police flag are handed to the view as
                    // received.
                    view.VoteResult(vote_dic,rst_list,is_police);
                }
            }
        }

        public override bool isMainPlayer
        {
            get
            {
                // Always true; SimplePlayer returns false.
                return true;
            }
        }

        public override bool Create(ObjectBattleAsyncData param)
        {
            Datas.PlayerBattleAsyncData playerdata = param as Datas.PlayerBattleAsyncData;
            if (!base.Create(param))
                return false;
            // InitNet runs only after base creation succeeds, so when Create fails msgQueue and
            // SendR have no queue to use.
            InitNet();

            return true;
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override void Update(FrameTimer ft)
        {
            base.Update(ft);
        }
    }
}
