/*
 * Stands in for the phone's Java side, the Android plugins the client calls through
 * AndroidJavaClass (Platform.cs): the Unity activity with its SDK, event and permission calls, the
 * chat SDK, local notifications and the photo picker, each a plain class with the methods the client
 * calls; the voice and video SDK is VideoService.cs. There is no chat service behind the chat SDK:
 * it takes each call and answers 0 (done). Each call but the get/has queries is printed as the
 * phone's log shows it and kept in calls. What the Java side sends back goes through
 * UnitySendMessage, which reaches the named GameObject's scripts at the next frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class JavaSide
    {
        public static readonly List<string> calls = new List<string>();
        static readonly Queue<string[]> sMessages = new Queue<string[]>();
        static readonly Dictionary<string, Type> sClasses = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(UnityPlayer) },
            { "com.welnodor.unitychat.UnityChatInterface", typeof(UnityChatInterface) },
            { "com.welnodor.unityvideo.UnityVideoInterface", typeof(UnityVideoInterface) },
            { "com.example.depushnotifi.Notifier", typeof(Notifier) },
            { "com.welnodor.screenshot.ScreenShot", typeof(ScreenShot) },
        };

        internal static Type Find(string className)
        {
            Type type;
            sClasses.TryGetValue(className, out type);
            return type;
        }

        internal static void Log(string className, string method, object[] args)
        {
            if (method.StartsWith("get", StringComparison.OrdinalIgnoreCase) || method.StartsWith("has"))
                return;
            string text = string.Format("{0}.{1}({2})", className.Substring(className.LastIndexOf('.') + 1), method, string.Join(", ", args));
            lock (calls) calls.Add(text);
            Console.WriteLine("java: " + text);
        }

        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            lock (sMessages) sMessages.Enqueue(new[] { objectName, methodName, message });
        }

        internal static void Deliver()
        {
            string[] m;
            while (true)
            {
                lock (sMessages)
                    if (!sMessages.TryDequeue(out m)) return;
                GameObject go = GameObject.Find(m[0]);
                if (go != null) go.SendMessage(m[1], m[2]);
            }
        }
    }

    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();
    }

    // The game's activity: SDK login and account switch answer through SDKCallBack (the user's
    // send); the settings page grants the camera and microphone.
    public class Activity
    {
        public void SdkInit() { }
        public void SdkLogin() { }
        public void SdkLogin(bool fast) { }
        public void doSdkAccount() { }
        public void OnEvent(string e, string p1) { }
        public bool IsWechatInstalled() { return false; }
        public void OpenPermissionSet() { Application.RequestUserAuthorization(UserAuthorization.WebCam | UserAuthorization.Microphone); }
    }

    public class UnityChatInterface
    {
        static readonly UnityChatInterface sInstance = new UnityChatInterface();
        public static UnityChatInterface getInstance() { return sInstance; }
        public void initChat(object activity) { }
        public int connect(string uid, string token) { return 0; }
        public int disConnect(bool isReceivePush) { return 0; }
        public int disableMessageAlertSound(bool disable) { return 0; }
        public int openConversation(string uid, string title, string bgcolor) { return 0; }
        public int removeConversation(string uid) { return 0; }
        public int sendMessage(string uid, string message, string roomid, string password) { return 0; }
        public int setUserInfo(string uid, string nickname, string photouri) { return 0; }
        public int totalUnReadCount() { return 0; }
        public int unReadCountJson() { return 0; }
    }

    public class Notifier
    {
        public static bool registerLocalNotification(object activity, long seconds, string body) { return true; }
        public static void clearLocalNotifications(object activity) { }
        public static void cancelAllLocalNotifications(object activity) { }
    }

    // The camera and the album give a blank grey picture of the size asked (a PGM image); the
    // user's pick comes back through PublCallback.ImageScreenShot, which fetches it with GetPhoto.
    public class ScreenShot
    {
        static byte[] sPhoto = new byte[0];
        public static void ScreenTakeCamera(object activity, int width, int height) { ScreenTakePhoto(activity, width, height); }
        public static void ScreenTakePhoto(object activity, int width, int height)
        {
            sPhoto = Encoding.ASCII.GetBytes(string.Format("P5 {0} {1} 255\n", width, height)).Concat(Enumerable.Repeat((byte)128, width * height)).ToArray();
        }
        public static byte[] GetPhoto() { return sPhoto; }
    }
}
