/*
 * The contracts of a network connection: a channel sends through a writer handed to a SendHandle
 * and passes what it receives to its channel sink; a server hands out the channels it accepts.
 */
using System;
using System.IO;

namespace Game.Net
{
    public delegate void EventChannelError(IChannel channel, Exception e);
    public delegate void EventChannelDispose(IChannel channel, bool RemotingDispose);
    public delegate void EventAcceptChannel(IChannel channel);
    public delegate void SendHandle(BinaryWriter writer);

    public interface IChannel
    {
        event EventChannelError ChannelError;
        bool IsConnected { get; }
        bool IsClosed { get; }
        bool hasSendData { get; }
        IChannelSink channelSink { get; }
        object data { get; set; }
        string remoteIP { get; }
        int remotePort { get; }
        void Send(SendHandle handle);
        void Flush();
        void ShutdownReciv();
        void Close();
    }

    public interface IChannelSink
    {
        void OnRecive(SocketHandler sock);
    }

    public interface IServer
    {
    }
}
