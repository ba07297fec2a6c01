/*
 * Drives one seat's head icon in a match. The owning screen calls the Set methods to toggle
 * overlays such as dead, police, vote, ready, owner and role. Update counts down a speaking turn
 * started by SetTalk or PlayerOfflineTalk, drains whichever fill bar is active, and hides the
 * speech bubble at zero. SetPos stores the seat number and player data that OnClick and the menu
 * handlers need; until a PlayerInfo is given, those do nothing. Offline or departed players are
 * grayed with a lazily loaded grayscale material, and ResetIcon returns the seat to its default
 * look between uses.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Game.Data;

namespace Game.UI
{
    public class BattlePlayerIcon : UIItemWidget
    {
        // 头像
        public RawImage Icon;
        public RawImage Frame;
        public Text Pos;
        public RawImage Role;
        public RawImage Choose;
        public Image Dead;
        
        // 说话框
        public GameObject Talk;
        public Image TalkTime;
        public Image TalkOfflineTime;

        public GameObject Police;
        public GameObject Kill;
        public GameObject ApplyPolice;
        public GameObject Draw;
        public GameObject Vote;
        public Text VoteText;
        public GameObject Online;
        public GameObject RoleRoot;
        public GameObject GiveupPolice;
        public GameObject WaitTalk;

        public GameObject Menu;
        public GameObject Owner;
        public GameObject Ready;

        public GameObject KickPlayer;

        public delegate void OnBtnClick(int pos);
        /// <summary>
        /// Raised by OnClick with the seat number, but only for a living player when the menu path
        /// isn't taken.
        /// </summary>
        public event OnBtnClick OnIconClick;
        
        public delegate void OnOwnerClick(int pos);
        /// <summary>
        /// Raised by OnClick instead of OnIconClick when the menu is enabled and the seat holds
        /// another player; it fires even if that player is dead.
        /// </summary>
        public event OnOwnerClick OnOwnerIconClick;

        public delegate void OnRemovePlayerClick(int pos);
        public event OnRemovePlayerClick OnRemoveIconClick;

        /// <summary>
        /// Seat number passed to all three events; it stays -1 until SetPos runs.
        /// </summary>
        private int pos = -1;
        PlayerInfo info;

        /// <summary>
        /// Seconds left in the current speaking turn, counted down in Update. talk_max_time keeps
        /// the starting value so the ratio gives the fill: 6 of 15 seconds left gives 0.4.
        /// </summary>
        private float talk_time;
        private float talk_max_time;

        /// <summary>
        /// Mirrors SetDead; it blocks OnClick's normal event and keeps the Choose marker hidden.
        /// </summary>
        private bool dead;
        /// <summary>
        /// When true, OnClick routes clicks on other players to OnOwnerIconClick.
        /// </summary>
        private bool show_menu;

        Material mMat;
        /// <summary>
        /// Grayscale material, loaded on first access and cached in mMat; it stays null if the
        /// resource can't be loaded, so grayed icons fall back to the default material.
        /// </summary>
        Material mat
        {
            get
            {
                if (!mMat)
                {
                    var res = Singleton<_ResourceMgr>.singleton.ResourceLoad("Shader/UIGrayScaleMat");
                    if (res != null)
                    {
                        mMat = res.GetResObject() as Material;
                    }
                }
                return mMat;
            }
        }

        void Start()
        {
        }
        void Update()
        {
            // Only a timed turn counts down. A turn started with time 0 leaves talk_time at 0, so
            // the bubble stays until SetTalk(false).
            if (talk_time > 0)
            {
                talk_time -= Time.deltaTime;
                // Drains whichever of the two fill bars the last talk call made visible.
                if (TalkOfflineTime.gameObject.activeSelf)
                {
                    TalkOfflineTime.fillAmount = talk_time / talk_max_time;
                }
                else
                {
                    TalkTime.fillAmount = talk_time / talk_max_time;
                }
                // Only the bubble is hidden here; talk_time may end slightly below zero, which
                // keeps this block from running again.
                if (talk_time <= 0)
                {
                    Talk.SetActive(false);
                }
            }
        }

        public void SetPos(int _pos, PlayerInfo _info = null)
        {
            pos = _pos;
            info = _info;
            Pos.text = pos.ToString();
        }
        public void SetDead(bool is_dead)
        {
            dead = is_dead;
            Dead.gameObject.SetActive(is_dead);
        }

        public void SetShowMenu(bool show)
        {
            show_menu = show;
        }
        /// <summary>
        /// Showing the bubble restarts the timer at full, or shows an empty bar for an untimed
        /// turn, and switches to the online bar. SetTalk(false) only hides the bubble and leaves
        /// the timer as it is.
        /// </summary>
        public void SetTalk(bool talking, float time = 0)
        {
            Talk.SetActive(talking);
            if (talking)
            {
                talk_time = time;
                talk_max_time = time;

                if(time <= 0)
                {
                    TalkTime.fillAmount = 0;
                }
                else
                {
                    TalkTime.fillAmount = 1;
                }

                TalkTime.gameObject.SetActive(true);
                TalkOfflineTime.gameObject.SetActive(false);

                // 说话了就要重置下等待状态
                WaitTalk.SetActive(false);
            }
        }

        public void SetWaitTalk(bool wait)
        {
            WaitTalk.SetActive(wait);
        }
        /// <summary>
        /// Works like SetTalk but uses the offline bar, which always starts full, and it does not
        /// clear WaitTalk.
        /// </summary>
        public void PlayerOfflineTalk(bool talking, float time)
        {
            Talk.SetActive(talking);
            if (talking)
            {
                talk_time = time;
                talk_max_time = time;
                TalkOfflineTime.fillAmount = 1;
                TalkTime.gameObject.SetActive(false);
                TalkOfflineTime.gameObject.SetActive(true);
            }
        }

        public void SetPolice(bool up)
        {
            Police.SetActive(up);
        }
        public void SetGiveUpPolice(bool up)
        {
            GiveupPolice.SetActive(up);
        }
        public void SetDraw(bool up)
        {
            Draw.SetActive(up);
        }

        /// <summary>
        /// Dead seats never show the marker, whatever choose is. A null or empty icon clears the
        /// texture so an earlier marker image isn't shown again.
        /// </summary>
        public void SetChoose(bool choose, string icon = null)
        {
            if (dead)
            {
                Choose.gameObject.SetActive(false);
                return;
            }
            if (!string.IsNullOrEmpty(icon))
            {
                resources.LoadImage(Choose, icon);
            }
            else
            {
                Choose.texture = null;
            }
            Choose.gameObject.SetActive(choose);
        }
        /// <summary>
        /// Groups 1 and 2 load their images; any other value keeps whatever texture Role already
        /// had but still shows it.
        /// </summary>
        public void SetGroup(int group)
        {
            if (group == 1)
            {
                resources.LoadImage(Role, "Image/RoleIcon/haoren");
            }
            else if (group == 2)
            {
                resources.LoadImage(Role, "Image/RoleIcon/langren");
            }
            Role.gameObject.SetActive(true);
        }
        /// <summary>
        /// An unknown id returns before touching Role, so its image and visibility stay as they
        /// were.
        /// </summary>
        public void SetRole(int ply_id)
        {
            var ply_res = TableMgr.singleton._Player_Table.GetItemByID(ply_id);
            if (ply_res == null)
            {
                return;
            }
            resources.LoadImage(Role, ply_res.icon);
            Role.gameObject.SetActive(true);
        }

        /// <param name="pos">歸票位置</param>
        public void SetKill(int pos)
        {
            // Shows the vote badge with the given seat number; zero or a negative value hides it.
            if(pos > 0)
            {
                VoteText.text = pos.ToString();
                Vote.SetActive(true);
            }
            else
            {
                Vote.SetActive(false);
            }
        }

        public void SetOnline(bool is_online)
        {
            // Online is the offline marker, so it shows when is_online is false, together with the
            // grayscale material on Icon and Frame.
            Online.SetActive(!is_online);
            if (is_online)
            {
                Icon.material = null;
                Frame.material = null;
            }
            else
            {
                Icon.material = mat;
                Frame.material = mat;
            }
        }
        /// <summary>
        /// Grays the Dead overlay as well as Icon and Frame; Dead's material is cleared only by
        /// ResetIcon(true), not by SetOnline(true).
        /// </summary>
        public void SetLeave()
        {
            Online.SetActive(false);

            Icon.material = mat;
            Frame.material = mat;
            Dead.material = mat;
        }

        public void SetReady(bool ready)
        {
            // The owner never shows the ready mark, so SetOwner should come before SetReady.
            if (Owner.activeSelf)
            {
                return;
            }
            Ready.SetActive(ready);
        }
        /// <summary>
        /// Hides Ready for the owner; clearing ownership doesn't bring Ready back, which needs a
        /// fresh SetReady.
        /// </summary>
        public void SetOwner(bool owner)
        {
            Owner.SetActive(owner);
            if (owner)
            {
                Ready.SetActive(false);
            }
        }

        public void SetMainPlayer()
        {
            resources.LoadImage(Frame, "Image/HeadIcon/toushangzhezhao");
        }

        /// <summary>
        /// Acts as a toggle. An open menu is always closed, whatever show is, and a closed one
        /// opens only when show is true.
        /// </summary>
        public void SetMenu(bool show)
        {
            if(Menu.activeSelf)
            {
                Menu.SetActive(false);
            }
            else
            {
                Menu.SetActive(show);
            }
        }

        public void OnClick()
        {
            if (info == null)
                return;

            // The menu check comes before the dead check, so the menu can open on dead players.
            // Clicking one's own seat with the menu on falls through to the normal event.
            if (show_menu && info.guid != Player.Me.guid)
            {
                if (OnOwnerIconClick != null)
                {
                    OnOwnerIconClick(pos);
                }
                return;
            }

            if (dead)
            {
                return;
            }

            if (OnIconClick != null)
            {
                OnIconClick(pos);
            }  
        }

        public void OnRemoveClick()
        {
            if (OnRemoveIconClick != null)
            {
                OnRemoveIconClick(pos);
            }
        }

        public void OnAddFriendClick()
        {
            // The menu closes before any check. No request is sent when info.guid is already in
            // the friend list or the pending-apply list.
            Menu.SetActive(false);
            if (info == null || info.guid == Guid.Empty)
                return;
            if (Player.Me.friendDic.ContainsKey(info.guid) ||
                Player.Me.friend_Apply.ContainsKey(info.guid))
            {
                return;
            }
            Player.Me.SendToWorldFriend("ApplyFriend", Player.Me.guid, info.guid);
            Singleton<TipMgr>.singleton.ShowItem(
            Singleton<ClientString>.singleton.GetClientString(50081, info.name));
        }
        public void OnPlayerInfoClick()
        {
            Menu.SetActive(false);
            if (info == null || info.guid == Guid.Empty)
                return;
            Player.Me.SendToWorld("GetChatPlayerInfo", info.guid);
        }

        /// <summary>
        /// With empty set, this also loads the placeholder portrait and clears every gray material;
        /// otherwise the portrait and materials stay and only the overlays reset. Ready, Vote,
        /// Choose, Draw and WaitTalk are left as they are.
        /// </summary>
        public void ResetIcon(bool empty)
        {
            if (empty)
            {
                resources.LoadImage(Icon, "Image/HeadIcon/empty");
                Online.SetActive(false);
                Icon.material = null;
                Frame.material = null;
                Dead.material = null;
            }
            dead = false;
            show_menu = false;
            SetDead(false);
            Menu.SetActive(false);
            Owner.SetActive(false);
            Role.gameObject.SetActive(false);
            Talk.SetActive(false);
            Police.SetActive(false);
            ApplyPolice.SetActive(false);
        }
    }
}
