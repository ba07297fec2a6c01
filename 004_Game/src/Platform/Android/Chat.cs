/*
 * Forwards chat operations to an Android Java chat interface through AndroidMgr.SafeCall, so a
 * failed or missing Java call is logged and answered with a fallback value instead of throwing.
 * Every method goes through the lazily created chatObj, which fetches the Java singleton and
 * initializes it with the current Unity activity on first use.
 */
using UnityEngine;
using Random = System.Random;

namespace Game.Platform.Android
{
    public class Chat : IChat
    {
        /// <summary>
        /// Static, so all Chat instances share one Java object; it stays null until getInstance
        /// succeeds.
        /// </summary>
        private static AndroidJavaObject obj = null;

        private static AndroidJavaObject chatObj
        {
            get
            {
                // If getInstance fails, obj stays null and both getInstance and initChat are
                // retried on the next access; meanwhile each SafeCall below sees a null object and
                // returns -1000111 without calling Java.
                if(obj == null)
                {
                    var _class = AndroidMgr.singleton.GetAndroidClass("com.welnodor.unitychat.UnityChatInterface");
                    obj = AndroidMgr.SafeCall<AndroidJavaObject>(null, _class, "getInstance");
                    // initChat runs only on the access that created obj, before any other call
                    // reaches the Java object.
                    AndroidMgr.SafeCall(obj, "initChat", AndroidMgr.singleton.GetUnityPlayer());
                }
                return obj;
            }
        }

        public override void Connect(string uid, string token)
        {
            MyLog.Log("Connect {0}", uid);
            var chatResult = AndroidMgr.SafeCall<int>(-1000111, chatObj, "connect", uid, token);
        }

        public override void DisableMessageAlertSound(bool disable)
        {
            MyLog.Log("disableMessageAlertSound");
            AndroidMgr.SafeCall<int>(-1000111, chatObj, "disableMessageAlertSound", disable);
        }

        public override void Disconnect(bool isReceivePush)
        {
            MyLog.Log("Disconnect ");
            var chatResult = AndroidMgr.SafeCall<int>(-1000111, chatObj, "disConnect", isReceivePush);
        }

        public override void OpenConversation(string uid, string title, string bgcolor)
        {
            MyLog.Log("OpenConversation ");
            var chatResult = AndroidMgr.SafeCall<int>(-1000111, chatObj, "openConversation", uid, title, bgcolor);
        }

        public override void RemoveConversation(string uid)
        {
            MyLog.Log("RemoveConversation");
            AndroidMgr.SafeCall<int>(-1000111, chatObj, "removeConversation", uid);
        }

        /// <summary>
        /// roomid and password travel with the message; Player.OnMessageClick expects a clicked
        /// message to carry these same two fields as JSON.
        /// </summary>
        public override void SendMsg(string uid, string message,string roomid,string password)
        {
            MyLog.Log("SendMessage ");
            var chatResult = AndroidMgr.SafeCall<int>(-1000111, chatObj, "sendMessage", uid, message, roomid, password);
        }

        public override void SetUserInfo(string uid, string nickname, string photouri)
        {
            AndroidMgr.SafeCall<int>(-1000111, chatObj, "setUserInfo", uid, nickname, photouri);
        }

        public override int TotalUnReadCount()
        {
            // Returns -1000111 when the Java object is missing or the call throws.
            return AndroidMgr.SafeCall<int>(-1000111, chatObj, "totalUnReadCount");
        }

        public override void UnReadCountJson()
        {
            AndroidMgr.SafeCall<int>(-1000111, chatObj, "unReadCountJson");
        }
    }
}
