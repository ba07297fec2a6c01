/*
 * Settings panel opened over a match, with the BattleMainUI passed as its create argument. Init
 * copies the current sound, role-display and game-mode state into its sliders and buttons. Each
 * click handler changes that state through GameMain, BattleMainUI or Player.Me and then reads it
 * back into the control. The exit button is enabled only once the local player is dead.
 */
using UnityEngine;
using Game.Platform;
using UnityEngine.UI;

namespace Game.UI
{
    public class BattleSystemUI : View
    {
        public Button VideoMode;
        public Button AudioMode;

        public Slider SoundSlider;
        public Slider RoleSlider;

        public Button exit_btn;

        BattleMainUI mBattleMainUI;
        protected override void CreateImp(object val)
        {
            // Any other argument leaves mBattleMainUI null, and Init then leaves every control at
            // its scene default.
            mBattleMainUI = val as BattleMainUI;
            
            Init();
        }

        void Init()
        {
            if (mBattleMainUI == null)
            {
                return;
            }

            UpdateGameMode();

            // The sliders serve as on/off switches: 1 is on, 0 is off.
            if (GameMain.singleton.audioOpen)
            {
                SoundSlider.value = 1;
            }
            else
            {
                SoundSlider.value = 0;
            }

            if (mBattleMainUI.ShowRole)
            {
                RoleSlider.value = 1;
            }
            else
            {
                RoleSlider.value = 0;
            }

            if (mBattleMainUI.mMyInfo.dead)
             {
                exit_btn.interactable = true;
            }
            else
            {
                exit_btn.interactable = false;
            }
        }

        public void OnClickSound()
        {
            GameMain.singleton.AudioToggle();
            if (GameMain.singleton.audioOpen)
            {
                SoundSlider.value = 1;
            }
            else
            {
                SoundSlider.value = 0;
            }
        }

        public void OnClickRole()
        {
            if (mBattleMainUI == null)
            {
                return;
            }
            // OnCloseRoleClick flips the role display. The slider is set from the resulting
            // ShowRole value instead of being toggled locally, so the two can't drift apart.
            mBattleMainUI.OnCloseRoleClick();
            if (mBattleMainUI.ShowRole)
            {
                RoleSlider.value = 1;
            }
            else
            {
                RoleSlider.value = 0;
            }
        }
        /// <summary>
        /// Logs in again instead of only leaving the match; it does nothing when the panel was
        /// opened without a BattleMainUI.
        /// </summary>
        public void OnQuitClick()
        {
            if (mBattleMainUI == null)
            {
                return;
            }
            GameMain.singleton.ReLogin();
        }

        public void OnModeClick(int type)
        {
            if (Player.Me.data.baseInfo.game_mode == type)
            {
                return;
            }

            // Mode 1 needs camera permission. Without it a message box shows and the mode stays as
            // it was; UpdateGameMode below refreshes the buttons either way.
            if(type == 1 && !PermissionTool.CheckCamera())
            {
                Singleton<MessageBoxMgr>.singleton.ShowReplaceMsgBox(42, false);
            }
            else
            {
                Player.Me.ChangeModel(type);
                mBattleMainUI.SendChangeGameMode();
            }

            UpdateGameMode();
        }

        /// <summary>
        /// The button for the current mode is disabled, so only a switch to the other mode can be
        /// clicked; any mode other than 1 counts as audio.
        /// </summary>
        void UpdateGameMode()
        {
            if (Player.Me.data.baseInfo.game_mode == 1)
            {
                VideoMode.interactable = false;
                AudioMode.interactable = true;
            }
            else
            {
                VideoMode.interactable = true;
                AudioMode.interactable = false;
            }
        }

        public void OnExitClick()
        {
            mBattleMainUI.OnExitClick();
        }
    }
}
