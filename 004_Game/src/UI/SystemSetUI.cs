/*
 * Settings screen. The sound slider mirrors GameMain.audioOpen as 1 or 0, quitting calls ReLogin,
 * and the mode buttons call Player.Me.ChangeModel. Choosing mode 1 without camera permission shows
 * message 38, whose OK opens the permission settings and starts polling in Update. Once the
 * permission is found, polling stops and message 39 offers the switch.
 */
using Game.UI;
using UnityEngine;
using Game.Platform;

namespace Game.UI{
	public class SystemSetUI:View
    {
		public UnityEngine.UI.Button VideoMode;
		public UnityEngine.UI.Button AudioMode;

        public UnityEngine.UI.Slider SoundSlider;

		/// <summary>
		/// Polling state: startCheck turns polling on, and lastTime keeps checks more than 0.1
		/// seconds apart.
		/// </summary>
		float lastTime = 0;
		bool startCheck = false;
        /// <summary>
        /// Message box opened by OnModeClick; Update closes it once the permission is found.
        /// </summary>
        MessgeBoxRequest perMsg;

		protected override void CreateImp(object val)
        {
			Init();

        }

		void Init(){

			UpdateGameMode();

			if(GameMain.singleton.audioOpen)
			{
				SoundSlider.value = 1;
			}
			else
			{
				SoundSlider.value = 0;
			}
		}

		public void OnClickSound()
		{
			GameMain.singleton.AudioToggle();

			if(GameMain.singleton.audioOpen)
			{
				SoundSlider.value = 1;
			}
			else
			{
				SoundSlider.value = 0;
			}
		}

		public void OnQuitClick()
        {
			GameMain.singleton.ReLogin();
		}


        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);
            switch (sevent) {

				case "ChangeModel":
					{
						UpdateGameMode();
					}
					break;
            }
        }

		public void Update(){
			if (startCheck && Time.time - lastTime > 0.1f) {
				lastTime = Time.time;

				// If the check throws, polling stops and hascameraPer stays false, so no message
				// appears.
				bool hascameraPer = false;

				try{
					hascameraPer = PermissionTool.CheckCamera();
				}
				catch (System.Exception e){
					MyLog.LogError ("SystemSetUI Update ex={0}", e.Message);
					startCheck = false;
				}
				// Once the permission is granted, polling stops and the earlier box is closed.
				// Message 39 then asks again, and only its OK switches to mode 1.
				if (hascameraPer) {
					startCheck = false;
					MessgeBoxRequest request = new MessgeBoxRequest (39, true);
					request.MessageBoxEvent += (MessgeBoxRequest.eEvent _event) => {
					switch(_event)
					{
						case MessgeBoxRequest.eEvent.eEventOK:
							Player.Me.ChangeModel(1);
							break;
						}
					} ;
					if (perMsg != null) {
						perMsg.Close ();
						perMsg = null;
					}
					Singleton<MessageBoxMgr>.singleton.Open (request);
				}
			}
		}

        public void OnModeClick(int type)
        {
           
            // Choosing the current mode does nothing.
            if (Player.Me.data.baseInfo.game_mode == type)
            {
                return;
            }

			if (type == 1) {
				if (!PermissionTool.CheckCamera ()) {
					MessgeBoxRequest request = new MessgeBoxRequest (38, true);
					request.MessageBoxEvent += (MessgeBoxRequest.eEvent _event) => {
						switch (_event) {
						case MessgeBoxRequest.eEvent.eEventOK:
							startCheck = true;
							PermissionTool.OnOpenPermissSet ();
							break;	
						}
					} ;
					Singleton<MessageBoxMgr>.singleton.Open (request);
					perMsg = request;
				} else {
					Player.Me.ChangeModel (type);
				}
				return;
			}

			Player.Me.ChangeModel(type);
        }

        void UpdateGameMode()
        {
            if (!VideoMode || !AudioMode)
            {
                return;
            }

            // In mode 1 VideoMode is disabled and AudioMode enabled, and any other mode reverses
            // them; unassigned buttons skip this update.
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
	}
}
