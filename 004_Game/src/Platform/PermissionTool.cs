/*
 * The device permissions video play needs: the camera, and for a video call the camera and the
 * microphone. OnOpenPermissSet leads the player to grant them: on Android the phone's settings
 * page (through the Java side), elsewhere the system's request.
 */
using UnityEngine;

namespace Game.Platform
{
    public static class PermissionTool
    {
        public static bool CheckCamera()
        {
            return Application.HasUserAuthorization(UserAuthorization.WebCam);
        }

        public static bool CheckVido()
        {
            return CheckCamera() && Application.HasUserAuthorization(UserAuthorization.Microphone);
        }

        public static void OnOpenPermissSet()
        {
            if (Application.platform == RuntimePlatform.Android)
                AndroidMgr.SafeCall(Singleton<AndroidMgr>.singleton.GetUnityPlayer(), "OpenPermissionSet");
            else
                Application.RequestUserAuthorization(UserAuthorization.WebCam | UserAuthorization.Microphone);
        }
    }
}
