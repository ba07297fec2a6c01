/*
 * Gives the iOS build a chat implementation in which every call does nothing: connecting,
 * disconnecting, opening, sending to or removing a conversation, setting user info and muting
 * alerts have no effect.
 */
namespace Game.Platform.IOS
{
	public class Chat : IChat
	{
        public override void Connect(string uid, string token)
        {
        }

        public override void Disconnect(bool isReceivePush)
        {
        }

        public override void OpenConversation(string uid, string title, string bgcolor)
        {
        }

        public override void SendMsg(string uid, string message, string roomid, string password)
        {
        }

        public override int TotalUnReadCount()
        {
            // A constant 0, so any unread badge driven by this count stays empty on this platform.
            return 0;
        }

        public override void UnReadCountJson()
        {
        }

        public override void SetUserInfo(string uid, string nickname, string photouri)
        {
        }

        public override void RemoveConversation(string uid)
        {
        }

        public override void DisableMessageAlertSound(bool disable)
        {
        }
    }
}
