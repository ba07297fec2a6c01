/*
 * The chat SDK's unread count for one conversation: uid is the friend's account, lastMessage the
 * latest text. Player keeps them by friend guid and the friend rows show them.
 */
using System;
using System.Collections.Generic;

namespace Game.Platform
{
    [Serializable]
    public class UnReadMsg
    {
        public string uid;
        public int count;
        public string lastMessage;
    }

    // The unread counts of all conversations, as the chat SDK sends them.
    [Serializable]
    public class UnReadMsgList
    {
        public List<UnReadMsg> list = new List<UnReadMsg>();
    }
}
