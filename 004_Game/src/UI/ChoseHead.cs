/*
 * Lets the player pick a head icon, either a preset from the head-icon table or an uploaded image.
 * CreateImp builds one PlayerIcon per table row and tracks the single selected one. OnOK sends the
 * preset id, while an ImageScreenShot event uploads the image bytes and sends back the returned
 * path. After the server replies, both paths update Player.Me, broadcast OnChangeIcon through
 * UIMgr, refresh chat info and close the view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class ChoseHead : View
	{
		public Transform iconRoot;
		public Button okButton;
        private LoadHandel load_hand;

		private PlayerIcon cur_icon;

        /// <summary>
        /// Selected preset id; -1 means nothing has been picked yet, and OnOK then does nothing.
        /// </summary>
        private int icon_id = -1;

		public ChoseHead()
		{
			
		}

		protected override void CreateImp (object val)
		{
			base.CreateImp (val);
			// Stays disabled until an icon is clicked, so OK can't be pressed with no choice made.
			okButton.interactable = false;

            foreach(var res in TableMgr.singleton._headIcon.items)
            {

                var icon_go = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/PlayerIcon", iconRoot);
                if (icon_go == null)
                {
                    continue;
                }
                var icon = icon_go.GetComponent<PlayerIcon>();
                if (icon)
                {
                    // Each click clears the Ready mark on the previous pick and marks this one, so
                    // at most one icon shows as selected; the lambda keeps this loop pass's icon
                    // and table row.
                    icon.onClick += () =>
                        {
                            if (cur_icon != null)
                            {
                                cur_icon.SetReady(false);
                                cur_icon = null;
                            }

                            cur_icon = icon;
                            icon.SetReady(true);
                            icon_id = res.id;

                            okButton.interactable = true;
                        };
                    icon.SetByIcon(res.id);
                }
            }
		}

        public void UploadIcon()
        {
            Singleton<UIMgr>.singleton.Open("UploadImage");
        }

		public override void OnEvent (string sevent, object obj)
		{
			base.OnEvent (sevent, obj);

            switch (sevent)
            {
                case "ImageScreenShot":
                    var data_buff = obj as byte[];

                    if (data_buff != null && data_buff.Length > 0)
                    {
                        // A loading screen left from an earlier upload is closed first, so
                        // load_hand only tracks one.
                        if (load_hand != null)
                        {
                            load_hand.Close();
                            load_hand = null;
                        }
                        load_hand = Singleton<LoadingUIMgr>.singleton.Open();
                        Resource360StoreHelper.SetDate(null, data_buff, (ret, path) =>
                        {
                            if (ret)
                            {
                                // Sending -1 with a path marks a custom uploaded icon, unlike
                                // OnOK, which sends a table id with an empty path.
                                Player.Me.SendR("SetIcon", -1, path).OnResult += (ret_v) =>
                                {
                                    Player.Me.baseInfo.customIcon = path;
                                    Singleton<UIMgr>.singleton.BoradCast("OnChangeIcon");
                                    Player.Me.UpdateChatInfo();

                                    this.Close();
                                };
                            }
                            else
                            {
                                Singleton<MessageBoxMgr>.singleton.Open(new MessgeBoxRequest(MessageBoxEvent.chose_head_upload_failed, false));
                            }
                            // The loading screen closes as soon as the upload callback runs, on
                            // success or failure, before the server has answered SetIcon.
                            if (load_hand != null)
                            {
                                load_hand.Close();
                            }
                            load_hand = null;
                        });
                    }
                    break;
            }
            
		}

		public void OnOK()
		{
			if (this.icon_id < 0) {
				return;
			}

			Player.Me.SendR ("SetIcon", this.icon_id, string.Empty).OnResult += (ret_v) => {
				Player.Me.baseInfo.icon_id = this.icon_id;
				Player.Me.baseInfo.customIcon = string.Empty;
				Singleton<UIMgr>.singleton.BoradCast("OnChangeIcon");
				Player.Me.UpdateChatInfo();
				this.Close ();
			};
		}

        protected override void DestroyImp()
        {
            base.DestroyImp();
            // Closes a loading screen that is still open if the view is destroyed mid-upload.
            if(load_hand != null)
            {
                load_hand.Close();
                load_hand = null;
            }
        }
	}
}
