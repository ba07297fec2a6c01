/*
 * Picture picker view. Its two buttons call ScreenTakeCamera or ScreenTakePhoto on an Android Java
 * class through AndroidMgr.SafeCall, passing the Unity player and 128, 128. The view closes on an
 * ImageScreenShot event, the same event from which RegisterUI reads the picture bytes.
 */
using UnityEngine;
using Game.UI;
using Game.Messages;
using Game.Platform;
using System.Runtime.InteropServices;

namespace Game.UI{
	public class UploadImage : View {

        [DllImport("__Internal")]
        private static extern void _iosOpenPhotoAlbums_allowsEditing();
        [DllImport("__Internal")]  
        private static extern void _iosOpenCamera_allowsEditing ();


		public UploadImage(){
		}

		public void UploadIconCamera(){
			MyLog.Log ("UploadIconCamera");
            AndroidJavaObject jo = Game.Singleton<AndroidMgr>.singleton.GetUnityPlayer();
            AndroidJavaClass jc = new AndroidJavaClass("com.welnodor.screenshot.ScreenShot");
            MyLog.Log("UploadIconCamera ScreenTakeCamera");
            if(AndroidMgr.SafeCall(jc, "ScreenTakeCamera", jo,128,128))
            {

            }
		}

		public void UploadIconFile(){
            MyLog.Log("UploadIconFile");
            AndroidJavaObject jo = Game.Singleton<AndroidMgr>.singleton.GetUnityPlayer();
            AndroidJavaClass jc = new AndroidJavaClass("com.welnodor.screenshot.ScreenShot");
            MyLog.Log("UploadIconFile ScreenTakePhoto");
            if (AndroidMgr.SafeCall(jc, "ScreenTakePhoto", jo,128,128))
            {

            }
        }

        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);
            switch (sevent)
            {
                // Closes once an image arrives, whichever button started the pick.
                case "ImageScreenShot":
                    {
                        Close();
                    }
                    break;
            }
        }




    }
}
