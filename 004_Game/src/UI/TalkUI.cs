/*
 * Control bar for the room lobby. It keeps the local PlayerObj and sends ready, start-match, voice
 * and log requests through it, swapping each button for its cancel counterpart. Getting ready has
 * a camera step: in game mode 1 without camera access, message box 40 offers to open the
 * permission settings. If the user accepts, Update checks the permission every 0.1 s, and once the
 * check returns true it opens box 41, whose OK or Cancel calls ChangeModel(1) or ChangeModel(2)
 * before the player readies.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Data;
using Game.Battles.Objects;
using static Game.MyLog;
using Game.Battles.Scenes;

namespace Game.UI
{
    public class TalkUI : UIItemWidget
    {
        public GameObject open_log;
        public GameObject close_log;
        public Animator anim;
        public GameObject start_btn;
        public GameObject cancel_start_btn;
        public GameObject ready_btn;
        public GameObject cancel_ready_btn;
        public GameObject invite_btn;
        public Text room_id;
        public Text password;
        public GameObject room_pwd_data;
        public Button log_btn;
        private BattleRecords mBattleRecord = null;
        private PlayerObj curPlayer = null;
        /// <summary>
        /// Holds the room ID and the password as a string, and is passed to the invite view.
        /// </summary>
        private RoomMessage room_msg = new RoomMessage();
        private View record_ui = null;

        ///设置战斗记录
        public void SetRecord(BattleRecords record)
        {
            mBattleRecord = record;
            if(mBattleRecord != null)
            {
                log_btn.interactable = true;
            }
            else
            {
                log_btn.interactable = false;
            }
        }

        ///设置自己
        public void SetPlayer(PlayerObj ply)
        {
            curPlayer = ply;
            ready_btn.SetActive(true);
            cancel_ready_btn.SetActive(false);
        }

        public void SetRoomData(bool is_create, int _id, int _password)
        {
            room_id.text = _id.ToString();
            password.text = _password.ToString();
            // The password panel is shown only when is_create is true; the ID and password are
            // stored either way.
            room_pwd_data.SetActive(is_create);
            room_msg.roomid = _id;
            room_msg.password = _password.ToString();
        }

        ////////////////////////////

        public void OnOpenLogClick()
        {
            if (mBattleRecord == null) return;
            // Kept so OnCloseLogClick can close this same view.
            record_ui = Singleton<UIMgr>.singleton.Open("BattleRecordUI", mBattleRecord);
            open_log.SetActive(false);
            close_log.SetActive(true);
        }

        public void OnCloseLogClick()
        {
            record_ui.Close();
            open_log.SetActive(true);
            close_log.SetActive(false);
        }

        public void OnTalkPressDown()
        {
            // The animation plays even without a player; only the network call needs one.
            anim.Play("microphone");
            if (curPlayer == null)
                return;
            curPlayer.SendR("PlayAudio");
        }

        public void OnTalkPressUp()
        {
            anim.Play("none");
            if (curPlayer == null)
                return;
            curPlayer.SendR("StopAudio");
        }

        /// <summary>
        /// Throttles the permission check: startCheck turns on when the user agrees to open
        /// permission settings, and lastTime keeps checks at least 0.1 s apart.
        /// </summary>
        float lastTime = 0;
        bool startCheck = false;
        public void Update()
        {
            if(startCheck && Time.time - lastTime > 0.1f)
            {
                lastTime = Time.time;
                bool isChanged = false;
                // Any exception from the check stops the checking for good, and isChanged stays
                // false.
                try
                {
                    isChanged = Game.Platform.PermissionTool.CheckCamera();
                }
                catch (System.Exception ex)
                {
                    MyLog.LogError.Invoke("SystemSetUI Update ex={0}", ex.Message);
                    startCheck = false;
                }
                // Once access is granted, checking stops and box 41 is opened; whatever result it
                // gives, the player is then readied.
                if(isChanged)
                {
                    startCheck = false;
                    MessgeBoxRequest req = new MessgeBoxRequest(41, true);
                    req.MessageBoxEvent += (MessgeBoxRequest.eEvent _event) =>
                    {
                        if (_event == MessgeBoxRequest.eEvent.eEventOK)
                        {
                            Player.Me.ChangeModel(1);
                        }
                        else if (_event == MessgeBoxRequest.eEvent.eEventCancel)
                        {
                            Player.Me.ChangeModel(2);
                        }

                        ReadyClick();
                    };
                    // Box 40 from OnReadyClick is closed and forgotten first, if it is still held.
                    if (perMsg != null)
                    {
                        perMsg.Close();
                        perMsg = null;
                    }
                    Singleton<MessageBoxMgr>.singleton.Open(req);
                }
            }
        }

        public void OnReadyClick()
        {
            if(curPlayer == null)
                return;
            // Only game mode 1 needs the camera; other modes, or mode 1 with access already
            // granted, ready at once.
            if(Player.Me.data.baseInfo.game_mode == 1 &&
                Game.Platform.PermissionTool.CheckCamera() == false)
            {
                // Box 40: OK starts the checks in Update and opens the permission settings; Cancel
                // switches to model 2 and readies. Any other result leaves the player not ready.
                MessgeBoxRequest req = new MessgeBoxRequest(40, true);
                req.MessageBoxEvent += (MessgeBoxRequest.eEvent _event) =>
                {
                    if(_event == MessgeBoxRequest.eEvent.eEventOK)
                    {
                        startCheck = true;
                        Game.Platform.PermissionTool.OnOpenPermissSet();
                    }
                    else if(_event == MessgeBoxRequest.eEvent.eEventCancel)
                    {
                        Player.Me.ChangeModel(2);
                        ReadyClick();
                    }
                };
                Singleton<MessageBoxMgr>.singleton.Open(req);
                // Remembered so Update can close it once the permission is detected.
                perMsg = req;
            }
            else
            {
                ReadyClick();
            }
        }

        /// <summary>
        /// Last step shared by both ready paths: sends BattleReady true and swaps in the
        /// cancel-ready button.
        /// </summary>
        void ReadyClick()
        {
            if (curPlayer == null)
                return;

            curPlayer.SendR("BattleReady", true);
            ready_btn.SetActive(false);
            cancel_ready_btn.SetActive(true);
        }

        public void OnCancelReadyClick()
        {
            if(curPlayer == null)
                return;
            curPlayer.SendR("BattleReady", false);
            ready_btn.SetActive(true);
            cancel_ready_btn.SetActive(false);
        }

        /// <summary>
        /// Sends BattleStartMatch true and shows the cancel-start button; OnCancelStartClick undoes
        /// both.
        /// </summary>
        public void OnStartClick()
        {
            if(curPlayer == null)
                return;
            curPlayer.SendR("BattleStartMatch", true);
            start_btn.SetActive(false);
            cancel_start_btn.SetActive(true);
        }

        public void OnCancelStartClick()
        {
            if(curPlayer == null)
                return;
            curPlayer.SendR("BattleStartMatch", false);
            start_btn.SetActive(true);
            cancel_start_btn.SetActive(false);
        }

        //邀请好友
        public void OnInviteClick()
        {
            Singleton<UIMgr>.singleton.Open("InviteFriendUI", room_msg);
        }

        /// <summary>
        /// Box 40 request still waiting for a permission result; null when none is pending.
        /// </summary>
        private MessgeBoxRequest perMsg = null;
    }

}
