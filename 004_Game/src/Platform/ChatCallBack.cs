/*
 * Receives what the phone's chat SDK sends back (UnitySendMessage): a clicked message for the
 * player's chat, the total unread count for the lobby's friend badge (TotalUnReadCount's answer)
 * and the unread counts by friend as an UnReadMsgList in JSON (UnReadCountJson's answer).
 */
using Game.UI;
using static Game.MyLog;
using UnityEngine;

namespace Game.Platform
{
    public class ChatCallBack : MonoBehaviour
    {
        public void onMessageClick(string msg)
        {
            Log.Invoke("onMessageClick call back msg:{0}", msg);
            if (Player.Me != null && Player.Me.chat != null)
                Player.Me.chat.OnMessageClick(msg);
        }

        public void onUnReadCount(string count)
        {
            MainUI main = UIMgr.singleton == null ? null : UIMgr.singleton.FindView<MainUI>();
            if (main && Player.Me != null)
                main.ShowFriendMsg(int.Parse(count));
        }

        public void onUnReadCountJson(string json)
        {
            Log.Invoke("onUnReadCountJson call back:{0}", json);
            if (Player.Me != null)
                Player.Me.UpdateUnreadMsg(JsonUtility.FromJson<UnReadMsgList>(json).list);
        }
    }
}
