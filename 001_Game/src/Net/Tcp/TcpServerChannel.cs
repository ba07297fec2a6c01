/*
 * Listens for TCP connections on one address and port. Each accepted socket becomes a
 * SocketHandler with a channel sink from the factory; AcceptChannel is raised before the handler
 * starts reading, so a listener can attach its data first. Accepting starts when the first
 * AcceptChannel handler is added; until then connections wait in the listen backlog. Live channels
 * are kept until UpdateRemoveChannels finds them disposed, and their ChannelError and
 * ChannelDispose events are raised again here.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Game.Net.Tcp
{
    public class TcpServerChannel : IServer
    {
        Socket mListener;
        Func<IChannelSink> mSinkFactory;
        List<SocketHandler> mChannels = new List<SocketHandler>();
        EventAcceptChannel mAcceptChannel;
        bool mAccepting;

        public event EventChannelError ChannelError;
        public event EventChannelDispose ChannelDispose;
        public event EventAcceptChannel AcceptChannel
        {
            add
            {
                mAcceptChannel += value;
                if (!mAccepting)
                {
                    mAccepting = true;
                    AcceptLoop(mListener);
                }
            }
            remove { mAcceptChannel -= value; }
        }

        public TcpServerChannel(IPAddress address, int port, Func<IChannelSink> sinkFactory, bool exclusiveAddressUse)
        {
            mSinkFactory = sinkFactory;
            mListener = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            mListener.ExclusiveAddressUse = exclusiveAddressUse;
            mListener.Bind(new IPEndPoint(address, port));
            mListener.Listen(100);
        }

        async void AcceptLoop(Socket listener)
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = await listener.AcceptAsync();
                }
                catch (Exception e)
                {
                    if (mListener != null)
                        SafeLog.LogError("TcpServerChannel accept error {0}", e);
                    return;
                }
                try
                {
                    var channel = new SocketHandler(socket, new NetworkStream(socket), mSinkFactory(), this);
                    channel.ChannelError += (c, e) => { if (ChannelError != null) ChannelError(c, e); };
                    channel.ChannelDispose += (c, r) => { if (ChannelDispose != null) ChannelDispose(c, r); };
                    lock (mChannels)
                    {
                        mChannels.Add(channel);
                    }
                    if (mAcceptChannel != null)
                        mAcceptChannel(channel);
                    channel.BeginReadMessage();
                }
                catch (Exception e)
                {
                    SafeLog.LogError("TcpServerChannel accept channel error {0}", e);
                    socket.Close();
                }
            }
        }

        public void UpdateRemoveChannels()
        {
            lock (mChannels)
            {
                mChannels.RemoveAll(c => c.IsDisposed);
            }
        }

        public void StopListening(object data)
        {
            var listener = mListener;
            mListener = null;
            if (listener != null)
                listener.Close();
        }

        public void Stop()
        {
            StopListening(null);
            SocketHandler[] channels;
            lock (mChannels)
            {
                channels = mChannels.ToArray();
                mChannels.Clear();
            }
            foreach (var channel in channels)
            {
                channel.Close();
            }
        }
    }
}
