/*
 * The client end of a connection. Connect opens a TCP socket to ip:port in the background, and
 * Update, on the logic thread, takes the connected socket up, raises onConnected and starts
 * reading. While there is no connection, Update connects to the last address again once every
 * reconnect interval (0 turns that off); an attempt that has not connected within the connect
 * timeout is dropped.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Game.Messages;
using Game.Net;

namespace Game.NetObject
{
    public class ClientNet : NetChannelSink, IDisposable
    {
        protected IChannel mChannel;
        public override IChannel channel { get { return mChannel; } }
        public event Action<ClientNet> onConnected;

        string mName;
        string mIP;
        int mPort;
        int mReConnectInterval;
        int mConnectTimeout;
        int mLastConnectTime;
        // The attempt under way, and the socket it connected, until Update takes it up.
        Socket mConnecting;
        Socket mConnected;

        public ClientNet(IArrayPool<byte> send_pool, RemotingTypeCatchMgr _remotingTypeCatch, string name)
            : base(send_pool, _remotingTypeCatch, eNetQueueType.Net)
        {
            mName = name;
        }

        public void SetReConnectInterval(int second)
        {
            mReConnectInterval = second;
        }

        public void SerConnectTimeout(int second)
        {
            mConnectTimeout = second;
        }

        /// <summary>
        /// Gives the address of a host name or IP text, or null when it cannot be resolved.
        /// </summary>
        public string ParseIP(string host)
        {
            try
            {
                IPAddress address;
                if (!IPAddress.TryParse(host, out address))
                    address = Dns.GetHostAddresses(host)[0];
                return address.ToString();
            }
            catch (Exception e)
            {
                MyLog.LogError("{0} ParseIP {1} error:{2}", mName, host, e.Message);
                return null;
            }
        }

        public void Connect(string ip, int port)
        {
            mIP = ip;
            mPort = port;
            Close();
            StartConnect();
        }

        void StartConnect()
        {
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            lock (this)
            {
                if (mConnecting != null)
                    mConnecting.Close();
                mConnecting = socket;
            }
            mLastConnectTime = TimeMgr.singleton.second;
            socket.ConnectAsync(mIP, mPort).ContinueWith(task =>
            {
                lock (this)
                {
                    if (mConnecting == socket && !task.IsFaulted)
                        mConnected = socket;
                    else
                        socket.Close();
                    if (mConnecting == socket)
                        mConnecting = null;
                }
                if (task.IsFaulted)
                    MyLog.LogWarning("{0} connect {1}:{2} error:{3}", mName, mIP, mPort, task.Exception.InnerException.Message);
            });
        }

        void OnSocketConnected(Socket socket)
        {
            Close();
            var handler = new SocketHandler(socket, new NetworkStream(socket), new ChannelSink(remotingTypes, (ch, msg) => ReciveMessage(msg)));
            mChannel = handler;
            hasClosed = false;
            hasShutdownReciv = false;
            waiteTimeToClose = -1;
            mLastReciveMessageTime = TimeMgr.singleton.second;
            lastSendActiveTime = TimeMgr.singleton.second;
            if (onConnected != null)
                onConnected(this);
            handler.BeginReadMessage();
        }

        public override void Update(TimeInfo t)
        {
            base.Update(t);
            Socket connected;
            lock (this)
            {
                connected = mConnected;
                mConnected = null;
                if (mConnecting != null && mConnectTimeout > 0 && t.second >= mLastConnectTime + mConnectTimeout)
                {
                    MyLog.LogWarning("{0} connect {1}:{2} time out", mName, mIP, mPort);
                    mConnecting.Close();
                    mConnecting = null;
                }
            }
            if (connected != null)
            {
                OnSocketConnected(connected);
            }
            else if (mConnecting == null && mReConnectInterval > 0 && mIP != null && !IsConnected
                && t.second >= mLastConnectTime + mReConnectInterval)
            {
                StartConnect();
            }
        }

        public void Dispose()
        {
            mReConnectInterval = 0;
            lock (this)
            {
                if (mConnecting != null)
                    mConnecting.Close();
                if (mConnected != null)
                    mConnected.Close();
                mConnecting = null;
                mConnected = null;
            }
            Close();
        }
    }
}
