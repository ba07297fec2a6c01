/*
 * Chooses the login SDK for a platform id and creates the video and chat backends for the runtime
 * platform. Init reads the platform table row, picks an SDK class from the row's type and id,
 * calls the supplied callback, and then initializes the SDK and starts its login. curSDK exposes
 * the chosen SDK, and the native callback receiver writes login parameters into it.
 */
using System;
using UnityEngine;

namespace Game.Platform
{
    public class PlatformMgr : Singleton<PlatformMgr>
    {
        private IPlatformSDK platformSdk;



        public PlatformMgr()
        {
        }

        public void Init(int plat_id,System.Action callBack)
        {
            // An id missing from the table logs and returns before the callback runs, so callBack
            // is not invoked in that case.
            Platform_TableItem item = TableMgr.singleton.platform[plat_id];
            if (item == null)
            {
                MyLog.LogError("init Platform Error! not find platform {0}", plat_id);
                return;
            }
            // Type 0 selects the desktop SDK and type 3 the token-based one; other types are then
            // split by row id.
            if (item.plat_type == 0)
            {
                platformSdk = new PlatPC_DE();
            }
			else if (item.plat_type == 3)
			{
				platformSdk = new PlatDrabeVia ();
			}
            else
            {
            // Id 1 selects PlatWelnodorAndroid and id 3 PlatWeChatAndroid; any other id leaves the
            // field unchanged, so on a first call it stays null.
            switch (item.id)
                {
                 
                    case 1:
                        {
                            platformSdk = new PlatWelnodorAndroid();
                            break;
                        }
                    case 3: 
                        platformSdk = new PlatWeChatAndroid();
                        break;
                    default:
                        {
                            break;
                        }                  
                }
            }
            // The callback runs before the SDK null check and before SdkInit, so it also runs when
            // no SDK was chosen and cannot rely on login having started.
            callBack();

            if (platformSdk == null)
            {
                MyLog.LogError("init Platform Error! no sdk for platform {0}", plat_id);
                return;
            }

            // SdkInit must come first so the SDK has its platform row before SdkLogin uses it.
            platformSdk.SdkInit(item);

			platformSdk.SdkLogin();
        }

        public IPlatformSDK curSDK
        {
            get
            {
                return platformSdk;
            }
        }

        public IVideo CreateVideo()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                return new Game.Platform.PC.Video();
            }
            else
            {
                Game.Platform.Android.Video video = new Game.Platform.Android.Video();
                // Only the Android backend has Create called here; the desktop video is returned
                // as built.
                video.Create();
                return video;
            }
        }
       

		public IChat CreateChat()
		{
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
                return new Game.Platform.PC.Chat();
            Game.Platform.Android.Chat chat = new Game.Platform.Android.Chat();
            return chat;
		}
    }

}
