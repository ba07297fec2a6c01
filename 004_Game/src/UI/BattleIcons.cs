/*
 * Drives the row of player seat icons in a battle. Seat numbers are 1-based and map to icon_list
 * index pos-1, and each setter walks every icon, so at most one seat shows a talk, police, owner
 * or menu marker. Skill targeting works in two steps. SetChoose loads the skill row, resets the
 * restrictions and icons, and bumps confirm_ver. OnClick then filters the tapped seat through
 * those restrictions, marks it as the single selection, and either sends UseSkill at once or
 * defers it to the ChooseUI right button.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Battles.Datas;
using Game.Battles.Scenes;


namespace Game.UI
{
    public class BattlePlayerInfo
    {
        /// <summary>
        /// Every read-only property below reads through this reference, so it must be assigned
        /// before info, pos, ply_id or dead are read, or the read throws.
        /// </summary>
        public PlayerBattleAsyncData data;
        public Game.Data.PlayerInfo info
        {
            get
            {
                return data.info;
            }
        }
        public int pos
        {
            get {
                return data.pos;
            }
        }
        public int ply_id
        {
            get
            {
                return data.ply_id;
            }
        }
        public bool dead
        {
            get
            {
                return data.dead;
            }
        }
        public BattlePlayerIcon icon;
        public bool police;
    }

    public class BattleIcons : MonoBehaviour
    {

        /// <summary>
        /// Gate for OnClick. SetChoose turns it on only when it is given a skill id of zero or
        /// above.
        /// </summary>
        bool choose;
        public List<Transform> pos_list = new List<Transform>();
        public List<BattlePlayerIcon> icon_list = new List<BattlePlayerIcon>();
        public ChooseUI choose_ui;

        /// <summary>
        /// Seat that may not be picked for the current skill. The value -1 leaves every seat
        /// pickable, since seats start at 1.
        /// </summary>
        int not_choose_pos = -1;
        /// <summary>
        /// When non-empty, OnClick accepts only the seats in this list; an empty list means no
        /// whitelist. SetChoosePos stores the caller's list object itself, so a later SetChoose
        /// clears the caller's list too.
        /// </summary>
        List<int> choose_list = new List<int>();

        Skill_TableItem skill_res;

        /// <summary>
        /// Local player's seat. OnClick compares it to the clicked seat to block skills whose
        /// self_use is 0.
        /// </summary>
        int my_pos = -1;
        /// <summary>
        /// Seat last accepted by OnClick. A deferred confirm handler reads this field when it
        /// fires, so it sends the latest picked seat rather than the seat it was created for.
        /// </summary>
        int opt_pos = -1;
        /// <summary>
        /// Version counter for confirm handlers. Every SetChoose and every deferred OnClick
        /// increments it, and a handler sends only if the value it captured still matches.
        /// </summary>
        int confirm_ver = 0;

        void Start()
        {
        }

        void Update()
        {
        }

        public void SetPlayerPos(int pos)
        {
            this.my_pos = pos;
        }

        public void PlayerTalk(int pos, float time)
        {
            // Turns on the talk timer for seat pos and clears it on every other icon, so only one
            // seat shows as speaking. For example, pos 3 lights icon_list[2]. A pos of 0 or one
            // beyond the list clears all icons.
            for (int i = 0; i < icon_list.Count; i++)
            {
                if (i == pos - 1)
                {
                    icon_list[i].SetTalk(true, time);
                }
                else
                {
                    icon_list[i].SetTalk(false, 0);
                }
            }
        }


        public void PlayerOfflineTalk(int pos, float time)
        {
            for (int i = 0; i < icon_list.Count; i++)
            {
                if (i == pos - 1)
                {
                    icon_list[i].PlayerOfflineTalk(true, time);
                }
                else
                {
                    icon_list[i].PlayerOfflineTalk(false, 0);
                }
            }
        }

        public void PlayerTalkEnd()
        {
            for (int i = 0; i < icon_list.Count; i++)
            {
                icon_list[i].SetTalk(false, 0);
            }
        }

        /// <summary>
        /// Unlike the timed overload, only the icon for pos is touched; the other seats keep their
        /// state.
        /// </summary>
        public void PlayerTalk(int pos, bool show)
        {
            for (int i = 0; i < icon_list.Count; i++)
            {
                if (i == pos - 1)
                {
                    icon_list[i].SetTalk(show);
                }
            }
        }

        public void PlayerWaitTalk(int pos, bool show)
        {
            for (int i = 0; i < icon_list.Count; i++)
            {
                if (i == pos - 1)
                {
                    icon_list[i].SetWaitTalk(show);
                }
            }
        }

        /// <summary>
        /// Marks pos as police and clears the flag on every other seat. It also clears the give-up
        /// police marker on all seats, pos included.
        /// </summary>
        public void PlayerPolice(int pos)
        {
            for (int i = 0; i < icon_list.Count; i++)
            {
                if (i == pos - 1)
                {
                    icon_list[i].SetPolice(true);
                }
                else
                {
                    icon_list[i].SetPolice(false);
                }
                icon_list[i].SetGiveUpPolice(false);
            }
        }


        public void PlayerOwner(int pos)
        {
            // Sets the owner flag on seat pos only. A pos outside 1..Count clears the flag
            // everywhere.
            for (int i = 0; i < icon_list.Count; i++)
            {
                if (i == pos - 1)
                {
                    icon_list[i].SetOwner(true);
                }
                else
                {
                    icon_list[i].SetOwner(false);
                }
            }
        }
        //选择技能
        public void SetChoose(int skill, int not_pos = -1)//-1为没有
        {
            // A negative skill id switches selection off, but the table lookup, reset and version
            // bump below still run.
            SetChoose(skill >= 0);

            skill_res = TableMgr.singleton._Skill_Table.GetItemByID(skill);

            choose_list.Clear();
            this.not_choose_pos = not_pos;
            // Bumping the version invalidates any confirm handler still attached to the right
            // button from an earlier choice.
            confirm_ver++;

            ResetIcon();

        }
        public void SetChoose(bool _choose)
        {
            choose = _choose;
        }

        public void SetChoosePos(List<int> pos_list)
        {
            this.choose_list = pos_list;
        }

        /// <summary>
        /// Clears the selection, the kill marker (-1) and the menu on every icon. SetChoose calls
        /// it so that a new choice starts with no seat highlighted.
        /// </summary>
        public void ResetIcon()
        {
            for (int i = 0; i < icon_list.Count; i++)
            {
                icon_list[i].SetChoose(false);
                icon_list[i].SetKill(-1);
                icon_list[i].SetMenu(false);
            }
        }

        public void RoleIcon(bool show)
        {
            for (int i = 0; i < icon_list.Count; i++)
            {
                icon_list[i].RoleRoot.SetActive(show);
            }
        }

        /// <summary>
        /// Keeps the police marker only on seat police (1-based) and clears the draw and give-up
        /// markers on all seats. Passing 0, or a number outside the seats, clears police
        /// everywhere.
        /// </summary>
        public void ClearApplyPolice(int police)
        {
            for (int i = 0; i < icon_list.Count; i++)
            {
                if (i + 1 != police)
                {
                    icon_list[i].SetPolice(false);
                }
                icon_list[i].SetDraw(false);
                icon_list[i].SetGiveUpPolice(false);
            }
        }

        //选中
        public void OnClick(int pos)
        {
            // Each guard below ignores the click without feedback. skill_res must be checked for
            // null before its fields are read.
            if (!choose)
            {
                return;
            }

            if (not_choose_pos == pos)
            {
                return;
            }

            if (choose_list.Count > 0 && !choose_list.Contains(pos))
            {
                return;
            }


            if (skill_res == null)
            {
                return;
            }

            if (skill_res.self_use == 0 && pos == my_pos)
            {
                return;
            }

            //验证技能发动对象
            if (skill_res.id == 2)//2为治疗药水
            {
                // The potion target must be a seat whose Role object is hidden; a click on a seat
                // with a visible Role is ignored. Seats outside icon_list pass this check.
                int dead_pos = pos - 1;
                if (dead_pos >= 0 && dead_pos < icon_list.Count)
                {
                    if (icon_list[dead_pos].Role.gameObject.activeSelf)
                    {
                        return;
                    }
                }
            }
            else if (skill_res.id == 7)//7为终止警察竞选
            {
                // Only a seat currently showing its Police marker can be targeted.
                if (!icon_list[pos - 1].Police.gameObject.activeSelf)
                {
                    return;
                }
            }

            //单选
            for (int i = 0; i < icon_list.Count; i++)
            {
                if (i == pos - 1)
                {
                    icon_list[i].SetChoose(true, skill_res.target);
                }
                else
                {
                    icon_list[i].SetChoose(false);
                }
            }

            choose_ui.EnableRightButton(true);
            opt_pos = pos;
            // With confirm set to 1, the send waits for the right button. Handlers pile up on
            // OnRightBtnClick, but each one captures the version at the moment it is added. For
            // example, two clicks leave handlers holding 5 and 6 while confirm_ver is 6, so only
            // the second one sends, and it sends opt_pos.
            if (choose_ui != null && choose_ui.ui_res != null && choose_ui.ui_res.confirm == 1)
            {
                int ver = ++confirm_ver;
                choose_ui.OnRightBtnClick += delegate
                {
                    if (ver == confirm_ver)
                    {
                        SendUseSkill(opt_pos);
                    }
                };
            }
            else
            {
                // Without a confirm step, the skill goes out on the first accepted click.
                SendUseSkill(opt_pos);
            }

        }

        //玩家菜单
        public void OnOwnerClick(int pos)
        {
            // Opens the menu on the tapped seat and closes it on every other seat, so at most one
            // menu is open.
            for (int i = 0; i < icon_list.Count; i++)
            {
                if (i == pos - 1)
                {
                    icon_list[i].SetMenu(true);
                }
                else
                {
                    icon_list[i].SetMenu(false);
                }
            }
        }




        /// <summary>
        /// Sends UseSkill with the skill id and the 1-based seat through the current scene's
        /// player. Nothing is sent when no scene is active.
        /// </summary>
        void SendUseSkill(int pos)
        {
            var scene = Singleton<SceneMgr>.singleton.curScene;
            if (scene != null)
            {
                scene.player.SendR("UseSkill", skill_res.id, pos);
            }
        }

    }
}
