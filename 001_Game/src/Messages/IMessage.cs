/*
 * The contracts of the message layer: what a message is and which type its frame header carries,
 * the sink, receiver and sender shapes a net queue is built from, the handle that gets a call's
 * answer, and the delegates, attribute and error passed between them.
 */
using System;
using System.IO;

namespace Game.Messages
{
    /// <summary>
    /// Travels in the top two bits of the frame header, so the values stay within 0..3.
    /// </summary>
    public enum MessageType : byte
    {
        Call,
        Return,
        SerialNumber,
    }

    public interface IMessage
    {
        bool isEnsure { get; }
        string contexInfo { get; }
        MethodCallInfo method { get; }
        MessageType GetMsgType();
        void Load(BinaryReader reader, RemotingTypeCatchMgr callCatch);
        void Save(BinaryWriter writer);
    }

    public interface IMessageSink
    {
        bool ProcessSendMessageUnSafe(Net.IChannel channel);
        bool ProcessReciveMessageUnSafe(IMessage msg);
    }

    public interface IMessageReciver
    {
        RemotingTypeCatch localType { get; }
        object target { get; }
    }

    public interface IMessageSender
    {
        RemotingTypeCatch remotingType { get; }
        bool isEnsure { get; }
        MessageCall Make(string funName, params object[] args);
        IAsyncCall Send(string funName, params object[] args);
        void PostSend(string funName, params object[] args);
    }

    public interface IAsyncCall
    {
        Action<object> OnResult { get; set; }
    }

    public delegate void EventChannelReciveMessage(Net.IChannel channel, IMessage msg);
    public delegate void CallReciveMessageFun(IMessage msg);
    public delegate void MessageErrorDel(bool isRecive, IMessage msg, Exception e);
    public delegate void ErrorDel(Exception e);

    /// <summary>
    /// Marks a remote method whose caller expects no answer at all.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class OneWayAttribute : Attribute
    {
    }

    public class MessageSerializeIDExeption : Exception
    {
        public MessageSerializeIDExeption(uint id, uint expectID)
            : base(string.Format("message id {0} out of sequence, expected {1}", id, expectID))
        {
        }
    }
}
