using System;
using UnityEngine;

namespace Game.Platform
{
    /// <summary>
    /// Routes login for this Android SDK through the Unity player's Java object. SdkInit,
    /// ChangeAccount, SdkLogin and OnEvent each call a Java method by name, and catch and log any
    /// exception so a failed native call does not reach the caller. Login results come back
    /// asynchronously, and this class never raises LoginCallBack itself. A PlayerPrefs integer
    /// under "androidfastlogin" decides whether the next SdkLogin asks for fast login;
    /// ClearFastLogin sets it to 0 to switch fast login off.
    /// </summary>
    public class PlatWelnodorAndroid : IPlatformSDK
    {
        const string FASTLOGIN = "androidfastlogin";
        public PlatWelnodorAndroid()
        {
        }

        /// <summary>
        /// Fixed to Android regardless of the device the code is running on.
        /// </summary>
        public SysType sysType
        {
            get
            {
                return SysType.Android;
            }
        }
		public override void ClearFastLogin ()
		{
            base.ClearFastLogin();
			// Storing 0 makes the next CanFastLogin return false.
			PlayerPrefs.SetInt (FASTLOGIN, 0);
		}


        /// <summary>
        /// A missing key or any nonzero value means true; only a stored 0 means false.
        /// </summary>
        bool CanFastLogin()
        {
            if (PlayerPrefs.HasKey(FASTLOGIN))
            {
                var fast = PlayerPrefs.GetInt(FASTLOGIN);
                if (fast == 0)
                    return false;
                else
                    return true;
            }
            return true;
        }

        public override void SdkInit(Platform_TableItem plat)
        {
            base.SdkInit(plat);
            // Call android sdk.
            Debug.LogFormat("PlatAndroidBase SdkInit start");
            try
            {
                // The base call runs first, so platform is already set even if the native call
                // throws.
                Singleton<AndroidMgr>.singleton.GetUnityPlayer().Call("SdkInit");
                Debug.LogFormat("PlatAndroidBase SdkInit end");
            }
            catch (System.Exception ex)
            {
                MyLog.LogError("SdkInit error!{0}", ex);
            }

        }

        public override void ChangeAccount()
        {
            Debug.LogFormat("PlatAndroidBase ChangeAccount start");
            try
            {
                // Call android sdk.
                Singleton<AndroidMgr>.singleton.GetUnityPlayer().Call("doSdkAccount");
                Debug.LogFormat("PlatAndroidBase ChangeAccount end");
            }
            catch (Exception ex)
            {
                MyLog.LogError("ChangeAccount error!{0}", ex);
            }

        }

        public override void SdkLogin()
        {
            Debug.LogFormat("PlatAndroidBase SdkLogin start");
            try
            {
                //登录不用检测是否同一个应用的用户
                var fast = CanFastLogin();
                // The key is removed after being read, so a ClearFastLogin disables fast login for
                // one SdkLogin only; later logins see no key and request fast login again.
                PlayerPrefs.DeleteKey(FASTLOGIN);
                // fast is passed as the second argument of the Java "SdkLogin" method.
                Singleton<AndroidMgr>.singleton.GetUnityPlayer().Call("SdkLogin", fast);

                Debug.LogFormat("PlatAndroidBase SdkLogin end");
            }
            catch (Exception ex)
            {
                MyLog.LogError("SdkLogin error!{0}", ex);
            }

        }

        public override void OnEvent(string _e, string p1)
        {
            Debug.LogFormat("PlatAndroidBase OnEvent");
            try
            {
                // Forwards the event name and parameter unchanged to the Java "OnEvent" method.
                Game.Platform.AndroidMgr.SafeCall(Singleton<AndroidMgr>.singleton.GetUnityPlayer(), "OnEvent", _e, p1);
                Debug.LogFormat("PlatAndroidBase OnEvent End");
            }
            catch (Exception ex)
            {
                MyLog.LogError("sdk OnEvent error!e:{0},p1:{1},error!{2}", _e, p1, ex);
            }
        }

        public override bool IsWechatInstalled()
        {
            // Always false on this platform.
            return false;
        }
    }

}
