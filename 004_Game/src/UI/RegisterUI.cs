/*
 * Player creation screen. The user pages through head icons from the table or uploads one, then
 * enters a name that is checked locally for length and blacklist. OnOkClick sends CreatePlayer and
 * adds a CreateCommand that holds a loading view until Player.Me exists. Server answers arrive as
 * CreatePlayerResult events, which set a tip or force a relogin and then cancel the command. The
 * command field also guards against sending twice; it is cleared on a result or when UpdateView
 * sees the command has ended.
 */
using UnityEngine;
using Game.Messages;
using Game.Platform;

namespace Game.UI{
	public class RegisterUI :View{
        [SerializeField]
        private UnityEngine.UI.RawImage headImg;
        [SerializeField]
        private UnityEngine.UI.InputField inputName;
        [SerializeField]
        private UnityEngine.UI.Text txtTip;

        /// <summary>
        /// Pending creation command; while non-null, OnOkClick refuses to send again.
        /// </summary>
        CreateCommand command;

        /// <summary>
        /// Loading handle for saving an uploaded image; it is closed before a new one opens and
        /// again in the save callback, so at most one is held.
        /// </summary>
        private LoadHandel load_hand;

		/// <summary>
		/// Command life cycle: OnStart opens a loading view, OnUpdate finishes the command once
		/// Player.Me is set, and OnEnd closes the loading view.
		/// </summary>
		public class CreateCommand : Game.Commands.BaseCommand{
            LoadHandel hand; 
            RegisterUI ui;
			/// <summary>
			/// Passes the table value client_max_connec_timeout to the base command.
			/// </summary>
			public CreateCommand():base((Game.Singleton<TableBaseMgr>.singleton.values.client_max_connec_timeout))
			{
			}
            protected override void OnStart()
            {
                hand = Singleton<LoadingUIMgr>.singleton.Open();
                base.OnStart();
            }

            void EventConnected(Game.NetObject.ClientNet net)
			{
				
			}
            
			protected override void OnUpdate(FrameTimer ft)
            {
                base.OnUpdate(ft);
                if (Game.Player.Me != null)
				{
					ToFinish();
                    return;
				}
            }

            protected override void OnEnd()
            {
                base.OnEnd();
                if (hand != null)
                {
                    hand.Close();
                    hand = null;
                }
            }
		}

        int curIconId = 1;

        /// <summary>
        /// Path of an uploaded icon; it stays empty until a save succeeds and is sent with every
        /// CreatePlayer.
        /// </summary>
        string customIcon = string.Empty;

        public void UploadIcon()
        {
            Singleton<UIMgr>.singleton.Open("UploadImage");
        }


        protected override void CreateImp(object val)
        {
            // Starts on a random table id rather than 1.
            curIconId = BaseRandom.Next(1,TableMgr.singleton._headIcon.itemCount);
			LoadImage(curIconId);
        }

		/// <summary>
		/// Icon ids run from 1 to itemCount and wrap: with 10 icons, Next from 10 goes to 1 and
		/// Last from 1 goes to 10.
		/// </summary>
		public void OnNextClick(){
			if(curIconId < TableMgr.singleton._headIcon.itemCount){
				++curIconId;
			}
			else{
				curIconId = 1;
			}
			LoadImage(curIconId);
		}
		public void OnLastClick(){
			if(curIconId <= 1){
				curIconId = TableMgr.singleton._headIcon.itemCount;
			}
			else{
				--curIconId;
			}
			LoadImage(curIconId);
		}
		public void OnOkClick()
        {
            string str = inputName.text;
            int count = StringHelper.ComputNameCharCount(str);
            // The bounds are inclusive, so a count equal to the minimum or maximum passes; tip
            // 30001 is also what the server's LengthError shows.
            if (count < Game.Singleton<TableBaseMgr>.singleton.values.player_name_min_length || count > Game.Singleton<TableBaseMgr>.singleton.values.player_name_max_length)
            {
                txtTip.text = Game.Singleton<ClientString>.singleton.GetClientString(30001);
				return;
            }
            if (NameCheckMgr.singleton.is_black(str))
            {
                txtTip.text = Game.Singleton<ClientString>.singleton.GetClientString(30002);
				return;
            }

            // A pending command means a request is in flight, so a second tap logs and returns
            // instead of sending another CreatePlayer.
            if (command != null)
            {
                MyLog.LogError("OnOkClick command != null");
                return;
            }
            // The command is added before the send so that its loading view covers the wait.
            command = GameMain.singleton.commands.AddCommand<CreateCommand>(new CreateCommand());
            ClientNetMgr.singleton.Send("CreatePlayer", this.inputName.text, customIcon,curIconId);
		}
		public void OnCancelClick()
        {
            Close();
		}

        void LoadImage(int id)
        {
            // An id with no table row leaves the current image unchanged.
            headIcon icon = TableMgr.singleton._headIcon[id];
            if (icon == null)
            {
                return;
            }
            resources.LoadImage(headImg, icon.path);
        }

        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);
            if (sevent == "RequestCreatePlayer")
            {
                // Resends the current name and icons without adding a command, so no loading view
                // or double-send guard applies on this path.
                ClientNetMgr.singleton.Send("CreatePlayer", this.inputName.text, customIcon,curIconId);
            }
            else if (sevent == "CreatePlayerResult")
            {
                eCreatePlayerResult result = (eCreatePlayerResult)obj;
                switch (result)
                {
                    // Success sets nothing here; CreateCommand finishes on its own once Player.Me
                    // exists.
                    case eCreatePlayerResult.Success:
                        {
                        }
                        break;
                    case eCreatePlayerResult.LengthError:
                        {
                            //错误的名字长度
                            txtTip.text = Game.Singleton<ClientString>.singleton.GetClientString(30001);
                        }
                        break;
                    case eCreatePlayerResult.HaveBlack:
                        {
                            //名字敏感字符
                            txtTip.text = Game.Singleton<ClientString>.singleton.GetClientString(30002);
                        }
                        break;
                    case eCreatePlayerResult.ServerIDEror:
                        {
                            // A server id error logs and restarts login through GameMain.ReLogin.
                            MyLog.LogError("login server error!to re login");
                            GameMain.singleton.ReLogin();
                        }
                        break;
                    case eCreatePlayerResult.SameName:
                        {
                            txtTip.text = Game.Singleton<ClientString>.singleton.GetClientString(30014);
                        }
                        break;
                    default:
                        {
                            // Unknown results reuse the blacklist tip 30002.
                            txtTip.text = Game.Singleton<ClientString>.singleton.GetClientString(30002);
                        }
                        break;
                }
                // Every result, Success included, cancels and clears the command so that Ok can be
                // pressed again.
                if (command != null)
                {
                    command.ToCancel();
                    command = null;
                }
            }
            else if (sevent == "ImageScreenShot")
            {
                byte[] data = obj as byte[];
                // Null or empty image data is ignored.
                if(data != null && data.Length > 0)
                {
                    if(load_hand != null)
                    {
                        load_hand.Close();
                        load_hand = null;
                    }
                    load_hand = Singleton<LoadingUIMgr>.singleton.Open();
                    // The callback closes the loading view and keeps the saved path on success. On
                    // failure it opens message box 22 and leaves customIcon unchanged.
                    Resource360StoreHelper.SetDate(headImg, data,delegate(bool ret, string path)
                    {
                        if(load_hand != null)
                        {
                            load_hand.Close();
                        }
                        load_hand = null;

                        if(ret)
                        {
                           customIcon = path;
                        }
                        else
                        {
                            Game.Singleton<MessageBoxMgr>.singleton.Open(new MessgeBoxRequest(22));
                        }
                    });
                }
            }
        }

        public override void UpdateView(FrameTimer ft)
        {
            base.UpdateView(ft);
            // Clears a command that ended without a result event, so that Ok works again.
            if (command != null && command.isEnd)
            {
                command = null;
            }
        }
	}
}
