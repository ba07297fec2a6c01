/*
 * Runs the main battle screen of a seat-based role game. CreateImp builds one icon per seat from
 * the room and scene data, then replays any saved stage and states so a player who rejoins sees
 * the current game. After that, the server-driven calls (stage changes, talks, votes, deaths,
 * skills, video stream ids) update a shared set of state: mPlayerDic keyed by 1-based seat, the
 * local mMyInfo, mCurStage, the current and next speaker, and one reusable choose dialog whose
 * button handlers are added each time it opens. Update ticks the countdowns and keeps the night
 * panel and the dialog apart. CreateImp must run first, because most methods read mMyInfo and
 * mBattleIcons without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Game.Battles.Datas;
using Game.Battles.Objects;
using Game.Battles.Scenes;
using Game.Platform;
using Game.Platform.Video;
using Game.Data;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    /// <summary>
    /// A View that receives the BattleScene through CreateImp. It also reacts to OnApplicationPause
    /// and, through base.OnEvent, to UI events.
    /// </summary>
    public class BattleMainUI : View
    {
        /// <summary>
        /// Two seat layouts. CreateImp turns on player_icon_12 for rooms with more than 9 players
        /// and player_icon_9 otherwise. The active layout's BattleIcons becomes mBattleIcons.
        /// </summary>
        public GameObject player_icon_12;
        public GameObject player_icon_9;
        /// <summary>
        /// Shows the skill countdown while mSkillTime is not negative, otherwise the stage
        /// countdown, as "Ns". It is blank when the shown value is zero or less.
        /// </summary>
        public Text time_txt;
        public Text day_txt;
        /// <summary>
        /// One dialog is reused for every prompt. OpenChooseUI, BattleStage and PlayerTalk add
        /// button handlers with += each time it opens. CreateImp hooks its OnClose to
        /// CloseChooseUI.
        /// </summary>
        public ChooseUI choose_ui;
        public VoteResultUI vote_rst_ui;
        public PlayerResultUI player_rst_ui;
        public PoliceResultUI police_rst_ui;
        public DayNightUI daynight_ui;

        public RawImage video_big_ui;
        public Image my_video_big_ui;
        public Image my_video_small_ui;
        public GameObject video_loading_ui;
        public GameObject choose_bg;
        public GameObject dead_text;
        public GameObject kill_self_btn;
        public Animator anim;
        public NightOptUI night_opt_ui;
        public RecordUI record_ui;
        public Button exit_btn;
        public Button shipiao_btn;
        public TalkUI talk_ui;
        public Animator down_anim;
        public GameObject safe_night;
        public GameObject mengyan_ui;
        public GameObject no_video_ui;
        public GameObject video_tips_ui;
        public GameObject no_video_small_ui;

        /// <summary>
        /// Keyed by seat position starting at 1, the same number the icon shows. Entries are added
        /// or overwritten by AddBattlePlayer and dropped by PlayerRemove and RemovePlayer. Each
        /// entry's icon is mBattleIcons.icon_list[pos - 1].
        /// </summary>
        public Dictionary<int, BattlePlayerInfo> mPlayerDic = new Dictionary<int, BattlePlayerInfo>();
        /// <summary>
        /// Opened on first use by StartVedioUI and kept for reuse after that.
        /// </summary>
        private StartVedioUI mStartVedioUI;

        [NonSerialized]
        public BattleIcons mBattleIcons;
        /// <summary>
        /// The local player's entry. AddBattlePlayer sets it when a player's guid equals
        /// Player.Me.guid. If it is still null after the initial players are added, CreateImp
        /// returns home, so later calls assume it is set.
        /// </summary>
        public BattlePlayerInfo mMyInfo;
        private ServerListSysData mRoomRes;
        /// <summary>
        /// Cast directly from the server's stage number in BattleStage. Update, DeadList,
        /// VoteResult, PlayerTalk and SetOwner branch on it.
        /// </summary>
        private LangRenSha_Stage mCurStage;
        /// <summary>
        /// Remaining whole seconds of the stage phase. Update lowers it once per second.
        /// </summary>
        private int mStageTime;
        /// <summary>
        /// Remaining whole seconds of the current skill choice. It takes display priority over
        /// mStageTime until it goes below zero.
        /// </summary>
        private int mSkillTime;
        /// <summary>
        /// Frame time gathered toward the next one-second tick. Each setter clears it so the first
        /// tick after a reset takes a full second.
        /// </summary>
        private float mTimePass;

        private int mDay;
        /// <summary>
        /// The latest secondary window opened through UIMgr. It is closed before another opens or
        /// when a stage changes.
        /// </summary>
        private View mCurUI;
        private int mTalkOrder = 1;
        /// <summary>
        /// Seat currently speaking, or -1 when nobody is. BattleStage and TurnStopVideo reset it.
        /// </summary>
        private int mTalkPos = -1;
        /// <summary>
        /// Seat that speaks next. StartVideo uses it to show the local preview when that seat is
        /// the local player.
        /// </summary>
        private int mNextPos = -1;
        /// <summary>
        /// Set when the local player applies for police and cleared on give-up. It decides which
        /// dialog PlayerTalk opens in the police speech stage.
        /// </summary>
        bool mIsApplyPolice;
        /// <summary>
        /// Seat holding police, -1 before any is set. SetPolice tells a first election (&lt; 0)
        /// from a transfer (&gt; 0) by this value.
        /// </summary>
        private int mPolicePos = -1;
        /// <summary>
        /// Room owner seat. It is stored at any stage, but only applied to icons and buttons during
        /// Stage_Begin_Ready.
        /// </summary>
        private int mOwnerPos = -1;

        /// <summary>
        /// Toggled by OnCloseRoleClick. It is passed to mBattleIcons.RoleIcon whenever the local
        /// player is not speaking.
        /// </summary>
        private bool mShowRole = true;
        /// <summary>
        /// Room number, password and creator flag are kept for talk_ui.SetRoomData when a new round
        /// is prepared.
        /// </summary>
        private int mRoomID = -1;
        private int mPassword = -1;
        /// <summary>
        /// Set by the three talk stages and consumed by the next PlayerTalk. The StartVedioUI
        /// animation plays once at the start of each talk stage.
        /// </summary>
        private bool mStartVedio;
        /// <summary>
        /// Remembers which animation ran last, so ToDayOrToNight only plays one when the period
        /// changes.
        /// </summary>
        private bool mIsNight;
        private bool mIsCreate;
        GameObject mLastGiftPop;
        /// <summary>
        /// Whether a world match is running. It picks between the start and cancel-start buttons
        /// for the owner who created the room.
        /// </summary>
        bool mWorldMatch = false;

        public Battles.Objects.PlayerObj curPlayer;
        public BattleScene scene;
        public UnityEngine.UI.Button faceU;

        public bool ShowRole { get { return mShowRole; } }
        public bool inVideoRoom { get { return scene.inVideoRoom; } }


        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Ticks both countdowns together once per accumulated second. For example, with mSkillTime
        /// 3 and mStageTime 30, one tick gives 2 and 29 and shows "2s". When the skill reaches 0
        /// the text clears. On the next tick the skill goes to -1 and the stage value (27) shows
        /// from then on, because the stage time kept counting underneath.
        /// </summary>
        void Update()
        {
            if (mSkillTime > 0 || mStageTime > 0)
            {
                mTimePass += Time.deltaTime;
                // Subtracting one instead of zeroing keeps the leftover fraction. A frame total of
                // 1.02 leaves 0.02, so ticks do not drift with the frame rate.
                if (mTimePass >= 1.0f)
                {
                    mTimePass -= 1.0f;
                    mSkillTime -= 1;
                    mStageTime -= 1;
                    // Zero still enters this branch so the text clears. Only a negative skill time
                    // hands the display to the stage timer.
                    if (mSkillTime >= 0)
                    {
                        if (mSkillTime <= 0)
                        {
                            time_txt.text = string.Empty;
                        }
                        else
                        {
                            time_txt.text = mSkillTime + "s";
                        }
                    }
                    else if (mStageTime >= 0)
                    {
                        if (mCurStage == LangRenSha_Stage.Stage_Player_Talk || mCurStage == LangRenSha_Stage.Stage_Dead_Talk)
                        {
                            // In the final 10 seconds of the local player's own speech, audio 82
                            // plays on every tick.
                            if (mTalkPos == mMyInfo.pos && mStageTime < 10)
                                Singleton<AudioManager>.singleton.PlayAudio(82);
                        }

                        if (mStageTime <= 0)
                        {
                            time_txt.text = string.Empty;
                        }
                        else
                        {
                            time_txt.text = mStageTime + "s";
                        }
                    }
                }
            }
            // During both night stages, the night action panel and the choose dialog are never
            // shown together. The panel comes back only when the dialog is closed and no secondary
            // window is open.
            if (mCurStage == LangRenSha_Stage.Stage_Night_Before || mCurStage == LangRenSha_Stage.Stage_Night_After)
            {
                if (choose_ui.gameObject.activeSelf && night_opt_ui.gameObject.activeSelf)
                {
                    night_opt_ui.gameObject.SetActive(false);
                }
                else if (!choose_ui.gameObject.activeSelf && !night_opt_ui.gameObject.activeSelf && mCurUI == null)
                {
                    night_opt_ui.gameObject.SetActive(true);
                }
            }

            // If it is the local player's turn to speak and the dialog has been closed, dialog 21
            // reopens each frame it is found inactive, so the player can always end their turn.
            if (mMyInfo != null && mTalkPos == mMyInfo.pos && !choose_ui.gameObject.activeSelf)
            {
                OpenChooseUI(21);
                // The middle button stops the video, clears the speaker state and tells the server
                // the speech is over.
                choose_ui.OnMiddleBtnClick += () =>
                {
                    TurnStopVideo();
                    if (Singleton<SceneMgr>.singleton.curScene != null)
                    {
                        Singleton<SceneMgr>.singleton.curScene.player.SendR("TalkEnd");
                    }
                };
            }
        }

        /// <summary>
        /// Builds the whole screen from the BattleScene passed in. Each early return leaves the
        /// screen partly built, and the missing-self case leaves the battle entirely.
        /// </summary>
        protected override void CreateImp(object val)
        {
            scene = val as BattleScene;
            if (scene == null)
                return;
            SceneAsyncData data = scene.data;

            RectTransform bigRect = video_big_ui.GetComponent<RectTransform>();
            RectTransform myRectBig = my_video_big_ui.GetComponent<RectTransform>();
            RectTransform myRectSmall = my_video_small_ui.GetComponent<RectTransform>();
            // The remote video is flipped 180 degrees on X and Y. Local previews are mirrored on Y
            // when the device supports beauty. Otherwise they are turned 90 degrees on Z with
            // width and height swapped, so a 200x300 box becomes 300x200 and the rotated image
            // still fills the original area.
            bigRect.rotation = Quaternion.Euler(new Vector3(180, 180, 0));
            if (scene.video.deviceIsSupportBeauty())
            {
                myRectBig.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                myRectSmall.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            }
            else
            {
                myRectBig.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                Vector2 vec2 = myRectBig.sizeDelta;
                myRectBig.sizeDelta = new Vector2(vec2.y, vec2.x);
                myRectSmall.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                Vector2 vec = myRectSmall.sizeDelta;
                myRectSmall.sizeDelta = new Vector2(vec.y, vec.x);
            }

            curPlayer = Singleton<SceneMgr>.singleton.curScene.player;
            //请求游戏人数
            mRoomRes = Player.Me.GetRoomById(data.room_id);
            if (mRoomRes == null)
            {
                return;
            }

            // For example, a 12-player room uses the 12-seat layout and a 9-player room uses the
            // 9-seat one.
            if (mRoomRes.player_count > 9)
            {
                if (player_icon_12)
                {
                    player_icon_12.SetActive(true);
                    mBattleIcons = player_icon_12.GetComponent<BattleIcons>();
                }
            }
            else
            {
                if (player_icon_9)
                {
                    player_icon_9.SetActive(true);
                    mBattleIcons = player_icon_9.GetComponent<BattleIcons>();
                }
            }

            // Neither layout object was present, so there are no seats to fill.
            if (mBattleIcons == null)
            {
                return;
            }
            if (mBattleIcons)
            {
                mBattleIcons.choose_ui = choose_ui;
                // The loop stops at whichever is smaller, the player count or the layout's slot
                // count. Players beyond the available slots get no icon.
                for (int i = 0; i < mRoomRes.player_count && i < mBattleIcons.pos_list.Count; i++)
                {
                    GameObject go = null;
                    // The first 5 seats (9-seat layout) or 6 seats (12-seat layout) use the
                    // left-hand prefab and the rest use the right-hand one. In a 9-player room,
                    // seats 1–5 are on the left and 6–9 on the right.
                    if (mRoomRes.player_count <= 9 && i < 5)
                    {
                        go = resources.AddGameInstanceAsSubObject("UI/zhandou/BattlePlayerLeftIcon", mBattleIcons.pos_list[i]);
                    }
                    else if (mRoomRes.player_count > 9 && i < 6)
                    {
                        go = resources.AddGameInstanceAsSubObject("UI/zhandou/BattlePlayerLeftIcon", mBattleIcons.pos_list[i]);
                    }
                    else
                    {
                        go = resources.AddGameInstanceAsSubObject("UI/zhandou/BattlePlayerRightIcon", mBattleIcons.pos_list[i]);
                    }
                    if (go == null)
                    {
                        continue;
                    }
                    BattlePlayerIcon icon = go.GetComponent<BattlePlayerIcon>();
                    if (icon == null)
                    {
                        continue;
                    }
                    // Icon clicks go to the seat container for target selection. Remove clicks
                    // come here, where OnRemovePlayerClick checks ownership.
                    icon.OnIconClick += mBattleIcons.OnClick;
                    icon.OnOwnerIconClick += mBattleIcons.OnOwnerClick;
                    icon.OnRemoveIconClick += OnRemovePlayerClick;
                    // Numbering starts at 1, matching the mPlayerDic keys and the icon_list[pos -
                    // 1] lookup in AddBattlePlayer.
                    icon.SetPos((i + 1));
                    mBattleIcons.icon_list.Add(icon);
                }
            }

            // Adds players already in the scene. The one whose guid matches the local player
            // becomes mMyInfo.
            foreach (var it in scene.players)
            {
                var _ply = it.data as PlayerBattleAsyncData;
                AddBattlePlayer(_ply);
            }

            // The local player has no seat in this battle, so the network singleton is cleared and
            // the home scene loads instead.
            if (mMyInfo == null)
            {//没找到自己回家园
                if (ClientBattleNet.singleton != null)
                {
                    ClientBattleNet.singleton.ClearSingleton();
                }
                Singleton<SceneMgr>.singleton.CreateHomland(false);
                return;
            }

            //翻看后跟进视频房间
            if (!string.IsNullOrEmpty(data.video_room_id))
            {
                // A saved video room id means a video session was already running, so the scene
                // rejoins it and logs the rejoin.
                scene.StartJoinVideoRoom(data.video_room_id);
                ClientBattleNet.singleton.VideoLogAndSend(string.Format("player name:{0} , guid:{1} rejoin video room {2} ", Player.Me.baseInfo.name, Player.Me.baseInfo.guid, data.video_room_id));
            }

            Singleton<BackgroundAudioManager>.singleton.StopSound();

            if (choose_ui)
            {
                choose_ui.OnClose += CloseChooseUI;
            }
            if (video_loading_ui)
            {
                video_loading_ui.SetActive(false);
            }
            if (no_video_ui.activeSelf)
            {
                no_video_ui.SetActive(false);
            }
            if (video_tips_ui.activeSelf)
            {
                video_tips_ui.SetActive(false);
            }
            mDay = data.day;
            mRoomID = data.number;
            mPassword = data.password;
            mIsCreate = data.is_create;
            mWorldMatch = data.world_match;
            if (day_txt)
            {
                // Day 0 or less uses string 10021. Later days use string 10022 formatted with the
                // day number.
                if (mDay <= 0)
                {
                    day_txt.text = Singleton<ClientString>.singleton.GetClientString(10021);
                }
                else
                {
                    string str = Singleton<ClientString>.singleton.GetClientString(10022, mDay);
                    day_txt.text = str;
                }
            }

            //天数，类型
            night_opt_ui.Init(mRoomRes);

            time_txt.text = string.Empty;
            vote_rst_ui.gameObject.SetActive(false);
            // A negative saved stage skips BattleStage, so mCurStage keeps its default value for
            // the checks below.
            if (data.stage >= 0)
            {
                BattleStage(data.stage, mDay);
            }
            // SetPolice runs while mPolicePos is still -1, so a restored police seat is recorded
            // as a first election. SetOwner only updates the owner display if the restored stage
            // is Stage_Begin_Ready.
            SetPolice(data.police);
            SetOwner(data.OwnerPos);
            // Replays talk and seer states so a rejoining player sees the current speaker and
            // earlier check results.
            foreach (BattleStateData State in data.states)
            {
                RecoverStates(State);
            }
            if (mCurStage == LangRenSha_Stage.Stage_Battle_End)
            {
                talk_ui.SetRecord(data.record);
            }
            // Outside the night stages any playing audio is stopped. At night, the sound started
            // by BattleStage is left running.
            if (mCurStage != LangRenSha_Stage.Stage_Night_Before && mCurStage != LangRenSha_Stage.Stage_Night_After)
            {
                Singleton<AudioManager>.singleton.StopAudio();
            }
            if (data.ShowVoted)
            {
                shipiao_btn.interactable = true;
            }

            // Keeps the seats in step with the scene. New players get icons, and removed players
            // have their audio stopped and their seat cleared.
            scene.onCreateObject += (BaseObject _char) =>
            {
                if (_char is BasePlayer)
                {
                    AddBattlePlayer((_char as BasePlayer).data as PlayerBattleAsyncData);
                }
            };
            scene.onDestroyObject += (BaseObject _char) =>
            {
                if (_char is BasePlayer)
                {
                    BasePlayer player = (_char as BasePlayer);
                    if (player != null)
                    {
                        scene.StopPlayerAudio(player);
                    }
                    RemovePlayer(player);
                }
            };
        }
        /// <summary>
        /// A TalkData state re-runs PlayerTalk with the saved speaker, time and next speaker. A
        /// SeerData state only matters when the local role id is 3: each checked seat shows the
        /// group from the Player table for that seat's role. Any other state type is only logged.
        /// </summary>
        void RecoverStates(BattleStateData state)
        {
            if (state is TalkData)
            {
                TalkData talk = state as TalkData;
                PlayerTalk(talk.talking_pos, talk.talkTime, talk.next_talk_pos);
            }
            else if (state is SeerData)
            {
                if (mMyInfo.ply_id == 3)
                {
                    SeerData talk = state as SeerData;
                    for (int i = 0; i < talk.seer_list.Count; ++i)
                    {
                        BattlePlayerInfo info;
                        if (mPlayerDic.TryGetValue(talk.seer_list[i], out info))
                        {
                            Player_TableItem playerState = TableMgr.singleton._Player_Table.GetItemByID(info.ply_id);
                            if (playerState != null)
                                info.icon.SetGroup(playerState.group);
                        }
                    }
                }
            }
            else
            {
                MyLog.LogError("not find RecoverStates:{0}", state.GetType().FullName);
            }
        }
        protected override void DestroyImp()
        {
            base.DestroyImp();
        }

        /// <summary>
        /// Applies a server stage change. It needs mMyInfo and a Process table row for the stage
        /// id. It updates the day label from day 1 on, plays the row's sound, and clears the
        /// speaker, icon marks, open windows and every result panel before the stage-specific
        /// steps. Stages without a case below only get this common reset.
        /// </summary>
        public void BattleStage(int stage, int day)
        {
            if (mMyInfo == null)
            {
                return;
            }
            Process_TableItem item = TableMgr.singleton._Process_Table.GetItemByID(stage);
            if (item == null)
            {
                return;
            }
            mDay = day;
            if (mDay >= 1)
                day_txt.text = Singleton<ClientString>.singleton.GetClientString(10022, mDay);
            Singleton<AudioManager>.singleton.PlayAudio(item.soundid);

            // Stage ids from the server double as Process table ids and enum values.
            mCurStage = (LangRenSha_Stage)stage;
            // Clearing the speaker stops Update from reopening the talk dialog in the new stage.
            mTalkPos = -1;
            if (mBattleIcons)
            {
                mBattleIcons.ResetIcon();
            }
            if (mCurUI != null)
            {
                Singleton<UIMgr>.singleton.Close(mCurUI.window);
            }
            if (choose_ui)
            {
                choose_ui.Close();
            }
            if (choose_bg)
            {
                choose_bg.SetActive(false);
            }
            if (player_rst_ui)
            {
                player_rst_ui.gameObject.SetActive(false);
            }
            if (police_rst_ui)
            {
                police_rst_ui.gameObject.SetActive(false);
            }
            if (safe_night)
            {
                safe_night.gameObject.SetActive(false);
            }
            if (vote_rst_ui)
            {
                vote_rst_ui.gameObject.SetActive(false);
            }
            if (no_video_ui)
            {
                no_video_ui.SetActive(false);
            }
            if (video_tips_ui)
            {
                video_tips_ui.SetActive(false);
            }
            if (no_video_small_ui)
            {
                no_video_small_ui.SetActive(false);
            }
            if (mengyan_ui)
            {
                mengyan_ui.SetActive(false);
            }

            ToDayOrToNight();
            // For role id 2, kill_self_btn shows only during Stage_Police_Player or
            // Stage_Player_Talk while alive. It is hidden in every other stage and for dead
            // players.
            if (mMyInfo.ply_id == 2)
            {
                if (mCurStage == LangRenSha_Stage.Stage_Police_Player || mCurStage == LangRenSha_Stage.Stage_Player_Talk)
                {
                    if (!mMyInfo.dead)
                    {
                        kill_self_btn.SetActive(true);
                    }
                    else
                    {
                        kill_self_btn.SetActive(false);
                    }
                }
                else
                {
                    kill_self_btn.SetActive(false);
                }
            }


            switch (mCurStage)
            {
                // Roles are being dealt. This closes the battle record window, stops voice audio,
                // clears the ready, owner and menu marks, lowers the talk panel, and opens
                // PlayerRoleUI with the local role id.
                case LangRenSha_Stage.Stage_Char_Random:
                    {
                        var record = Singleton<UIMgr>.singleton.Find("BattleRecordUI");
                        if (record != null)
                            record.Close();
                        scene.StopAudios();
                        foreach (var it in mPlayerDic)
                        {
                            it.Value.icon.SetReady(false);
                            it.Value.icon.SetOwner(false);
                            it.Value.icon.SetShowMenu(false);
                        }
                        down_anim.Play("talkuidown");
                        record_ui.AddRecord(item.text);
                        talk_ui.start_btn.SetActive(false);
                        talk_ui.cancel_start_btn.SetActive(false);
                        mCurUI = Singleton<UIMgr>.singleton.Open("PlayerRoleUI", mMyInfo.ply_id);
                        CloseFaceuUI();
                        break;
                    }
                case LangRenSha_Stage.Stage_Day_To_Night:
                    {
                        record_ui.AddRecord(item.text);
                        daynight_ui.Show(DayNight_Type.DayNight_ToNight);
                        CloseFaceuUI();
                        break;
                    }
                // Night begins. The countdown comes from the global night_max_time value instead
                // of the stage row.
                case LangRenSha_Stage.Stage_Night_Before:
                    {
                        daynight_ui.Close();
                        night_opt_ui.gameObject.SetActive(true);
                        SetStageTime(TableMgr.singleton.values.night_max_time);
                        Singleton<AudioManager>.singleton.PlayAudio(102);
                        CloseFaceuUI();
                        break;
                    }
                case LangRenSha_Stage.Stage_Night_To_Day:
                    {
                        // A zero stage time clears the countdown at once.
                        SetStageTime(0);
                        Singleton<AudioManager>.singleton.StopAudio();
                        daynight_ui.Show(DayNight_Type.DayNight_ToDay);
                        night_opt_ui.gameObject.SetActive(false);
                        record_ui.AddRecord(item.text);
                        break;
                    }
                // The police application prompt. The right button sends PoliceApply and marks the
                // local icon.
                case LangRenSha_Stage.Stage_Police_Apply:
                    {
                        OpenChooseUI(9);
                        daynight_ui.Close();
                        SetStageTime((int)item.time);
                        choose_ui.OnRightBtnClick += PoliceApply;
                        break;
                    }
                // Speech stages only arm the intro animation. The countdown and video start when
                // PlayerTalk names the speaker.
                case LangRenSha_Stage.Stage_Police_Player:
                    {
                        mStartVedio = true;
                        record_ui.AddRecord(item.text);
                        break;
                    }
                case LangRenSha_Stage.Stage_Police_Vote:
                    {
                        TurnStopVideo();
                        record_ui.AddRecord(item.text);
                        SetStageTime((int)item.time);
                        break;
                    }
                case LangRenSha_Stage.Stage_Police_Vote_Result:
                    {
                        // ClearApplyPolice gets the current police seat, which is -1 if none is
                        // set.
                        mBattleIcons.ClearApplyPolice(mPolicePos);
                        SetStageTime((int)item.time);
                        break;
                    }
                case LangRenSha_Stage.Stage_Kill_Result:
                    {
                        mBattleIcons.ClearApplyPolice(mPolicePos);
                        daynight_ui.Close();
                        night_opt_ui.gameObject.SetActive(false);
                        SetStageTime((int)item.time);
                        break;
                    }
                case LangRenSha_Stage.Stage_Dead_Talk:
                    {
                        mStartVedio = true;
                        record_ui.AddRecord(item.text);
                        break;
                    }
                case LangRenSha_Stage.Stage_Dead_Skill:
                    {
                        TurnStopVideo();
                        break;
                    }
                // Only a living police holder chooses the speaking direction. The button labels
                // show the living neighbour seat in each direction from GetTalkPos.
                case LangRenSha_Stage.Stage_Talk_Order:
                    {
                        if (mMyInfo.police && !mMyInfo.dead)
                        {
                            OpenChooseUI(16);
                            choose_ui.OnLeftBtnClick += TalkOrderLeft;
                            choose_ui.OnRightBtnClick += TalkOrderRight;
                            choose_ui.left_text.text = Singleton<ClientString>.singleton.GetClientString(10037, GetTalkPos(-1));
                            choose_ui.right_text.text = Singleton<ClientString>.singleton.GetClientString(10038, GetTalkPos(1));
                        }
                        // The record line is added only when someone holds police.
                        if (mPolicePos > 0)
                            record_ui.AddRecord(item.text);
                        SetStageTime((int)item.time);
                        break;
                    }
                case LangRenSha_Stage.Stage_Player_Talk:
                    {
                        mStartVedio = true;
                        record_ui.AddRecord(item.text);
                        break;
                    }
                case LangRenSha_Stage.Stage_Player_Vote:
                    {
                        TurnStopVideo();
                        SetStageTime((int)item.time);
                        record_ui.AddRecord(item.text);
                        CloseFaceuUI();
                        break;
                    }
                case LangRenSha_Stage.Stage_Vote_Result:
                    {
                        SetStageTime((int)item.time);
                        mBattleIcons.ClearApplyPolice(mPolicePos);
                        break;
                    }
                case LangRenSha_Stage.Stage_Vote_Out:
                    {
                        mBattleIcons.ClearApplyPolice(mPolicePos);
                        SetStageTime((int)item.time);
                        CloseFaceuUI();
                        break;
                    }
                case LangRenSha_Stage.Stage_Police_Change:
                    {
                        TurnStopVideo();
                        mBattleIcons.ClearApplyPolice(mPolicePos);
                        break;
                    }
                case LangRenSha_Stage.Stage_Kill_Self:
                    {
                        TurnStopVideo();
                        record_ui.AddRecord(item.text);
                        break;
                    }
                case LangRenSha_Stage.Stage_Kill_Self_Middle:
                    {
                        record_ui.AddRecord(item.text);
                        CloseFaceuUI();
                        break;
                    }
                // Resets for a new round in the same room. Dead flags, icons and invites are
                // cleared, the ready button shows, the talk panel rises, voice audio restarts and
                // the day resets to 0. SetOwner is re-applied now because it only touches the
                // owner display in this stage.
                case LangRenSha_Stage.Stage_Begin_Ready:
                    {
                        var winlose = Singleton<UIMgr>.singleton.Find("winlose");
                        if (winlose != null)
                        {
                            winlose.Close();
                        }
                        foreach (var it in mPlayerDic)
                        {
                            it.Value.data.dead = false;
                            it.Value.icon.ResetIcon(false);
                            it.Value.icon.SetShowMenu(true);
                        }

                        Player.Me.invite_List.Clear();
                        talk_ui.gameObject.SetActive(true);
                        dead_text.gameObject.SetActive(false);
                        shipiao_btn.interactable = false;
                        talk_ui.ready_btn.SetActive(true);
                        talk_ui.cancel_ready_btn.SetActive(false);
                        down_anim.Play("talkuiup");
                        scene.StartAudios();
                        talk_ui.SetPlayer(curPlayer);
                        talk_ui.SetRoomData(mIsCreate, mRoomID, mPassword);
                        mDay = 0;
                        SetOwner(mOwnerPos);
                        break;
                    }
                // Leaving the battle follows the same path as the failed self lookup in CreateImp:
                // clear the network singleton, then load home.
                case LangRenSha_Stage.Stage_Exit:
                    {
                        if (ClientBattleNet.singleton != null)
                        {
                            ClientBattleNet.singleton.ClearSingleton();
                        }
                        Singleton<SceneMgr>.singleton.CreateHomland(false);
                        break;
                    }
            }
        }
        /// <summary>
        /// Stops the scene's video and clears the current and next speaker, so ShowCurPlayerVideo
        /// and Update treat nobody as speaking. Role icons go back to the mShowRole setting.
        /// </summary>
        public void TurnStopVideo()
        {
            scene.TurnStopVideo();
            mTalkPos = -1;
            mNextPos = -1;
            mBattleIcons.RoleIcon(mShowRole);
        }
        /// <summary>
        /// Clears the skill timer so the stage timer is the one displayed. The label updates right
        /// away instead of waiting for the first tick.
        /// </summary>
        void SetStageTime(int time)
        {
            mSkillTime = 0;
            mStageTime = time;
            mTimePass = 0;
            if (mStageTime <= 0)
            {
                time_txt.text = string.Empty;
            }
            else
            {
                time_txt.text = mStageTime + "s";
            }
        }
        /// <summary>
        /// Leaves mStageTime alone, so the stage countdown keeps running behind the skill countdown
        /// and shows again when the skill time goes negative.
        /// </summary>
        void SetSkillTime(int time)
        {
            mSkillTime = time;
            mTimePass = 0;
            if (mSkillTime <= 0)
            {
                time_txt.text = string.Empty;
            }
            else
            {
                time_txt.text = mSkillTime + "s";
            }
        }

        /// <summary>
        /// Marks the local icon and the apply flag before sending the request, so the UI changes
        /// without waiting for the server.
        /// </summary>
        void PoliceApply()
        {
            mIsApplyPolice = true;
            mMyInfo.icon.SetPolice(true);
            if (Singleton<SceneMgr>.singleton.curScene != null)
            {
                Singleton<SceneMgr>.singleton.curScene.player.SendR("PoliceApply");
            }
        }
        /// <summary>
        /// Sets the give-up mark along with clearing the police mark, so the icon shows a withdrawn
        /// candidate rather than a plain seat.
        /// </summary>
        void PoliceGiveUp()
        {
            mIsApplyPolice = false;
            mMyInfo.icon.SetPolice(false);
            mMyInfo.icon.SetGiveUpPolice(true);
            if (Singleton<SceneMgr>.singleton.curScene != null)
            {
                Singleton<SceneMgr>.singleton.curScene.player.SendR("PoliceGiveUp");
            }
        }
        //死亡列表
        public void DeadList(List<int> list)
        {
            // Marks each known seat dead and builds a comma-separated list of seat labels from
            // string 10052. Seats missing from mPlayerDic are skipped in the text but still count
            // in list.Count, which picks the popup below.
            StringBuilder str = new StringBuilder();
            foreach (var it in list)
            {
                BattlePlayerInfo info = GetPlayerInfo(it);
                if (info == null)
                {
                    continue;
                }
                info.data.dead = true;
                info.icon.SetDead(true); 
                if (str.Length > 0)
                    str.Append(",");
                str.Append(Singleton<ClientString>.singleton.GetClientString(10052, it));
            }
            // The record entry uses 10213 after a night kill and 10214 after a vote-out. Other
            // stages record nothing.
            if (list.Count > 0)
            {
                if (mCurStage == LangRenSha_Stage.Stage_Kill_Result)
                {
                    record_ui.AddRecord(10213, str);
                }
                else if (mCurStage == LangRenSha_Stage.Stage_Vote_Out)
                {
                    record_ui.AddRecord(10214, str);
                }
            }

            // One death shows a single icon and two deaths show both. With three or more, no
            // player result popup is shown.
            if (list.Count == 1)
            {
                BattlePlayerInfo info = GetPlayerInfo(list[0]);
                if (info != null)
                {
                    player_rst_ui.AddMiddleIcon(list[0], info.icon.Icon.texture, 10017);
                }
                player_rst_ui.gameObject.SetActive(true);
            }
            else if (list.Count == 2)
            {
                BattlePlayerInfo info = GetPlayerInfo(list[0]);
                BattlePlayerInfo info2 = GetPlayerInfo(list[1]);
                if (info != null && info2 != null)
                {
                    player_rst_ui.AddTwoIcon(list[0], info.icon.Icon.texture, list[1], info2.icon.Icon.texture, 10017);
                }
                player_rst_ui.gameObject.SetActive(true);
            }
            else if (list.Count == 0)
            {
                if (mCurStage == LangRenSha_Stage.Stage_Kill_Result)
                {
                    safe_night.gameObject.SetActive(true);
                }
                else if (mCurStage == LangRenSha_Stage.Stage_Vote_Out)
                {
                    player_rst_ui.NoIcon(10018);
                    player_rst_ui.gameObject.SetActive(true);
                }
            }
            vote_rst_ui.gameObject.SetActive(false);
            // If the local player is among the dead, the dead text appears.
            if (mMyInfo.dead)
            {
                OnMeDead();
                return;
            }
        }

        /// <summary>
        /// Relies on enum order. Every stage from Stage_Day_To_Night up to, but not including,
        /// Stage_Night_To_Day counts as night. An animation plays only when the period changes.
        /// </summary>
        public void ToDayOrToNight()
        {
            if (mCurStage >= LangRenSha_Stage.Stage_Day_To_Night && mCurStage < LangRenSha_Stage.Stage_Night_To_Day)
            {
                if (!mIsNight)
                {
                    mIsNight = true;
                    anim.Play("day");
                }
            }
            else
            {
                if (mIsNight)
                {
                    mIsNight = false;
                    anim.Play("night");
                }
            }
        }

        /// <summary>
        /// Dead players cannot send the request. The server reply and stage change drive the rest.
        /// </summary>
        public void KillSelf()
        {
            if (mMyInfo.dead)
            {
                return;
            }
            if (Singleton<SceneMgr>.singleton.curScene != null)
            {
                Singleton<SceneMgr>.singleton.curScene.player.SendR("KillSelf");
            }
        }
        /// <summary>
        /// Runs when the choose dialog closes. -1, -1 clears any selected target on the seat icons.
        /// </summary>
        public void CloseChooseUI()
        {
            mBattleIcons.SetChoose(-1, -1);
        }
        /// <summary>
        /// -1 and 1 are the speaking directions sent to the server. They match the GetTalkPos
        /// offsets used for the button labels.
        /// </summary>
        public void TalkOrderLeft()
        {
            if (Singleton<SceneMgr>.singleton.curScene != null)
            {
                Singleton<SceneMgr>.singleton.curScene.player.SendR("TalkOrder", -1);
            }
        }
        public void TalkOrderRight()
        {
            if (Singleton<SceneMgr>.singleton.curScene != null)
            {
                Singleton<SceneMgr>.singleton.curScene.player.SendR("TalkOrder", 1);
            }
        }

        /// <summary>
        /// Opens the shared dialog with the FightUI row for id and hides any day/night transition
        /// and the night panel. When skill_id is 0 or more, button handlers that send UseSkill are
        /// added. For example, StartSkill(3, mySeat) on day 1 opens row 23, and its right button
        /// sends UseSkill 3 with mySeat.
        /// </summary>
        public void OpenChooseUI(int id, int skill_id = -1, int opt_pos = -1)
        {
            FightUI_TableItem item = TableMgr.singleton._FightUI.GetItemByID(id);
            if (item == null)
            {
                return;
            }
            choose_ui.Init(item, mMyInfo.dead);
            choose_ui.gameObject.SetActive(true);
            choose_bg.SetActive(true);
            if (daynight_ui.gameObject.activeSelf)
            {
                daynight_ui.Close();
                night_opt_ui.gameObject.SetActive(false);
            }
            // A dead player with no skill gets only the display. No target icon or skill handlers
            // are added.
            if (mMyInfo.dead && skill_id == -1)
            {
                return;
            }

            // An opt_pos of -1 matches no seat, so no target icon is set.
            BattlePlayerInfo info = GetPlayerInfo(opt_pos);
            if (info != null)
                choose_ui.SetIcon(info.info, opt_pos);
            bool bSkillRightBtn = false;
            // Only skill 3 keeps an active right button that sends the preset target. Other skills
            // disable it, and their left and middle buttons send UseSkill with no target (-1).
            if (skill_id == 3)
            {
                choose_ui.OnRightBtnClick += () =>
                {
                    if (skill_id >= 0 && Singleton<SceneMgr>.singleton.curScene != null)
                        Singleton<SceneMgr>.singleton.curScene.player.SendR("UseSkill", skill_id, opt_pos);
                    mBattleIcons.ResetIcon();
                };
                bSkillRightBtn = true;
            }
            if (skill_id >= 0)
            {
                choose_ui.EnableRightButton(bSkillRightBtn);
                choose_ui.OnMiddleBtnClick += () =>
                {
                    if (skill_id >= 0 && Singleton<SceneMgr>.singleton.curScene != null)
                    {
                        Singleton<SceneMgr>.singleton.curScene.player.SendR("UseSkill", skill_id, -1);
                    }
                    mBattleIcons.ResetIcon();
                };

                choose_ui.OnLeftBtnClick += () =>
                {
                    if (skill_id >= 0 && Singleton<SceneMgr>.singleton.curScene != null)
                    {
                        Singleton<SceneMgr>.singleton.curScene.player.SendR("UseSkill", skill_id, -1);
                    }
                    mBattleIcons.ResetIcon();
                };
            }
            // Rows that need a target let the seat icons be picked, with opt_pos as the starting
            // selection.
            if (choose_ui.NeedTarget())
            {
                mBattleIcons.SetChoose(skill_id, opt_pos);
            }
            // When OK does not close the dialog, the right button clears the seat selection.
            if (!choose_ui.OkClose())
            {
                choose_ui.OnRightBtnClick += () =>
                {
                    mBattleIcons.SetChoose(false);
                };
            }
        }
        /// <summary>
        /// Shows the seat as a withdrawn candidate. When it is the local seat, the flag is cleared
        /// so later police speeches do not offer the give-up dialog.
        /// </summary>
        public void PlayerPoliceGiveUp(int pos)
        {
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(pos, out info))
            {
                return;
            }
            info.icon.SetPolice(false);
            info.icon.SetGiveUpPolice(true);
            if (pos == mMyInfo.pos)
            {
                mIsApplyPolice = false;
            }
        }
        /// <summary>
        /// Marks every known candidate and records them under 10211. An empty list still adds the
        /// record with empty text.
        /// </summary>
        public void PoliceList(List<int> list)
        {
            StringBuilder str = new StringBuilder();
            foreach (var it in list)
            {
                BattlePlayerInfo info;
                if (!mPlayerDic.TryGetValue(it, out info))
                {
                    continue;
                }
                info.icon.SetPolice(true);
                if (str.Length > 0)
                    str.Append(",");
                str.Append(Singleton<ClientString>.singleton.GetClientString(10052, it));
            }
            record_ui.AddRecord(10211, str);
        }
        /// <summary>
        /// Shows a check result: the seat's icon shows the group and checkUI opens with it,
        /// replacing mCurUI. Seat selection is cleared.
        /// </summary>
        public void PlayerGroup(int pos, int group)
        {
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(pos, out info))
            {
                return;
            }
            info.icon.SetGroup(group);
            mCurUI = Singleton<UIMgr>.singleton.Open("checkUI", group);
            mBattleIcons.SetChoose(-1, -1);
        }
        /// <summary>
        /// Handles a seat that killed itself: the seat is marked dead, a popup shows with 10036,
        /// and the stage countdown is cleared. The record entry is added after the death check.
        /// </summary>
        public void PlayerKillSelf(int pos)
        {
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(pos, out info))
            {
                return;
            }
            info.data.dead = true;
            info.icon.SetDead(true);
            player_rst_ui.AddMiddleIcon(pos, info.icon.Icon.texture, 10036);
            vote_rst_ui.gameObject.SetActive(false);
            player_rst_ui.gameObject.SetActive(true);
            SetStageTime(0);
            if (mMyInfo.dead)
            {
                OnMeDead();
            }
            record_ui.AddRecord(10215, pos);
        }
        void OnMeDead()
        {
            dead_text.SetActive(true);
        }
        /// <summary>
        /// Prompts for a skill. Dead players are only prompted when the skill's dead_use is 1. The
        /// dialog row is chosen in order: own seat with skill 3 from day 1 uses 23; no target
        /// (opt_pos ≤ 0) with no_target_ui set uses that row; anything else uses the skill's ui
        /// row. Skill 1 also opens WolfTalkUI for the room.
        /// </summary>
        public void StartSkill(int skill_id, int opt_pos)
        {
            if (mCurUI != null)
            {
                Singleton<UIMgr>.singleton.Close(mCurUI.window);
            }
            Skill_TableItem skill_item = TableMgr.singleton._Skill_Table.GetItemByID(skill_id);
            if (skill_item == null)
            {
                return;
            }
            if (mMyInfo.dead && skill_item.dead_use != 1)
            {
                return;
            }
            if (skill_item.time_limit > 0)
            {
                // A time_limit of 0 or less leaves the countdown as it was.
                SetSkillTime((int)skill_item.time_limit);
            }

            if (skill_id == 3 && opt_pos == mMyInfo.pos && mDay >= 1)
            {
                OpenChooseUI(23, skill_id, opt_pos);
            }
            else if (opt_pos <= 0 && skill_item.no_target_ui > 0)
            {
                OpenChooseUI(skill_item.no_target_ui, skill_id, opt_pos);
            }
            else
            {
                OpenChooseUI(skill_item.ui, skill_id, opt_pos);
            }
            if (skill_id == 1)
            {
                mCurUI = Singleton<UIMgr>.singleton.Open("WolfTalkUI", mRoomRes.id);
            }
        }
        /// <summary>
        /// A vote works like a skill prompt whose id is the vote type. The seat icons are then
        /// limited to the seats listed as choosable.
        /// </summary>
        public void PlayerVote(int type, List<int> list)
        {
            if (mCurUI != null)
            {
                Singleton<UIMgr>.singleton.Close(mCurUI.window);
            }
            Skill_TableItem skill_item = TableMgr.singleton._Skill_Table.GetItemByID(type);
            if (skill_item == null)
            {
                return;
            }
            if (mMyInfo.dead && skill_item.dead_use != 1)
            {
                return;
            }
            if (skill_item.time_limit > 0)
            {
                SetSkillTime((int)skill_item.time_limit);
            }
            OpenChooseUI(skill_item.ui, type);
            mBattleIcons.SetChoosePos(list);
        }
        /// <summary>
        /// Rebuilds the vote result panel. Targets are sorted by voter count, highest first, with
        /// ties going to the target the police seat voted for. Key 0 holds abstentions and is shown
        /// last as a give-up row. If a prefab or component is missing, the rest of the rebuild is
        /// abandoned and the panel is not shown.
        /// </summary>
        public void VoteResult(Dictionary<int, List<int>> vote_dic, List<int> rst_list, bool is_police)
        {
            VoteIconsUI[] arr = vote_rst_ui.content.GetComponentsInChildren<VoteIconsUI>();
            for (int i = 0; i < arr.Length; i++)
            {
                resources.DeleteInstance(arr[i].gameObject, false);
            }
            mBattleIcons.ClearApplyPolice(mPolicePos);
            vote_dic = vote_dic.OrderByDescending(o => o.Value.Count).ThenByDescending(o => o.Value.Contains(mPolicePos)).ToDictionary(p => p.Key, o => o.Value);
            foreach (var it in vote_dic)
            {
                // Real targets only. Key 0 is handled after the loop, and negative keys are never
                // shown.
                if (it.Key <= 0)
                {
                    continue;
                }
                GameObject icon_o = resources.AddGameInstanceAsSubObject("UI/zhandou/VoteIconsUI", vote_rst_ui.content);
                if (icon_o == null)
                {
                    return;
                }
                VoteIconsUI icons = icon_o.GetComponent<VoteIconsUI>();
                if (icons == null)
                {
                    return;
                }
                BattlePlayerInfo target = GetPlayerInfo(it.Key);
                if (target == null)
                {
                    continue;
                }
                icons.AddTargetIcon(target.icon.Pos.text, target.icon.Icon.texture);
                // A police vote counts as half a vote more. Three voters including police show as
                // "3.5", while the bar height stays at the raw count of 3.
                if (it.Value.Contains(mPolicePos))
                {
                    icons.count.text = Singleton<ClientString>.singleton.GetClientString(10029, it.Value.Count + ".5");
                }
                else
                {
                    icons.count.text = Singleton<ClientString>.singleton.GetClientString(10029, it.Value.Count);
                }
                icons.SetImgHeight(it.Value.Count);
                // A single winner gets the police or out badge depending on is_police. Several
                // winners are a tie: each gets the draw badge, and in the two vote result stages
                // the seat icon is also marked as drawn.
                if (rst_list.Contains(it.Key))
                {
                    if (rst_list.Count == 1)
                    {
                        if (is_police)
                        {
                            icons.ShowPoliceIcon();
                        }
                        else
                        {
                            icons.ShowOutIcon();
                        }
                    }
                    else
                    {
                        icons.ShowDrawIcon();
                        if (mCurStage == LangRenSha_Stage.Stage_Police_Vote_Result || mCurStage == LangRenSha_Stage.Stage_Vote_Result)
                        {
                            target.icon.SetDraw(true);
                        }
                    }
                }
                int num = 0;
                // Each voter appears as a small icon under the target. Voters missing from
                // mPlayerDic are skipped.
                foreach (int p in it.Value)
                {
                    GameObject pos_o = resources.AddGameInstanceAsSubObject("UI/zhandou/VoteIcon", icons.content);
                    if (pos_o == null)
                    {
                        continue;
                    }
                    VoteIcon vote_icon = pos_o.GetComponent<VoteIcon>();
                    if (vote_icon == null)
                    {
                        continue;
                    }
                    BattlePlayerInfo info = GetPlayerInfo(p);
                    if (info == null)
                    {
                        continue;
                    }
                    vote_icon.Icon.texture = info.icon.Icon.texture;
                    vote_icon.Pos.text = info.icon.Pos.text;
                    ++num;
                }
            }
            List<int> list;
            // The abstain row hides the target image, shows the give-up image, and counts only
            // voters that resolved to a seat and an icon.
            if (vote_dic.TryGetValue(0, out list))
            {
                GameObject icon_o = resources.AddGameInstanceAsSubObject("UI/zhandou/VoteIconsUI", vote_rst_ui.content);
                if (icon_o == null)
                {
                    return;
                }
                VoteIconsUI icons = icon_o.GetComponent<VoteIconsUI>();
                if (icons == null)
                {
                    return;
                }
                icons.target_icon.gameObject.SetActive(false);
                icons.giveup_icon.gameObject.SetActive(true);
                int num = 0;
                foreach (int p in list)
                {
                    BattlePlayerInfo info = GetPlayerInfo(p);
                    if (info == null)
                    {
                        continue;
                    }
                    GameObject pos_o = resources.AddGameInstanceAsSubObject("UI/zhandou/VoteIcon", icons.content);
                    if (pos_o == null)
                    {
                        continue;
                    }
                    VoteIcon vote_icon = pos_o.GetComponent<VoteIcon>();
                    if (vote_icon == null)
                    {
                        continue;
                    }
                    vote_icon.Icon.texture = info.icon.Icon.texture;
                    vote_icon.Pos.text = info.icon.Pos.text;
                    ++num;
                }
                icons.count.text = Singleton<ClientString>.singleton.GetClientString(10030, num);
                icons.SetImgHeight(num);
            }
            vote_rst_ui.ResetPos();
            vote_rst_ui.gameObject.SetActive(true);
            // Once a result has been shown, the replay vote button stays enabled.
            shipiao_btn.interactable = true;
        }
        /// <summary>
        /// Announces the police result. A seat with no entry, such as 0, shows the no-icon text
        /// 10020 instead of a portrait.
        /// </summary>
        public void PolicePlayer(int pos)
        {
            SetPolice(pos);
            BattlePlayerInfo info = GetPlayerInfo(pos);
            if (info != null)
            {
                police_rst_ui.AddMiddleIcon(pos, info.icon.Icon.texture, 10019);
            }
            else
            {
                police_rst_ui.NoIcon(10020);
            }
            vote_rst_ui.gameObject.SetActive(false);
            police_rst_ui.gameObject.SetActive(true);
        }
        /// <summary>
        /// Exactly the matching seat gets police = true. The record entry depends on the previous
        /// holder: none yet (-1) gives 10212 with the new seat, and a real holder gives 10216 with
        /// old and new seats, so 4 → 7 records 10216 with 4 and 7. A previous value of 0, or a new
        /// pos ≤ 0, adds no record.
        /// </summary>
        void SetPolice(int pos)
        {
            foreach (var it in mPlayerDic)
            {
                if (it.Key == pos)
                {
                    it.Value.police = true;
                }
                else
                {
                    it.Value.police = false;
                }
            }
            mBattleIcons.PlayerPolice(pos);
            if (pos > 0)
            {
                if (mPolicePos < 0)
                {
                    record_ui.AddRecord(10212, pos);
                }
                else if (mPolicePos > 0)
                {
                    record_ui.AddRecord(10216, mPolicePos, pos);
                }
            }
            mPolicePos = pos;
        }
        /// <summary>
        /// Outside Stage_Begin_Ready only the value is stored. In that stage the owner who also
        /// created the room sees start or cancel-start depending on world matching. Everyone else
        /// sees neither button.
        /// </summary>
        public void SetOwner(int pos)
        {
            mOwnerPos = pos;
            if (mCurStage != LangRenSha_Stage.Stage_Begin_Ready)
            {
                return;
            }
            mBattleIcons.PlayerOwner(mOwnerPos);
            if (mOwnerPos == mMyInfo.pos)
            {
                if (mIsCreate)
                {
                    talk_ui.start_btn.SetActive(!mWorldMatch);
                    talk_ui.cancel_start_btn.SetActive(mWorldMatch);
                }
                else
                {
                    talk_ui.start_btn.SetActive(false);
                    talk_ui.cancel_start_btn.SetActive(false);
                }
            }
            else
            {
                talk_ui.start_btn.SetActive(false);
                talk_ui.cancel_start_btn.SetActive(false);
            }
        }
        /// <summary>
        /// Names the current speaker. The countdown takes the time truncated to whole seconds (59.8
        /// → 59), any open dialog and window close, and the dialog that opens depends on the stage
        /// and on whether the local player is speaking or a police applicant.
        /// </summary>
        public void PlayerTalk(int pos, float time, int next_pos)
        {
            mTalkPos = pos;
            mNextPos = next_pos;
            SetStageTime((int)time);
            mBattleIcons.PlayerTalk(pos, time);
            choose_ui.Close();
            if (mCurUI != null)
            {
                mCurUI.Close();
            }
            // The local speaker in a normal or dead talk stage gets the end-talk dialog, and role
            // icons hide while they speak.
            if ((mCurStage == LangRenSha_Stage.Stage_Player_Talk || mCurStage == LangRenSha_Stage.Stage_Dead_Talk) && pos == mMyInfo.pos)
            {
                OpenChooseUI(21);
                choose_ui.OnMiddleBtnClick += () =>
                {
                    TurnStopVideo();
                    if (Singleton<SceneMgr>.singleton.curScene != null)
                    {
                        Singleton<SceneMgr>.singleton.curScene.player.SendR("TalkEnd");
                    }
                };
                mBattleIcons.RoleIcon(false);
            }
            else if (mCurStage == LangRenSha_Stage.Stage_Police_Player)
            {
                if (pos == mMyInfo.pos)
                {
                    mBattleIcons.RoleIcon(false);
                    if (mIsApplyPolice)
                    {
                        OpenChooseUI(22);
                        choose_ui.OnLeftBtnClick += PoliceGiveUp;
                        choose_ui.OnRightBtnClick += () =>
                        {
                            TurnStopVideo();
                            if (Singleton<SceneMgr>.singleton.curScene != null)
                            {
                                Singleton<SceneMgr>.singleton.curScene.player.SendR("TalkEnd");
                            }
                        };
                    }
                    else
                    {
                        OpenChooseUI(21);
                        choose_ui.OnMiddleBtnClick += () =>
                        {
                            TurnStopVideo();
                            if (Singleton<SceneMgr>.singleton.curScene != null)
                            {
                                Singleton<SceneMgr>.singleton.curScene.player.SendR("TalkEnd");
                            }
                        };
                    }
                }
                else
                {
                    if (mIsApplyPolice)
                    {
                        OpenChooseUI(10);
                        choose_ui.OnMiddleBtnClick += PoliceGiveUp;
                    }
                }
            }
            else
            {
                mBattleIcons.RoleIcon(mShowRole);
            }

            // Plays the intro once per talk stage, on the first speaker only.
            if (mStartVedio)
            {
                mStartVedio = false;
                this.StartVedioUI();
            }

            if (scene.video != null)
            {
                StartVideo(pos, next_pos);
            }
        }
        /// <summary>
        /// Ends the previous video commands, then sets up new ones. If the local player speaks
        /// next, a small local preview starts, but only in game_mode 1; otherwise the small
        /// no-video panel shows. The speaker's big view then shows either their remote stream or
        /// the local preview.
        /// </summary>
        void StartVideo(int pos, int next_pos)
        {
            if (scene.showVideoCmd != null)
            {
                scene.showVideoCmd.ToEnd();
                scene.showVideoCmd = null;
            }
            if (scene.showLocalPreviewVideoCmd != null)
            {
                scene.showLocalPreviewVideoCmd.ToEnd();
                scene.showLocalPreviewVideoCmd = null;
            }
            if (next_pos > 0 && next_pos == mMyInfo.pos)
            {
                if (Player.Me.data.baseInfo.game_mode == 1)
                {
                    //demo client preview local video
                    scene.showLocalPreviewVideoCmd = scene.commandSet.AddCommand(new ShowLocalVideoCmd()
                    {
                        image = my_video_small_ui,
                        ui = this,
                        info = mMyInfo,
                    }) as ShowLocalVideoCmd;
                }
                else
                {
                    no_video_small_ui.SetActive(true);
                }
            }
            else
            {
                no_video_small_ui.SetActive(false);
            }

            // An unknown seat, such as -1, stops here after the old commands have been cleared, so
            // no big video shows.
            BattlePlayerInfo info;
            mPlayerDic.TryGetValue(pos, out info);
            if (info == null)
            {
                return;
            }

            if (pos != mMyInfo.pos)
            {
                //demo client show other user video
                scene.showVideoCmd = scene.commandSet.AddCommand(new ShowVideoCmd()
                {
                    ui = this,
                    info = info,
                }) as ShowVideoCmd;
                video_tips_ui.SetActive(false);
                // The no-video panel covers a remote speaker whose game_mode is 2.
                no_video_ui.SetActive(info.info.game_mode == 2);
            }
            else
            {
                //demo client preview local video
                scene.showVideoCmd = scene.commandSet.AddCommand(new ShowLocalVideoCmd()
                {
                    image = my_video_big_ui,
                    ui = this,
                    info = info,
                    useConvertUser = true,
                }) as ShowLocalVideoCmd;

                // The local player speaking in game_mode 2 sees the tips panel over their own
                // preview.
                video_tips_ui.SetActive(Player.Me.data.baseInfo.game_mode == 2);

                no_video_ui.SetActive(false);
            }
        }

        public void TalkOrder(int order)
        {
            mTalkOrder = order;
        }
        public void PlayerOfflineTalk(int pos, float time)
        {
            mBattleIcons.PlayerOfflineTalk(pos, time);
        }

        /// <summary>
        /// Returns null for any seat without an entry, including -1 and 0. Callers check for null.
        /// </summary>
        public BattlePlayerInfo GetPlayerInfo(int pos)
        {
            BattlePlayerInfo info;
            if (mPlayerDic.TryGetValue(pos, out info))
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// Compares the group of the local role, from the Player table, with the winning group to
        /// open the win or lose screen. Group 1 plays audio 15 and group 2 plays audio 14. The
        /// match record goes to talk_ui for later viewing.
        /// </summary>
        public void BattleOver(int win_group, BattleRecords record)
        {
            Player_TableItem myinfo = TableMgr.singleton._Player_Table.GetItemByID(mMyInfo.ply_id);
            if (myinfo == null)
            {
                return;
            }
            if (myinfo.group == win_group)
            {
                mCurUI = Singleton<UIMgr>.singleton.Open("winlose", true);
            }
            else
            {
                mCurUI = Singleton<UIMgr>.singleton.Open("winlose", false);
            }
            if (win_group == 1)
            {
                Singleton<AudioManager>.singleton.PlayAudio(15);
            }
            else if (win_group == 2)
            {
                Singleton<AudioManager>.singleton.PlayAudio(14);
            }
            talk_ui.SetRecord(record);
        }

        public void KillPlayer(int ply_pos, int kill_pos)
        {
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(ply_pos, out info))
            {
                return;
            }
            info.icon.SetKill(kill_pos);
        }

        public void PlayerOnLine(int ply_pos, bool is_online)
        {
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(ply_pos, out info))
            {
                return;
            }
            info.icon.SetOnline(is_online);
        }

        /// <summary>
        /// Ends the skill prompt. With the skill time at 0, the next tick makes it negative and the
        /// stage countdown shows again. Selection, windows and the dialog are cleared.
        /// </summary>
        public void SkillOptEnd()
        {
            mSkillTime = 0;
            mBattleIcons.ResetIcon();
            if (mCurUI != null)
            {
                Singleton<UIMgr>.singleton.Close(mCurUI.window);
            }
            choose_ui.Close();
            choose_bg.SetActive(false);
        }

        /// <summary>
        /// The intro UI is opened once and replayed on later calls.
        /// </summary>
        void StartVedioUI()
        {
            if (mStartVedioUI == null)
            {
                mStartVedioUI = Singleton<UIMgr>.singleton.Open("StartVedioUI") as StartVedioUI;
            }
            mStartVedioUI.Play();
        }

        /// <summary>
        /// -1 means nobody is speaking, so nothing is shown.
        /// </summary>
        public void ShowCurPlayerVideo()
        {
            if (mTalkPos >= 0)
            {
                StartVideo(mTalkPos, mNextPos);
            }
        }

        public void PlayerExitBattle(int ply_pos)
        {
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(ply_pos, out info))
            {
                return;
            }
            info.icon.SetLeave();
        }

        /// <summary>
        /// Index i describes seat i + 1. For example, state_list[0] updates seat 1. States other
        /// than the three listed leave the icon unchanged.
        /// </summary>
        public void UpdatePlayerState(List<PlayerBattleState> state_list)
        {
            for (int i = 0; i < state_list.Count; ++i)
            {
                BattlePlayerInfo info;
                if (!mPlayerDic.TryGetValue(i + 1, out info))
                {
                    continue;
                }
                if (state_list[i] == PlayerBattleState.Game_State)
                {
                    info.icon.SetOnline(true);
                }
                else if (state_list[i] == PlayerBattleState.Offline_State)
                {
                    info.icon.SetOnline(false);
                }
                else if (state_list[i] == PlayerBattleState.Leave_State)
                {
                    info.icon.SetLeave();
                }
            }
        }

        /// <summary>
        /// Collects living seats in the dictionary's enumeration order, finds the local seat, and
        /// steps by add with wraparound. With living seats [1, 3, 5, 8] and the local seat 5, +1
        /// gives 8 and -1 gives 3. From seat 8, +1 wraps to 1.
        /// </summary>
        int GetTalkPos(int add)
        {
            List<int> list = new List<int>(mPlayerDic.Count);
            foreach (var it in mPlayerDic)
            {
                if (it.Value.dead)
                {
                    continue;
                }
                list.Add(it.Key);
            }
            int my_idx = list.IndexOf(mMyInfo.pos);
            int idx = (my_idx + add);
            if (idx >= list.Count)
            {
                idx = 0;
            }
            else if (idx < 0)
            {
                idx = list.Count - 1;
            }
            return list[idx];
        }

        /// <summary>
        /// Stores a seat's new video stream id. Only an actual change has any effect: the big or
        /// preview video refreshes if the seat is speaking or next, and its sound is pulled again
        /// with the previous id passed along.
        /// </summary>
        public void SetJoinVideoSn(int pos, string sn)
        {
            MyLog.Log("SetJoinVideoSn pos:{0}.sn:{1},audio start:{2}", pos, sn, scene.startAudio);
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(pos, out info))
                return;
            string last_sn = info.data.video_sn;
            info.data.video_sn = sn;
            if (last_sn != sn)
            {
                if (mTalkPos == pos || mNextPos == pos)
                {
                    ShowCurPlayerVideo();
                }
                if (scene.startAudio)
                {
                    scene.StartPullPlayerSound(info.data, last_sn);
                }
            }
        }

        public void OnSystemClick()
        {
            mengyan_ui.SetActive(false);
            if (mCurUI != null)
            {
                mCurUI.Close();
            }
            mCurUI = Singleton<UIMgr>.singleton.Open("BattleSystemUI", this);
        }
        /// <summary>
        /// Living players only get tip 50082. Dead players confirm with message box 12. After that,
        /// ExitBattle is sent and the battle is left only when the server answers true.
        /// </summary>
        public void OnExitClick()
        {
            if (mMyInfo == null)
                return;
            if (!mMyInfo.dead)
            {
                //未死亡
                Singleton<TipMgr>.singleton.ShowItem(Singleton<ClientString>.singleton.GetClientString(50082));
            }
            else
            {
                //死亡
                var req = new MessgeBoxRequest(12, true);
                Singleton<MessageBoxMgr>.singleton.Open(req);
                req.MessageBoxEvent += (MessgeBoxRequest.eEvent _Event) =>
                {
                    if (_Event == MessgeBoxRequest.eEvent.eEventOK)
                    {
                        if (Singleton<SceneMgr>.singleton.curScene != null)
                        {
                            var call = Singleton<SceneMgr>.singleton.curScene.player.SendR("ExitBattle");
                            call.OnResult += (object ret) =>
                            {
                                // The reply is unboxed as bool. Only a true answer logs the event,
                                // clears the network singleton and loads home.
                                if ((bool)ret)
                                {
                                    RecordExitEvent();
                                    if (ClientBattleNet.singleton != null)
                                    {
                                        ClientBattleNet.singleton.ClearSingleton();
                                    }
                                    Singleton<SceneMgr>.singleton.CreateHomland(false);
                                }
                            };
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Sends a Unity Analytics custom event with the account, the scene guid as text, and
        /// whether the local player was dead.
        /// </summary>
        void RecordExitEvent()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("account", Player.Me.baseInfo.account);
            dic.Add("scene_id", scene.guid.ToString());
            dic.Add("is_dead", mMyInfo.dead);
            Analytics.CustomEvent("ClickExitBattle", dic);
        }

        /// <summary>
        /// Opens the mengyan_ui panel only if it is not already shown, closing any secondary window
        /// first.
        /// </summary>
        public void OnFaceuClick()
        {
            if (mengyan_ui && !mengyan_ui.activeSelf)
            {
                if (mCurUI != null)
                {
                    mCurUI.Close();
                }
                mengyan_ui.SetActive(true);
            }
        }

		public void CloseFaceuUI()
        {
            mengyan_ui.SetActive(false);
        }
        /// <summary>
        /// Opens the gift window for the current speaker. With nobody speaking, nothing opens.
        /// </summary>
        public void OnClickGift()
        {
            BattlePlayerInfo info = GetPlayerInfo(mTalkPos);
            if (info == null)
            {
                return;
            }
            mengyan_ui.SetActive(false);
            if (mCurUI != null)
                mCurUI.Close();
            mCurUI = Singleton<UIMgr>.singleton.Open("GiftGiveUI", info.info);
        }

        /// <summary>
        /// Follows the same confirm, ExitBattle and go-home path as OnExitClick, but with message
        /// box 36 and no check on whether the player is dead.
        /// </summary>
        public void OnTalkExitClick()
        {
            MessgeBoxRequest req = new MessgeBoxRequest(36, true);
            Singleton<MessageBoxMgr>.singleton.Open(req);
            req.MessageBoxEvent += (MessgeBoxRequest.eEvent _Event) =>
            {
                if (_Event == MessgeBoxRequest.eEvent.eEventOK)
                {
                    if (Singleton<SceneMgr>.singleton.curScene != null)
                    {
                        var call = Singleton<SceneMgr>.singleton.curScene.player.SendR("ExitBattle");
                        call.OnResult += (object ret) =>
                        {
                            if ((bool)ret)
                            {
                                RecordExitEvent();
                                if (ClientBattleNet.singleton != null)
                                {
                                    ClientBattleNet.singleton.ClearSingleton();
                                }
                                Singleton<SceneMgr>.singleton.CreateHomland(false);
                            }
                        };
                    }
                }
            };
        }

        /// <summary>
        /// Asks the server to replay the votes. The result arrives later through VoteResult.
        /// </summary>
        public void OnShowVoteClick()
        {
            mengyan_ui.SetActive(false);
            if (mCurUI != null)
            {
                mCurUI.Close();
            }
            curPlayer.SendR("ShowVote");
        }

        public void OnSafeNightClick()
        {
            safe_night.gameObject.SetActive(false);
        }

        /// <summary>
        /// While the local player is speaking, the icons stay hidden. The new setting applies at
        /// the next TurnStopVideo or PlayerTalk.
        /// </summary>
        public void OnCloseRoleClick()
        {
            mShowRole = !mShowRole;
            if (mTalkPos != mMyInfo.pos)
            {
                mBattleIcons.RoleIcon(mShowRole);
            }
        }

        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);
            switch (sevent)
            {
                case "PlayerStartAudio":
                    MyLog.Log("PlayerStartAudio,guid:{0}", obj);
                    break;
                case "PlayerStopAudio":
                    MyLog.Log("PlayerStopAudio,guid:{0}", obj);
                    break;
            }
        }

        /// <summary>
        /// Wraps the player's data and, for seats above 0, binds the matching icon and sets its
        /// seat, ready and online state. Precondition: pos must not exceed icon_list.Count. Players
        /// with pos 0 or less get no entry, but their sound is still pulled.
        /// </summary>
        public void AddBattlePlayer(PlayerBattleAsyncData _ply)
        {
            BattlePlayerInfo battle_info = new BattlePlayerInfo();
            battle_info.data = _ply;
            if (battle_info.pos > 0)
            {
                battle_info.icon = mBattleIcons.icon_list[battle_info.pos - 1];
                battle_info.icon.SetPos(_ply.pos, _ply.info);
                if (battle_info.dead)
                {
                    battle_info.icon.SetDead(true);
                }
                battle_info.icon.SetReady(_ply.is_ready);
                if (_ply.state == PlayerBattleState.Game_State)
                {
                    battle_info.icon.SetOnline(true);
                }
                else if (_ply.state == PlayerBattleState.Offline_State)
                {
                    battle_info.icon.SetOnline(false);
                }
                else if (_ply.state == PlayerBattleState.Leave_State)
                {
                    battle_info.icon.SetLeave();
                }
                // The indexer replaces any earlier entry for the seat, so a player re-added to the
                // same seat does not duplicate it.
                mPlayerDic[battle_info.pos] = battle_info;
                Resource360StoreHelper.GetIconTexure(battle_info.icon.Icon, _ply.info.icon_id, _ply.info.customIcon);
                // For the local player, their own role shows. With role id 2, every seat with the
                // same role id also shows its role.
                if (battle_info.info.guid == Player.Me.guid)
                {
                    mMyInfo = battle_info;
                    mMyInfo.icon.SetRole(mMyInfo.ply_id);
                    mMyInfo.icon.SetMainPlayer();
                    mBattleIcons.SetPlayerPos(mMyInfo.pos);
                    if (mMyInfo.ply_id == 2)
                    {
                        foreach (var it in mPlayerDic.Values)
                        {
                            if (it.ply_id == mMyInfo.ply_id)
                            {
                                it.icon.SetRole(it.ply_id);
                            }
                        }
                    }
                    // The local player's own stream id is cleared.
                    mMyInfo.data.video_sn = string.Empty;
                    if (mMyInfo.dead)
                    {
                        OnMeDead();
                    }
                }
                // Seat menus are only available while the room is getting ready.
                if (mCurStage == LangRenSha_Stage.Stage_Begin_Ready)
                {
                    battle_info.icon.SetShowMenu(true);
                }
            }

            if (scene.startAudio)
            {
                scene.StartPullPlayerSound(_ply, _ply.video_sn);
            }
        }

        /// <summary>
        /// Applies a seat → role id map and shows the local player's own role. Unknown seats are
        /// skipped. With local role id 2, other seats holding role id 2 are revealed, as
        /// AddBattlePlayer does.
        /// </summary>
        public void PlayerChars(Dictionary<int, int> char_dic)
        {
            foreach (var it in char_dic)
            {
                BattlePlayerInfo info = GetPlayerInfo(it.Key);
                if (info == null)
                {
                    continue;
                }
                info.data.ply_id = it.Value;
                if (info.info.guid == Player.Me.guid)
                {
                    mMyInfo.icon.SetRole(mMyInfo.ply_id);
                }
            }
            if (mMyInfo.ply_id == 2)
            {
                foreach (var it in mPlayerDic.Values)
                {
                    if (it.ply_id == mMyInfo.ply_id)
                    {
                        it.icon.SetRole(it.ply_id);
                    }
                }
            }
        }

        public void PlayerBattleReady(int ply_pos, bool ready)
        {
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(ply_pos, out info))
            {
                return;
            }
            info.icon.SetReady(ready);
        }

        /// <summary>
        /// Removing the local seat sends the player home. The tip 50079 is shown 0.3 seconds later,
        /// after the scene switch starts. Other seats have their icon reset and their entry
        /// dropped.
        /// </summary>
        public void PlayerRemove(int ply_pos)
        {
            if (ply_pos == mMyInfo.pos)
            {
                //踢自己
                if (ClientBattleNet.singleton != null)
                {
                    ClientBattleNet.singleton.ClearSingleton();
                }
                Singleton<SceneMgr>.singleton.CreateHomland(false);
                GameMain.singleton.invoker.Invoke(0.3f, (Invoker.InvokeFun)(() =>
                    {
                        Singleton<TipMgr>.singleton.ShowItem(Singleton<ClientString>.singleton.GetClientString(50079));
                    }));
            }
            else
            {
                BattlePlayerInfo info;
                if (!mPlayerDic.TryGetValue(ply_pos, out info))
                {
                    return;
                }
                info.icon.ResetIcon(true);
                mPlayerDic.Remove(ply_pos);
            }
        }

        /// <summary>
        /// Unity calls this when the app pauses or resumes. Pausing stops video, and resuming shows
        /// the current speaker's video again.
        /// </summary>
        public void OnApplicationPause(bool isPause)
        {
            if (isPause)
            {
                scene.TurnStopVideo();
            }
            else
            {
                ShowCurPlayerVideo();
            }
        }

        /// <summary>
        /// Called from the scene's destroy event. Losing the local player's object sends them home,
        /// while other players just lose their seat.
        /// </summary>
        public void RemovePlayer(BasePlayer obj)
        {
            int ply_pos = obj.data.pos;
            if (ply_pos == mMyInfo.pos)
            {//被踢出去了
                if (ClientBattleNet.singleton != null)
                {
                    ClientBattleNet.singleton.ClearSingleton();
                }
                Singleton<SceneMgr>.singleton.CreateHomland(false);
                return;
            }
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(ply_pos, out info))
            {
                return;
            }
            info.icon.ResetIcon(true);
            mPlayerDic.Remove(ply_pos);
        }

        /// <summary>
        /// Flips the start and cancel-start buttons only for the owner who created the room.
        /// </summary>
        public void StartWorldMatch(bool start)
        {
            mWorldMatch = start;
            if (mOwnerPos == mMyInfo.pos && mIsCreate)
            {
                talk_ui.start_btn.SetActive(!mWorldMatch);
                talk_ui.cancel_start_btn.SetActive(mWorldMatch);
            }
        }

        /// <summary>
        /// A repeat of the same gift from the same sender, while the last popup exists, raises that
        /// popup's count and restarts its timer. Anything else creates a new popup and hands it to
        /// TipMgr. Senders without a seat entry are ignored.
        /// </summary>
        public void PlayerGiveGift(int from_ply, int to_ply, int gift_id)
        {
            BattlePlayerInfo info;
            if (!mPlayerDic.TryGetValue(from_ply, out info))
            {
                return;
            }
            if (mLastGiftPop != null)
            {
                GiftPopUI gift_pop_ui = mLastGiftPop.GetComponent<GiftPopUI>();
                if (gift_pop_ui != null && gift_pop_ui.GetGiftId() == gift_id && gift_pop_ui.GetPlyGuid() == info.info.guid)
                {
                    gift_pop_ui.AddGiftNum();
                    TipItem tip_item = mLastGiftPop.GetComponent<TipItem>();
                    if (tip_item != null)
                    {
                        tip_item.ResetTime();
                    }
                    return;
                }
            }

            mLastGiftPop = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/liwumengyan/GiftPopUI", this.transform);
            if (mLastGiftPop == null)
            {
                return;
            }
            GiftPopUI giftpop = mLastGiftPop.GetComponent<GiftPopUI>();
            if (giftpop == null)
            {
                return;
            }
            giftpop.SetData(info, gift_id);
            Singleton<TipMgr>.singleton.InstanceItem(mLastGiftPop.GetComponent<TipItem>());
        }

        public void SendChangeGameMode()
        {
            // Sends the local game_mode. Other clients receive it through PlayerChangeGameMode,
            // which StartVideo reads.
            curPlayer.SendR("PlayerChangeGameMode", Player.Me.data.baseInfo.game_mode);
        }

        /// <summary>
        /// Stores the mode on the seat's info. StartVideo reads it the next time that seat speaks.
        /// </summary>
        public void PlayerChangeGameMode(int ply_pos, int mode)
        {
            BattlePlayerInfo info = GetPlayerInfo(ply_pos);
            if (info == null)
            {
                return;
            }
            info.info.game_mode = mode;
        }
        /// <summary>
        /// Only the room owner may remove a seat. Everyone else gets tip 50084 and no request is
        /// sent.
        /// </summary>
        void OnRemovePlayerClick(int pos)
        {
            if (mMyInfo.pos != mOwnerPos)
            {
                Singleton<TipMgr>.singleton.ShowItem(Singleton<ClientString>.singleton.GetClientString(50084));
                return;
            }
            if (curPlayer != null)
            {
                curPlayer.SendR("RemovePlayer", pos);
            }
        }
    }
}
