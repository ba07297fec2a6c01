/*
 * One player slot widget that shows a head image, a name, a ready mark and an owner mark, and
 * routes clicks either to onClick subscribers or to a chat info request for the stored player.
 */
using System;
using Game.Data;
using Game.Messages;

using UnityEngine;
using UnityEngine.UI;


namespace Game.UI
{
	public class PlayerIcon : UIItemWidget
	{
		public RawImage Icon;
		public Text Name;
		public GameObject Ready;
		public GameObject Owner;

		/// <summary>
		/// Set only by the BattleRecordPlayer overload of SetPlayerIcon; OnClick uses its guid.
		/// </summary>
		private BattleRecordPlayer player_info;

		public event Action onClick;

		public void SetPlayerIcon(PlayerInfo info)
		{
			if (info == null) {
				return;
			}
			Resource360StoreHelper.GetIconTexure(Icon,info.icon_id,info.customIcon);
			if (Name) {
				Name.text = info.name;
			}
		}

		public void SetPlayerIcon(BattleRecordPlayer info)
		{
			if (info == null) {
				return;
			}
			player_info = info;
			Resource360StoreHelper.GetIconTexure(Icon,info.icon_id,info.customIcon);
			if (Name) {
				Name.text = info.name;
			}
		}

        public void SetByIcon(int icon_id)
        {
            // Loads the head-icon table's image for a preset id and blanks the name; an unknown id
            // leaves the slot unchanged.
            headIcon item =  TableMgr.singleton._headIcon.GetItemByID(icon_id);
            if (item == null)
            {
                return;
            }
            resources.LoadImage(Icon, item.path);
            if (Name)
            {
                Name.text = string.Empty;
            }
        }

		public void SetReady (bool is_ready)
		{
			if (Ready) {
				Ready.SetActive (is_ready);
			}
		}

		public void OnClick ()
		{
			// Subscribers such as ChoseHead replace the default click; the chat info request runs
			// only when no one has subscribed and a non-empty guid is stored.
			if(this.onClick != null)
			{
				this.onClick();
				return;
			}

			if (this.player_info != null && this.player_info.guid != Guid.Empty) {
				Player.Me.SendToWorld ("GetChatPlayerInfo", this.player_info.guid);
			}
		}

		public void SetOwner(bool is_owner)
		{
			if (Owner) {
				Owner.SetActive (is_owner);
			}
		}

		public void ClearIcon()
		{
			Name.text = string.Empty;
			resources.LoadImage(Icon,"Image/HeadIcon/empty");
			if (Ready) {
				Ready.SetActive (false);
			}
		}
	}
}
