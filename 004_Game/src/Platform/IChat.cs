/*
 * The player's chat service (PlatformMgr.CreateChat): friends' conversations, messages and unread
 * counts, in the PC, Android and iOS Chat classes. What the chat SDK sends back arrives through
 * ChatCallBack: onMessageClick gets the text of a clicked message (a room invitation the player
 * joins).
 */
using System;

namespace Game.Platform
{
    public abstract class IChat
    {
        public event Action<string> onMessageClick;

        public void OnMessageClick(string msg)
        {
            if (onMessageClick != null)
                onMessageClick(msg);
        }

        public abstract void Connect(string uid, string token);
        public abstract void DisableMessageAlertSound(bool disable);
        public abstract void Disconnect(bool isReceivePush);
        public abstract void OpenConversation(string uid, string title, string bgcolor);
        public abstract void RemoveConversation(string uid);
        public abstract void SendMsg(string uid, string message, string roomid, string password);
        public abstract void SetUserInfo(string uid, string nickname, string photouri);
        public abstract int TotalUnReadCount();
        public abstract void UnReadCountJson();
    }
}
