/*
 * Shows a team room. CreateImp takes the TeamData, and UpdateRoomData fills the room labels. It
 * builds one player icon per icon_list slot and one character icon per role the room config
 * allows, caching the player icons. Later server updates arrive through UpdatePlayerReady,
 * AddTeamPlayer and RemoveTeamPlayer, which edit team_data.players and then rebind the cached
 * icons in list order. The button handlers either send TeamStart or TeamExit and close, or open
 * RoomSetUI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class CreateRoomUI : View
    {
        public Text room_name;
        public Text room_id;
        public Text room_code;

        public Text player_count;
        /// <summary>
        /// Slot anchors; their count fixes how many player icons exist, since icons are only
        /// created in UpdateRoomData.
        /// </summary>
        public List<Transform> icon_list = new List<Transform>();
        public List<Transform> char_list = new List<Transform>();

        /// <summary>
        /// Icons created for icon_list, kept in slot order so UpdatePlayerIcon can rebind them
        /// without creating new ones.
        /// </summary>
        List<PlayerIcon> player_icons = new List<PlayerIcon>();

        TeamData team_data;

        protected override void CreateImp(object val)
        {
            team_data = val as TeamData;

            UpdateRoomData();
        }

        void UpdateRoomData()
        {
            if (team_data == null)
                return;

            // Room settings are looked up by the team's game_type; without them nothing is filled
            // in.
            ServerListSysData room_data = Player.Me.GetRoomById(team_data.game_type);
            if (room_data == null)
                return;

            room_id.text = team_data.id.ToString();
            room_code.text = team_data.code.ToString();

            player_count.text = "x" + room_data.player_count.ToString();

            // Players fill slots in list order, e.g. with 4 slots and 2 players, slots 0-1 show
            // players and slots 2-3 are cleared. The owner's name, matched by guid, becomes the
            // room title.
            for (int i = 0; i < icon_list.Count; ++i)
            {
                GameObject player_icon = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/PlayerIcon", icon_list[i]);
                // A failed instantiation stops the loop, so player_icons may hold fewer icons than
                // there are slots.
                if (player_icon == null)
                    break;
                PlayerIcon icon = player_icon.GetComponent<PlayerIcon>();
                if (icon == null)
                    break;

                player_icons.Add(icon);

                if (i < team_data.players.Count)
                {
                    icon.SetPlayerIcon(team_data.players[i].player_info);
                    if (team_data.players[i].player_info.guid == team_data.owner_id)
                    {
                        room_name.text = team_data.players[i].player_info.name;
                    }
                }
                else
                {
                    icon.ClearIcon();
                }
            }

            // room_data.players holds a count per role index; role i maps to table id i+1, and
            // roles with a count of 0 or less get no icon.
            for (int i = 0; i < room_data.players.Length && i < char_list.Count; ++i)
            {
                if (room_data.players[i] <= 0)
                    continue;

                Player_TableItem role_item = TableMgr.singleton._Player_Table.GetItemByID(i + 1);
                // A missing role entry ends the whole method, so later roles are not drawn.
                if (role_item == null)
                    return;

                GameObject char_icon = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/CharacterIconSmall", char_list[i]);
                if (char_icon == null)
                    break;
                CharIcon icon = char_icon.GetComponent<CharIcon>();
                if (icon == null)
                    break;
                icon.SetCharIcon(role_item.icon, room_data.players[i], role_item.nameid);
            }

        }

        public void OnStartClick()
        {
            // The window closes right after sending, without waiting for a reply.
            Player.Me.SendR("TeamStart");

            UIMgr.singleton.Close(window);
        }

        public void OnExieClick()
        {
            Player.Me.SendR("TeamExit");

            UIMgr.singleton.Close(window);
        }

        public void OnSetClick()
        {
            UIMgr.singleton.Open("RoomSetUI", null);
        }

        public void UpdatePlayerReady(Guid guid, bool ready)
        {
            // Each entry is read, has is_ready set when its guid matches, and is written back at
            // the same index.
            for (int i = 0; i < team_data.players.Count; ++i)
            {
                TeamPlayerSysData svrdata = team_data.players[i];
                if (svrdata.player_info.guid == guid)
                {
                    svrdata.is_ready = ready;
                }
                team_data.players[i] = svrdata;
            }
            UpdatePlayerIcon();
        }

        public void RemoveTeamPlayer(Guid guid)
        {
            // Only the first entry with the guid is removed; later players shift one slot left on
            // the next rebind.
            for (int i = 0; i < team_data.players.Count; ++i)
            {
                if (team_data.players[i].player_info.guid == guid)
                {
                    team_data.players.RemoveAt(i);
                    break;
                }
            }
            UpdatePlayerIcon();
        }

        public void AddTeamPlayer(TeamPlayerSysData info)
        {
            team_data.players.Add(info);
            UpdatePlayerIcon();
        }

        void UpdatePlayerIcon()
        {
            // Rebinds by index, so icons past the end of the player list are cleared.
            for (int i = 0; i < player_icons.Count; ++i)
            {
                if (i < team_data.players.Count)
                {
                    player_icons[i].SetPlayerIcon(team_data.players[i].player_info);
                }
                else
                {
                    player_icons[i].ClearIcon();
                }
            }
        }

        public void ExitRoom()
        {
            team_data = null;
            UIMgr.singleton.Close(window);
        }
    }
}
