/*
 * Creates and recycles messages by type. Call and return messages come from BlockPool and go back
 * to it after Release. Serial-number messages are created new each time and are not pooled.
 */
using Game;
using System;

namespace Game.Messages
{
    public static class MessageAlloc
    {
        public static IMessage CreateMessage(byte type)
        {
            return CreateMessage((MessageType)type);
        }
        public static MessageCall CreateMessageCall()
        {
            return BlockPool<MessageCall>.Pop();
        }
        public static MessageCallResult CreateMessageCallResult()
        {
            return BlockPool<MessageCallResult>.Pop();
        }
        /// <summary>
        /// Maps a wire type to an empty message for Load to fill; an unknown type throws.
        /// </summary>
        public static IMessage CreateMessage(MessageType _type)
        {
            if (_type == MessageType.Call)
            {
                return BlockPool<MessageCall>.Pop();
            }

            if (_type == MessageType.Return)
            {
                return BlockPool<MessageCallResult>.Pop();
            }
            if (_type == MessageType.SerialNumber)
            {
                return new MessageSerialNumber();
            }
            throw new Exception(string.Format("not find CreateMessage Type {0}", _type));
        }

        /// <summary>
        /// Only MessageCall and MessageCallResult are released and pushed back; any other message,
        /// MessageSerialNumber included, is left for the garbage collector. A pushed message must
        /// not be used again, because the pool hands it out again.
        /// </summary>
        public static void DestroyMessage(IMessage msg)
        {
            {
                var msg_call = (msg as MessageCall);
                if (msg_call != null)
                {
                    msg_call.Release();
                    BlockPool<MessageCall>.Push(msg_call);
                }
            }
            {
                var msg_call = (msg as MessageCallResult);
                if (msg_call != null)
                {
                    msg_call.Release();
                    BlockPool<MessageCallResult>.Push(msg_call);
                }
            }
        }
    }
}
