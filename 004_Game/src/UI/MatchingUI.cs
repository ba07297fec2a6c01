/*
 * Shows a matchmaking team room: the room icon and mode, the characters the room allows, and one
 * slot per player with ready and owner marks. CreateImp takes a TeamData and builds the slots. The
 * ready, add and remove methods edit team_data.players and redraw every slot from it. Buttons send
 * TeamReady, TeamStart or TeamExit to the world server. For quick matching, FixedUpdate counts
 * wait_time down, plays countdown audio near the end and closes the view at zero. On destroy,
 * isAutoExitTeam decides whether the player is still removed from the team.
 */
using System;
using System.Collections.Generic;
using Game.Data;
using UnityEngine;
using UnityEngine.UI;
using Game.Messages;
using Game.Utilities;

namespace Game.UI
{
	public class MatchingUI:View
	{
		public Transform icon_grid;
		public Transform char_grid;
		public GameObject ready_btn;
		public GameObject exit_btn;
		public GameObject createteam_btn;
		public Text time_text;
		public RawImage room_icon;
		public Text room_mode;
		public Text room_number;
		public Text room_code;

		private int room_id = -1;
		private List<CharIcon> char_icon_list = new List<CharIcon>();
		private List<PlayerIcon> player_icon_list = new List<PlayerIcon>();

		private bool is_createteam = true;//创建队伍返回

		/// <summary>
		/// Stays true unless start, exit or quick matching clears it; while true, DestroyImp sends
		/// FormTeamRemovePlayer.
		/// </summary>
		private bool isAutoExitTeam = true; // 是否自动退出队伍

		private TeamData team_data;
		private bool is_ready;

		private float wait_time;
		private float pass_time;

		private bool isPlayerAudio;

		private TimeBaseMgr.IEventHandle playHandle;

		/// <summary>
		/// Counts wait_time down in whole seconds. Inside FixedUpdate, Time.deltaTime returns the
		/// fixed step, so at 0.02 s fifty calls make one second. The text then updates, and a lock
		/// sound plays while the ready button is still shown.
		/// </summary>
		void FixedUpdate()
		{
			if (wait_time > 0) {
				//倒计时
				pass_time += Time.deltaTime;
				if (pass_time >= 1) {
					pass_time -= 1;
					wait_time--;
					time_text.text = Singleton<ClientString>.singleton.GetClientString (10023,wait_time);
                    if (ready_btn.activeSelf)
                    {
                        Singleton<AudioManager>.singleton.PlayAudio(ClientAudioIdx.LOCK_TANK);
                    }
				}

				if (wait_time == 0) {
					Close ();
				}
			}
			// The countdown sound starts only once, when wait_time first falls into (0,
			// ready_time]; isPlayerAudio keeps it from being registered again.
			if (wait_time > 0 && wait_time <= TableMgr.singleton.values.ready_time && isPlayerAudio == false) {
				isPlayerAudio = true;
				PlayerAudio ();
			}

			if (wait_time <= 0) {
				ClosePlayerAudio ();
			}
		}

		private void ClosePlayerAudio()
		{
			if (playHandle != null) {
				playHandle.Cancle ();
				playHandle = null;
			}
		}

		private void PlayerAudio()
		{
			if (playHandle == null) {
				// The handle is kept so ClosePlayerAudio can cancel the event when time runs out
				// or the view is destroyed.
				playHandle = TimeMgr.singleton.AddEvent (1, time => {
					Singleton<AudioManager>.singleton.PlayAudio (ClientAudioIdx.COUNT_DOWN);
				});
			}
		}

		protected override void CreateImp (object val)
		{
			var data = val as TeamData;
			team_data = data;
			if (data == null) {
				return;
			}
			room_id = data.game_type;
			var room_info = Player.Me.GetRoomById (room_id);
			if (room_info == null) {
				return;
			}
			resources.LoadImage (room_icon, room_info.icon);
			if (room_info.game_mode == 1) {
				room_mode.text = Singleton<ClientString>.singleton.GetClientString (10015);
			} else if(room_info.game_mode == 2){
				room_mode.text = Singleton<ClientString>.singleton.GetClientString (10016);
			}

			// Index i of room_info.players maps to character table id i + 1, and a value above
			// zero lists that character; for example, {0, 2, 1} shows characters 2 and 3 with
			// values 2 and 1.
			for (int i = 0; i < room_info.players.Length; i++) {
				if (room_info.players [i] <= 0)
					continue;
				var char_info = TableMgr.singleton._Player_Table.GetItemByID (i + 1);
				if (char_info == null)
					continue;
				var obj = ResourceMgr.singleton.AddGameInstanceAsSubObject ("UI/Main/CharacterIconSmall", char_grid);
				if (obj == null)
					continue;
				var char_icon = obj.GetComponent<CharIcon> ();
				if (char_icon == null)
					continue;
				char_icon.SetCharIcon (char_info.icon,room_info.players[i],char_info.nameid);
			}

			// Creates room_info.player_count slots; failed loads are skipped, so the list can hold
			// fewer slots than the room size.
			for (int i = 0; i < room_info.player_count; i++) {
				var obj = ResourceMgr.singleton.AddGameInstanceAsSubObject ("UI/Main/PlayerIcon", icon_grid);
				if (obj == null){
					continue;
				}
				player_icon_list.Add (obj.GetComponent<PlayerIcon> ());
			}

			// Only the first team_data.players.Count slots are filled; the rest keep the prefab's
			// look.
			for (int i = 0; i < player_icon_list.Count; i++) {
				var p = player_icon_list[i];
				if (i >= team_data.players.Count) {
					continue;
				}
				p.SetPlayerIcon (team_data.players [i].player_info);
				p.SetReady (team_data.players [i].is_ready);
			}
		}

		public void UpdateJoinTeam()
		{
			exit_btn.SetActive (true);
			// Only the team owner gets the create-team button.
			if (team_data.owner_id == Player.Me.guid) {
				createteam_btn.SetActive (true);
			} else {
				createteam_btn.SetActive (false);
			}
			ready_btn.SetActive (false);
			room_number.text = Singleton<ClientString>.singleton.GetClientString (10027,team_data.id);
			room_code.text = Singleton<ClientString>.singleton.GetClientString (10028,team_data.code);

			#region 设置队长

			// Marks the owner on the first slot whose player guid matches owner_id, then stops.
			for (int i = 0; i < player_icon_list.Count; i++) {
				var p = player_icon_list[i];
				if (i >= team_data.players.Count) {
					continue;
				}
				if (team_data.owner_id == team_data.players [i].player_info.guid) {
					p.SetOwner (true);
					break;
				}
			}
			
			#endregion
		}

		public static void CloseMsg()
		{
			Singleton<MessageBoxMgr>.singleton.CloseMsg (MessageBoxEvent.Matching_PlayerCancelTeam);
			Singleton<MessageBoxMgr>.singleton.CloseMsg (MessageBoxEvent.Matching_Matching);
		}

		public bool PlayerIsOwner()
		{
			if (team_data.owner_id == Player.Me.guid) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 秒速匹配
		/// </summary>
		public void UpdateQuicklyTeamData(int time)
		{
			// Remaining seconds are the table maximum minus the time already spent, e.g. 30 - 5 =
			// 25; a positive value starts the FixedUpdate countdown.
			wait_time = TableMgr.singleton.values.create_room_start_ready_max_time - time;
			time_text.text = Singleton<ClientString>.singleton.GetClientString (10023, wait_time);
			time_text.gameObject.SetActive (true);
			exit_btn.SetActive (false);
			createteam_btn.SetActive (false);
			ready_btn.SetActive (true);
			is_createteam = false;
			room_number.text = Singleton<ClientString>.singleton.GetClientString (10027, "--");
			room_code.text = Singleton<ClientString>.singleton.GetClientString (10028, "--");

			// Cleared so that destroying this view no longer sends FormTeamRemovePlayer.
			isAutoExitTeam = false;
		}


		public void OnReadyClick()
		{
			Player.Me.SendToWorldPlayer("TeamReady", new object[] { Player.Me.guid, true });
			// Hiding the button also stops the per-second lock sound in FixedUpdate.
			ready_btn.SetActive(false);
        }

		public void OnStartClick()
		{
			isAutoExitTeam = false;

			Player.Me.SendToWorldPlayer("TeamStart", new object[] { Player.Me.guid });
		}

		public void OnExieClick()
		{
			// Cleared before sending TeamExit, so the close below doesn't also send
			// FormTeamRemovePlayer.
			isAutoExitTeam = false;

			Player.Me.SendToWorldPlayer("TeamExit", new object[] { Player.Me.guid });
			Singleton<UIMgr>.singleton.Close(window);
		}

		public void UpdatePlayerReady(Guid guid,bool ready)
		{
			// The matching entry is copied out, updated and stored back at the same index before
			// the slots are redrawn.
			for (int i = 0; i < team_data.players.Count; i++) {
				TeamPlayerSysData p = team_data.players [i];
				if (p.player_info.guid == guid) {
					p.is_ready = ready;
					team_data.players [i] = p;
					break;
				} else {
					team_data.players [i] = p;
				}
			}
			UpdatePlayerIcon ();
		}

		public void RemoveTeamPlayer(Guid guid)
		{
			for (int i = 0; i < team_data.players.Count; i++) {
				if (team_data.players [i].player_info.guid == guid) {
					// Removing shifts later players up one slot; UpdatePlayerIcon then clears the
					// freed last slot.
					team_data.players.RemoveAt (i);
					break;
				}
			}
			UpdatePlayerIcon();
		}

		public void AddTeamPlayer(TeamPlayerSysData info)
		{
			team_data.players.Add (info);
			UpdatePlayerIcon();
		}

		/// <summary>
		/// Redraws each slot by index from team_data.players and clears slots past its end, so any
		/// change to the list is shown in full.
		/// </summary>
		private void UpdatePlayerIcon()
		{
			for (int i = 0; i < player_icon_list.Count; i++) {
				if (i < team_data.players.Count) {
					player_icon_list [i].SetPlayerIcon (team_data.players [i].player_info);
					player_icon_list [i].SetReady (team_data.players [i].is_ready);
				}else{
					player_icon_list [i].ClearIcon ();
				}
			}
		}

		public void ExitRoom()
		{
			Singleton<UIMgr>.singleton.Close (window);
		}

		protected override void DestroyImp ()
		{
			base.DestroyImp ();
			#region 匹配中退出队伍
			// Only when no start, exit or quick match has cleared the flag does closing the view
			// remove the player from the team, by team id and own guid.
			if (isAutoExitTeam){
				if (team_data != null && Player.Me != null) {
					Player.Me.SendToWorldPlayer ("FormTeamRemovePlayer",team_data.id, Player.Me.data.baseInfo.guid);
				} 
			}
			
			#endregion

			team_data = null;
        }

		public override void Destroy ()
		{
			base.Destroy ();
            // Cancels the countdown sound event so it does not outlive the view.
            ClosePlayerAudio();
        }
    }
}
