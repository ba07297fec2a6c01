/*
 * Phrase picker for sending built-up messages. CreateImp fills three button panels for the room:
 * one icon per WolfTalk table row, one number per seat, and one button for each Player table row
 * whose entry in the room is positive. Picking a phrase clears earlier picks and shows the number
 * or role panel as the row requires. The number pick may lead on to the role pick, and the last
 * pick needed sends talk_id, pos_id and ply_id. AddWolfTalk works the other way, building a text
 * line from received values.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Battles.Scenes;

namespace Game.UI
{
    public class WolfTalkUI : View
    {
        public Transform icon_panel;
        public Transform number_panel;
        public Transform role_panel;
        public Transform text_panel;
        public GameObject talk_back;
        /// <summary>
        /// Row of the chosen phrase; its number and role flags decide which picks are still needed.
        /// </summary>
        private WolfTalk_TableItem wt_res = null;
        private int talk_id = -1;
        /// <summary>
        /// -1 means not picked, and is sent as -1 when the phrase does not use that pick.
        /// </summary>
        private int pos_id = -1;
        private int ply_id = -1;

        protected override void CreateImp(object val)
        {
            // val must be a boxed int room ID; an unknown room leaves all panels empty.
            int room_id = (int)val;
            ServerListSysData room = Player.Me.GetRoomById(room_id);
            if (room == null)
                return;
            foreach (WolfTalk_TableItem v in TableMgr.singleton._WolfTalk_Table.getEnumerator())
            {
                GameObject wtbtn = resources.AddGameInstanceAsSubObject("UI/zhandou/WolfTalkIcon", icon_panel);
                if (wtbtn == null)
                    continue;
                WolfTalkIcon icon = wtbtn.GetComponent<WolfTalkIcon>();
                if (icon == null)
                    continue;
                icon.SetID(v.id);
                resources.LoadImage(icon.Icon, v.icon);
                icon.OnIconClick += OnIconClick;
            }

            // Seats are numbered from 1 up to player_count, and that number is the ID sent.
            for (int i = 1; i <= room.player_count; ++i)
            {
                GameObject wtbtn = resources.AddGameInstanceAsSubObject("UI/zhandou/WolfTalkNum", number_panel);
                if (wtbtn == null)
                    continue;
                WolfTalkIcon icon = wtbtn.GetComponent<WolfTalkIcon>();
                if (icon == null)
                    continue;
                icon.Pos.text = i.ToString();
                icon.SetID(i);
                icon.OnIconClick += OnNumberClick;
            }

            // Index i maps to Player table row i+1, and entries of zero or less are skipped.
            // Example: players[2] = 1 adds a button for row 3.
            for (int i = 0; i < room.players.Length; ++i)
            {
                if (room.players[i] <= 0)
                    continue;
                Player_TableItem pri = TableMgr.singleton._Player_Table.GetItemByID(i + 1);
                if (pri == null)
                    continue;
                GameObject wtbtn = resources.AddGameInstanceAsSubObject("UI/zhandou/WolfTalkRole", role_panel);
                if (wtbtn == null)
                    continue;
                WolfTalkIcon icon = wtbtn.GetComponent<WolfTalkIcon>();
                if (icon == null)
                    continue;
                icon.SetID(pri.id);
                resources.LoadImage(icon.Icon, pri.icon);
                icon.OnIconClick += OnRoleClick;
            }
        }

        void OnIconClick(int id)
        {
            talk_id = id;
            wt_res = TableMgr.singleton._WolfTalk_Table.GetItemByID(id);
            if (wt_res == null)
                return;
            pos_id = -1;
            ply_id = -1;
            // number is checked first: a row with both flags shows numbers, and OnNumberClick then
            // moves on to roles. A row with neither flag shows no panel and sends nothing.
            if(wt_res.number == 1)
            {
                number_panel.gameObject.SetActive(true);
                role_panel.gameObject.SetActive(false);
            }
            else if(wt_res.role == 1)
            {
                role_panel.gameObject.SetActive(true);
                number_panel.gameObject.SetActive(false);
            }
        }

        void OnNumberClick(int id)
        {
            pos_id = id;
            // With the role flag set, a role still has to be picked; otherwise this pick completes
            // the phrase and it is sent.
            if(wt_res.role == 1)
            {
                number_panel.gameObject.SetActive(false);
                role_panel.gameObject.SetActive(true);
            }
            else
            {
                //直接发送
                SendWolfTalk();
                number_panel.gameObject.SetActive(false);
                role_panel.gameObject.SetActive(false);
            }
        }

        void OnRoleClick(int id)
        {
            // Role is always the last pick, so the message is sent at once.
            ply_id = id;
            //发送
            SendWolfTalk();
            number_panel.gameObject.SetActive(false);
            role_panel.gameObject.SetActive(false);
        }

        void SendWolfTalk()
        {
            // Without a current scene nothing is sent, but the callers still hide the panels.
            if(SceneMgr.singleton.curScene != null)
            {
                SceneMgr.singleton.curScene.player.SendR("WolfTalk", talk_id, pos_id, ply_id);
            }
        }

        //添加狼使发言
        public void AddWolfTalk(int ply_pos, int talk_id, int target_id, int role_id)
        {
            // Unknown talk IDs are ignored.
            WolfTalk_TableItem wtt = TableMgr.singleton._WolfTalk_Table.GetItemByID(talk_id);
            if (wtt == null)
                return;

            //生成语句
            GameObject wtbtn = resources.AddGameInstanceAsSubObject("UI/zhandou/WolfTalkText", text_panel);
            if (wtbtn == null)
                return;
            Text text = wtbtn.GetComponent<Text>();
            if (text == null)
                return;

            // The role name stays empty when role_id has no row, for example -1 for a phrase
            // without a role.
            string _str = string.Empty;
            Player_TableItem pri = TableMgr.singleton._Player_Table.GetItemByID(role_id);
            if (pri != null)
            {
                _str = Singleton<ClientString>.singleton.GetClientString(pri.nameid);
            }

            // Arguments follow the row's flags: both flags give seat, target and role name; number
            // only leaves out the name; role only leaves out the target. A row with neither flag
            // leaves the line's default text but still shows the backdrop.
            if(wtt.number == 1 && wtt.role == 1)
            {
                text.text = Singleton<ClientString>.singleton.GetClientString(wtt.textid, ply_pos, target_id, _str);
            }
            else if (wtt.number == 1)
            {
                text.text = Singleton<ClientString>.singleton.GetClientString(wtt.textid, ply_pos, target_id);
            }
            else if(wtt.role == 1)
            {
                text.text = Singleton<ClientString>.singleton.GetClientString(wtt.textid, ply_pos, _str);
            }

            talk_back.SetActive(true);
        }
    }
}
