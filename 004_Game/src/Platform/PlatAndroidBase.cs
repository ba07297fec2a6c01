/*
 * Forwards platform SDK requests on Android to the Unity player's Java object, taken from the
 * AndroidMgr singleton, by calling Java methods by name. Init, login and account switching call it
 * directly inside try blocks, so a failing Java call is only logged and never reaches the caller.
 * Event reporting and the WeChat check go through AndroidMgr.SafeCall instead.
 */
using UnityEngine;
using System;

namespace Game.Platform
{
    public class PlatAndroidBase : IPlatformSDK
    {
        public PlatAndroidBase()
        {

        }

        public SysType sysType { get { return SysType.Android; } }

        public override void SdkInit(Platform_TableItem plat)
        {
            // This runs outside the try block, so the base setup happens before the Java call, and
            // an exception from it reaches the caller instead of being logged.
            base.SdkInit(plat);
            Debug.LogFormat("PlatAndroidBase SdkInit start");
            try
            {
                Singleton<AndroidMgr>.singleton.GetUnityPlayer().Call("SdkInit", new object[] { });
                Debug.LogFormat("PlatAndroidBase SdkInit end");
            }
            catch (Exception e)
            {
                Debug.LogFormat("SdkInit error!{0}", e);
            }
        }
        public override void ChangeAccount()
        {
            Debug.LogFormat("PlatAndroidBase ChangeAccount start");
            try
            {
                // The Java method name here differs from this method's name, and the string must
                // match the Java side exactly.
                Singleton<AndroidMgr>.singleton.GetUnityPlayer().Call("doSdkAccount", new object[] { });
                Debug.LogFormat("PlatAndroidBase ChangeAccount end");
            }
            catch (Exception e)
            {
                Debug.LogFormat("SdkLogin error!{0}", e);
            }
        }
        public override void SdkLogin()
        {
            Debug.LogFormat("PlatAndroidBase SdkLogin start");
            try
            {
                Singleton<AndroidMgr>.singleton.GetUnityPlayer().Call("SdkLogin", new object[] { });
                Debug.LogFormat("PlatAndroidBase SdkLogin end");
            }
            catch (Exception e)
            {
                Debug.LogFormat("SdkLogin error!{0}", e);
            }
        }
        public override void OnEvent(string _e, string p1)
        {
            Debug.LogFormat("PlatAndroidBase OnEvent");
            try
            {
                // The event name and its single parameter go to Java as two string arguments, in
                // that order.
                AndroidMgr.SafeCall(Singleton<AndroidMgr>.singleton.GetUnityPlayer(), "OnEvent", new object[] { _e, p1 });
                Debug.LogFormat("PlatAndroidBase OnEvent End");
            }
            catch (Exception e)
            {
                Debug.LogFormat("sdk OnEvent error!e:{0},p1:{1},error!{2}", _e, p1, e);
            }
        }

        public override bool IsWechatInstalled()
        {
            return AndroidMgr.SafeCall<bool>(false, Singleton<AndroidMgr>.singleton.GetUnityPlayer(), "IsWechatInstalled");
        }
    }
}
