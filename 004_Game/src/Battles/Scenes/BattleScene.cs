/*
 * Drives the battle scene. It loads through an intermediate switch scene behind a Loading view,
 * and tells the battle server when loading ends. It also runs the player video room on the
 * platform video interface. Video events feed back into the server through SendR and into the
 * battle UI. Pulling other players' audio streams is queued as StartAudio commands, with at most
 * one tracked per player guid, so a restart replaces or stops the earlier pull. Talk state from
 * the server (PlayAudio, StopAudio, JoinAudio) updates the talk icons and mutes or unmutes the
 * local microphone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game.Battles.Datas;
using Game.Battles.Objects;
using Game.Commands;
using Game.Platform;
using Game.Platform.Video;
using Game.Tables;
using Game.UI;
using static Game.MyLog;

namespace Game.Battles.Scenes
{
    public class BattleScene : SceneBase
    {
        private Game.UI.BattleMainUI mBattleMainUI;
        public Game.UI.BattleMainUI battleMainUI
        {
            get
            {
                return mBattleMainUI;
            }
        }
        /// <summary>
        /// Records that audio was requested. If the video room is joined later, onJoinSuccess sees
        /// this flag and starts pulling audio then.
        /// </summary>
        public bool startAudio = false;

        public static string PathBattleScene = "Scenes/BattleScene";
        private UI.View loading;

        private AsyncLoadScene loader;
        public IVideo video;
        /// <summary>
        /// Set while a join is in progress. StartJoinVideoRoom refuses to start another while it is
        /// non-null, and Update clears it once the command has ended.
        /// </summary>
        public JoinVideoRoomCmd joinVideoRoomCmd;
        public ShowLocalVideoCmd showLocalPreviewVideoCmd;
        public BaseCommand showVideoCmd;
        public int MeRefCount;

        public void UpdateAudioCommands(FrameTimer ft)
        {
        }
        /// <summary>
        /// Pending or running audio-start commands, keyed by player guid. At most one is tracked
        /// per player.
        /// </summary>
        Dictionary<Guid, StartAudio> audioStartCommands = new Dictionary<Guid, StartAudio>();
        /// <summary>
        /// When a start command already exists for this player, a finished one means a stream is
        /// being pulled under old_sn, so that stream is stopped. An unfinished one is cancelled
        /// instead. Either way a new StartAudio command replaces the entry.
        /// </summary>
        public void StartPullPlayerSound(PlayerBattleAsyncData ply,string old_sn)
        {
            StartAudio cmd = null;    
            if(audioStartCommands.TryGetValue(ply.info.guid,out cmd))
            {
                //之前已经加入启动音乐命令
                //判断一下是不是没有启动，此时暂停pull操作
                if (cmd.hasFinished)
                {
                    //已经在启动了，停止之前的pull操作
                    video.StopPullAudioStream(ply.video_uid,old_sn);
                    Log.Invoke("stop ply guid:{0} old sn:{1},new_sn:{2}", ply.info.guid, old_sn, ply.video_sn);
                }
                else {
                    cmd.ToCancel();
                }
            }

            audioStartCommands[ply.info.guid] = commandSet.AddCommand(new StartAudio() {plyData = ply, scene = this });
        }
        /// <summary>
        /// Cancels every command that has not yet ended, then forgets all of them, so the next
        /// StartPullPlayerSound for any player starts fresh.
        /// </summary>
        public void CancleStartAudioCommands()
        {
            foreach (var item in audioStartCommands.Values)
            {
                if (!item.isEnd)
                    item.ToCancel();
            }
            audioStartCommands.Clear();
        }

        /// <summary>
        /// Returns -1 until the battle main UI has been opened in EnterSceneEnd. It is used only in
        /// log messages.
        /// </summary>
        private int player_pos
        {
            get
            {
                if (battleMainUI != null)
                {
                    return battleMainUI.mMyInfo.pos;
                }
                return -1;
            }
        }

        public override void CollectResource()
        {
            base.CollectResource();

        }

        /// <summary>
        /// Loading first goes to the "Switch" scene and then to the battle scene. The Loading view
        /// stays open until EnterSceneEnd, BattleStart or Destroy closes it, whichever happens
        /// first. The null checks in those places stop it from being closed twice.
        /// </summary>
        public override void Create(Battles.Datas.SceneAsyncData sceneData)
        {
            BackgroundAudioManager.singleton.StopSound();
            base.Create(sceneData);
            loader = new AsyncLoadScene(this);
            loader.load("Switch", PathBattleScene);
            loading = UIMgr.singleton.Open("Loading");
        }

        /// <summary>
        /// Stops the load coroutine if the scene is torn down before loading has finished.
        /// </summary>
        public override void DestroyImp()
        {
            base.DestroyImp();

            if (loader != null)
            {
                loader.Cancle();
                loader = null;
            }
        }

        public override void LoadSceneEndImp()
        {
            base.LoadSceneEndImp();
            // The coroutine has finished by now, so there is nothing left to cancel.
            loader = null;

            //进入战场完了，发协议给服务器
            if (ClientBattleNet.singleton != null)
            {
                ClientBattleNet.singleton.Send("EnterSceneSuccess");
            }
        }
        public override void EnterSceneEnd(Battles.Datas.ScenePlayersData players)
        {
            base.EnterSceneEnd(players);
            CreateVideo();
            mBattleMainUI = UIMgr.singleton.Open("BattleMainUI", this) as BattleMainUI;
            // The Loading view is closed only if the main UI actually opened. Otherwise it stays
            // up until BattleStart or Destroy.
            if (mBattleMainUI && loading != null)
            {
                loading.Close();
                loading = null;
            }
        }

        public override void BattleStart()
        {
            base.BattleStart();

            if (loading != null)
            {
                loading.Close();
                loading = null;
            }
        }

        public override void Update(FrameTimer ft)
        {
            base.Update(ft);
            // Ended commands are dropped here so the same kind of command can be added again
            // later. For example, a new join is allowed only after joinVideoRoomCmd has been
            // cleared.
            if (joinVideoRoomCmd != null)
            {
                if (joinVideoRoomCmd.isEnd)
                    joinVideoRoomCmd = null;
            }

            if (showLocalPreviewVideoCmd != null)
            {
                if (showLocalPreviewVideoCmd.isEnd)
                    showLocalPreviewVideoCmd = null;
            }
            if (showVideoCmd != null)
            {
                if (showVideoCmd.isEnd)
                    showVideoCmd = null;
            }
        }


        public override void Destroy()
        {
            //离开视频房间
            LeavVideoRoom();

            base.Destroy();

            if (loading != null)
            {
                loading.Close();
                loading = null;
            }
        }

        /// <summary>
        /// After the base teardown, the battle network singleton is cleared and SceneMgr is asked
        /// to create the homeland scene with false.
        /// </summary>
        public override void DestroyScene(Guid guid)
        {
            base.DestroyScene(guid);

            if (ClientBattleNet.singleton != null)
            {
                ClientBattleNet.singleton.ClearSingleton();
            }
            SceneMgr.singleton.CreateHomland(false);
        }

        public override void OnBattlePlayerNetClose()
        {
            base.OnBattlePlayerNetClose();
        }
        #region Video
        /// <summary>
        /// An empty string means no room is known. The value is set by onCreateSuccess or by
        /// StartJoinVideoRoom.
        /// </summary>
        string _videoRoomID = string.Empty;
        public string curVideoRoomID
        {
            get
            {
                return _videoRoomID;
            }
        }
        public bool hasVideoRoom
        {
            get
            {
                return !string.IsNullOrEmpty(_videoRoomID);
            }
        }
        //是否在房间里
        public bool inVideoRoom
        {
            get
            {
                if (!hasVideoRoom)
                    return false;

                return !string.IsNullOrEmpty(player.data.video_sn);
            }
        }
        /// <summary>
        /// One entry per player who is currently talking. PlayAudio adds it or refreshes its
        /// end_time, and StopAudio removes it.
        /// </summary>
        private class PlayAudeoInfo
        {
            public BasePlayer ply;
            public int end_time;
        }
        List<PlayAudeoInfo> playAudeos = new List<PlayAudeoInfo>();
        public void CreateVideo()
        {
            // The platform may return null. In that case no handlers are attached, and later code
            // checks video before using it.
            video = PlatformMgr.singleton.CreateVideo();
            if (video != null)
            {
                video.onCreateSuccess += delegate(string roomID)
                {
                    //创建房间成功，保存房间信息
                    _videoRoomID = roomID;

                    player.SendR("CreateVideoRoomResult",roomID);
                    Log.Invoke("create video room {0} success:", curVideoRoomID);
                };
                video.onCreateError += delegate(string msg)
                {
                    player.SendR("CreateVideoRoomResultError",msg);
                    Log.Invoke("create video room error,msg:{0}:pos:{1}", msg, player_pos);
                };

                video.onJoinSuccess += delegate(string sn) {

                    // The sn is written to the UI's own player data. If the UI is not open yet, it
                    // is only logged.
                    if (mBattleMainUI != null && mBattleMainUI.mMyInfo != null && mBattleMainUI.mMyInfo.data != null)
                    {
                        mBattleMainUI.mMyInfo.data.video_sn = sn;
                    }
                    else
                    {
                        Log.Invoke("JoinVideoSuccessResult mBattleMainUI == null,sn:{0},pos:{1}", sn, player_pos);
                    }

                    player.SendR("JoinVideoSuccessResult", sn);
                    Log.Invoke("join video room success,vsn:{0}:pos{1}", sn, player_pos);
                    // Completes the pending join command so that Update and StartJoinVideoRoom see
                    // no join in progress.
                    if (joinVideoRoomCmd != null && !joinVideoRoomCmd.isEnd)
                    {
                        joinVideoRoomCmd.ToFinish();
                        joinVideoRoomCmd = null;
                    }

                    if (mBattleMainUI != null)
                    {
                        mBattleMainUI.ShowCurPlayerVideo();
                    }

                    if (startAudio)
                    {
                        StartAudios();
                    }

                    video.OpenBeauty(true);
                };
                video.onConnectionLost += delegate(string info) {
                    // Clearing the sn makes inVideoRoom false until the room is joined again.
                    if (player != null && player.data != null)
                    {
                        player.data.video_sn = string.Empty;
                    }
                    // The rejoin is deferred through the GameMain invoker. It creates a new join
                    // command if none exists, or asks the current one to try again.
                    GameMain.singleton.invoker.Invoke(1, delegate()
                    {
                        ClientBattleNet.singleton.VideoLogAndSend(string.Format("video room lost video connect:{0}", info));
                        if (joinVideoRoomCmd == null)
                        {
                            if (commandSet != null)
                                joinVideoRoomCmd = commandSet.AddCommand(new JoinVideoRoomCmd() { scene = this });
                        }
                        else
                        {
                            joinVideoRoomCmd.TryJoin();
                        }
                    });
                };
                video.onJoinError += delegate(string error) {
                    Log.Invoke("join video room error:{0},pos:{1}", error, player_pos);
                    // Retries only while the join command is still active. After it has ended or
                    // been cleared, a join error is just logged.
                    GameMain.singleton.invoker.Invoke(1, delegate() {
                        if (joinVideoRoomCmd != null && !joinVideoRoomCmd.isEnd)
                        {
                            joinVideoRoomCmd.TryJoin();
                        }
                    });
                };

                video.onErrorInfo += delegate(string msg) {

                    ClientBattleNet.singleton.VideoLogAndSend(string.Format("video room error msg:{0}", msg));
                };

                video.onAudioUserOffline += delegate(bool bPassive, string uid) 
                {
                    // Only when audio has been started is the player who owns the offline uid
                    // looked up. Pulling is then restarted with that player's current sn, and
                    // StartPullPlayerSound stops or cancels any earlier pull.
                    GameMain.singleton.invoker.Invoke(1, delegate() {
                        //查找是谁的uid离开，重新拉流
                        if (startAudio)
                        {
                            PlayerBattleAsyncData findPlayer = null;
                            foreach (var item in players)
                            {
                                if (item != null && item.data != null && item.data.video_uid == uid)
                                {
                                    findPlayer = item.data;
                                    break;
                                }
                            }

                            if (findPlayer != null && findPlayer.info != null)
                            {
                                ClientBattleNet.singleton.VideoLogAndSend(string.Format("onAudioUserOffline findPlayer:{0},bPassive:{1},uid:{2}", findPlayer.info.guid, bPassive, uid));
                                StartPullPlayerSound(findPlayer, findPlayer.video_sn);
                            }
                            else {
                                ClientBattleNet.singleton.VideoLogAndSend(string.Format("onAudioUserOffline not find player bPassive:{0},uid:{1}", bPassive, uid));
                            }
                        }
                    });
                };

                // FaceU runs only when the user being switched to is the local player. Any other
                // uid turns it off.
                video.onConvertUser += delegate(string uid, string sn, bool showVideo) {
                    //如果转到主动说话的人，激活faceu
                    if (player != null && player.data != null && player.data.video_uid == uid)
                    {
                        //打开faceu
                        FaceUCore.videoState = true;

                        FaceUCore.FaceUPlay(FaceUCore.curChoiceFaceU);
                    }
                    else {
                        FaceUCore.videoState = false;
                        FaceUCore.FaceUStop();
                    }
                };


            }
        }

        /// <summary>
        /// Removes the hyphens from the guid's default string form, so a 36-character guid string
        /// becomes 32 hex characters.
        /// </summary>
        public static string make_uid(Guid guid)
        {
            return guid.ToString().Replace("-", string.Empty);
        }

        /// <summary>
        /// True when the platform call returns 0. The room id itself arrives later through
        /// onCreateSuccess.
        /// </summary>
        public bool CreateVideoRoom()
        {
            int ret = video.CreateRoom(player.data.video_uid, player.data.video_usign);
            Log.Invoke("CreateRoom player:{0},ret:{1}",player.guid,ret);
            return ret == 0;
        }

        /// <summary>
        /// Ends both video-showing commands and turns off FaceU and the microphone when a room
        /// exists. It then hides the talk state and the three video views before unloading unused
        /// assets.
        /// </summary>
        public void TurnStopVideo()
        {
            if (showLocalPreviewVideoCmd != null)
            {
                showLocalPreviewVideoCmd.ToEnd();
                showLocalPreviewVideoCmd = null;
            }

            if (showVideoCmd != null)
            {
                showVideoCmd.ToEnd();
                showVideoCmd = null;
            }

            if (hasVideoRoom && video != null)
            {
                //关闭faceu
                FaceUCore.videoState = false;
                video.StopFaceu();
                video.CloseMic();
            }


            if (battleMainUI)
            {
                battleMainUI.mBattleIcons.PlayerTalkEnd();
                if (battleMainUI.video_big_ui)
                    battleMainUI.video_big_ui.gameObject.SetActive(false);

                if (battleMainUI.my_video_big_ui)
                    battleMainUI.my_video_big_ui.gameObject.SetActive(false);

                if (battleMainUI.my_video_small_ui)
                    battleMainUI.my_video_small_ui.gameObject.SetActive(false);
            }
            UnityEngine.Resources.UnloadUnusedAssets();
        }
        //player 加入视频房间的命令
        public override void StartJoinVideoRoom(string _roomid)
        {
            Log.Invoke("set JoinVideoRoom 1:{0}", _roomid);
            base.StartJoinVideoRoom(_roomid);
            if (joinVideoRoomCmd != null)
                return;

            _videoRoomID = _roomid;
            Log.Invoke("set JoinVideoRoom 2:{0}", _roomid);

            joinVideoRoomCmd = commandSet.AddCommand(new JoinVideoRoomCmd() { scene = this });
        }

        /// <summary>
        /// The flag is set even when video is null, so a later successful join still starts audio.
        /// The local player is skipped because only other players' streams are pulled.
        /// </summary>
        public void StartAudios()
        {
            startAudio = true;
            if (video != null)
            {
                Log.Invoke("StartAudio");

                foreach (var item in players)
                {
                    if (item.guid == player.guid)
                        continue;

                    StartPullPlayerSound(item.data, item.data.video_sn);
                }
            }
        }
        /// <summary>
        /// Does nothing unless audio was started. Pending start commands are cancelled first, then
        /// any stream already pulled is stopped, which is known from a non-empty video sn.
        /// </summary>
        public void StopAudios()
        {
            Log.Invoke("StopAudios  {0} player count {1}", startAudio, mPlayers.Count);
            if (startAudio)
            {
                CancleStartAudioCommands();
                startAudio = false;
                foreach (var item in players)
                {
                    if (item.guid == player.guid)
                        continue;

                    if (!string.IsNullOrEmpty(item.data.video_sn))
                    {
                        Log.Invoke("StopAudios StopPullAudioStream({0},{1})", item.data.video_uid, item.data.video_sn);
                        video.StopPullAudioStream(item.data.video_uid, item.data.video_sn);
                    }
                }
            }
        }

        /// <summary>
        /// The pending start command is cancelled for any player, including the local one. A stream
        /// is stopped only for other players who have a video sn.
        /// </summary>
        public void StopPlayerAudio(BasePlayer ply)
        {
            if (ply != null)
            {
                StartAudio cmd = null;
                if (audioStartCommands.TryGetValue(ply.guid, out cmd)) 
                {
                    if (!cmd.isEnd)
                    {
                        cmd.ToCancel();
                    }
                }

                if (ply.guid == player.guid)
                    return;

                if (!string.IsNullOrEmpty(ply.data.video_sn))
                {
                    Log.Invoke("StopPlayerAudio StopPullAudioStream({0},{1})", ply.data.video_uid, ply.data.video_sn);
                    video.StopPullAudioStream(ply.data.video_uid, ply.data.video_sn);
                }
            }
        }

        /// <summary>
        /// Video is turned off only if a room exists, and audio is stopped before the room is left.
        /// Setting video to null afterwards makes later video-guarded code skip the platform.
        /// </summary>
        public void LeavVideoRoom()
        {
            if (video != null)
            {
                if (hasVideoRoom)
                    TurnStopVideo();
                StopAudios();
                Log.Invoke("LeaveRoom");
                video.LeaveRoom();
                video = null;
            }
        }

        public void OpenFaceuWithID(string faceId)
        {
            Log.Invoke("OpenFaceuWithID");
        }

        public void StopFaceu()
        {
            Log.Invoke("StopFaceu");
            video.StopFaceu();
        }
        #endregion

        /// <summary>
        /// The first call for a player records them, unmutes the local microphone if that player is
        /// us and we are in the room, and switches the icon from waiting to talking. A repeated
        /// call only refreshes end_time. The PlayerStartAudio broadcast is sent in every case.
        /// </summary>
        public override void PlayAudio(System.Guid plyGuid, int end_time)
        {
            base.PlayAudio(plyGuid, end_time);


            var audioinfo = playAudeos.Find((a)=> {return a.ply.guid == plyGuid;});
            if (audioinfo == null)
            {
                var ply = FindBasePlayer(plyGuid);
                if (ply != null)
                {
                    audioinfo = new PlayAudeoInfo() { ply = ply, end_time = end_time };
                    playAudeos.Add(audioinfo);

                    //如果是自己的说话命令,打开自己的麦克风
                    if (inVideoRoom && plyGuid == player.guid)
                    {
                        int ret = video.MuteLocalAudioStream(false);
                        if (ret != 0)
                        {
                            ClientBattleNet.singleton.VideoLogAndSend(string.Format("MuteLocalAudioStream false uid:{0},sn:{1},error code:{2}",audioinfo.ply.data.video_uid,audioinfo.ply.data.video_sn,ret));
                        }
                    }

                    mBattleMainUI.mBattleIcons.PlayerTalk(ply.data.pos,true);
                    mBattleMainUI.mBattleIcons.PlayerWaitTalk(ply.data.pos, false);


                    Log.Invoke("PlayAudio start pos:{0} end_time:{1},inVideoRoom:{2}", ply.data.pos, end_time,inVideoRoom);
                }
                else
                {
                    Log.Invoke("PlayAudio FindBasePlayer error!mPlayers.Count:{0}", mPlayers.Count);
                }
            }
            else {
                audioinfo.end_time = end_time;
                Log.Invoke("PlayAudio restart guid:{0},end_time:{1}", plyGuid, end_time);
            }
            UIMgr.singleton.BoradCast("PlayerStartAudio", plyGuid);
            Log.Invoke("Send PlayerStartAudio success");
        }
        /// <summary>
        /// The broadcast is sent before the player is looked up, so UI listeners hear about it even
        /// when the guid is unknown. A known player loses their talk record and both icons, and the
        /// local microphone is muted when that player is us.
        /// </summary>
        public override void StopAudio(System.Guid plyGuid)
        {
            base.StopAudio(plyGuid);
            UIMgr.singleton.BoradCast("PlayerStopAudio", plyGuid);

            //查找到对应的玩家
            BasePlayer ply = FindBasePlayer(plyGuid);
            if (ply != null)
            {
                var audioinfo = playAudeos.Find((a) => { return a.ply.guid == plyGuid; });
                if (audioinfo != null)
                {
                    playAudeos.Remove(audioinfo);
                }

                //如果是自己的说话命令,关闭自己的麦克风
                if (inVideoRoom && plyGuid == player.guid)
                {
                    int ret = video.MuteLocalAudioStream(true);
                    if (ret != 0)
                    {
                        ClientBattleNet.singleton.VideoLogAndSend(string.Format("MuteLocalAudioStream true uid:{0},sn:{1},error code:{2}", ply.data.video_uid, ply.data.video_sn, ret));
                    }
                }

                mBattleMainUI.mBattleIcons.PlayerTalk(ply.data.pos, false);
                mBattleMainUI.mBattleIcons.PlayerWaitTalk(ply.data.pos, false);

                Log.Invoke("PlayerStopAudio pos:{0}",ply.data.pos);
            }
            Log.Invoke("Send PlayerStopAudio success");
        }
        /// <summary>
        /// The wait-to-talk icon is set to is_join for a known player. Unknown guids are ignored.
        /// </summary>
        public override void JoinAudio(System.Guid plyGuid,bool is_join)
        {
            base.JoinAudio(plyGuid,is_join);

            var ply = FindBasePlayer(plyGuid);
            if (ply != null)
            {
                if (is_join)
                {
                    mBattleMainUI.mBattleIcons.PlayerWaitTalk(ply.data.pos, is_join);
                    Log.Invoke("PlayerWaitAudio Start pos:{0}", ply.data.pos);
                }else{
                     mBattleMainUI.mBattleIcons.PlayerWaitTalk(ply.data.pos, is_join);
                    Log.Invoke("PlayerWaitAudio Stop pos:{0}", ply.data.pos);
                }
            }
        }
    }
}
