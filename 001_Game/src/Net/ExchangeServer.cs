using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using static Game.SafeLog;
using System.Collections;

namespace Game.Net
{
    internal class SocketAsyncEventArgsPool
    {
        Stack<SocketAsyncEventArgs> mPool;

        // Initializes the pool to the specified size
        public SocketAsyncEventArgsPool(Int32 capacity)
        {
            mPool = new Stack<SocketAsyncEventArgs>(capacity);
        }

        // The Push method is called when a socket is closed.
        public void Push(SocketAsyncEventArgs item)
        {
            if (item == null) { throw new ArgumentNullException("Items added to a SocketAsyncEventArgsPool cannot be null"); }
            lock (mPool)
            {
                mPool.Push(item);
            }

        }

        // The Pop method is called when a connection is accepted.
        public SocketAsyncEventArgs Pop()
        {
            lock (mPool)
            {
                return mPool.Pop();
            }
        }
        public int Count { get { return mPool.Count; } }
    }
    public class ExchangeClient
    {
        public const int GUID_LEN = 16;
        public Socket Socket = null;
        public ExchangeClient OtherClient = null;
        public Guid Guid = Guid.Empty;
        public bool IsHaveGuid = false;
        public byte[] tmpBuff = new byte[GUID_LEN];
        public int tmpBuffSize = 0;
    }
    public class ExchangeServer
    {
        // the socket used to listen for incoming connections
        Socket mListenSocket;

        Dictionary<Guid, ExchangeClient> mPlayers = new Dictionary<Guid, ExchangeClient>();

        // the maximum number of connections the sample is designed to handle simultaneously 
        int mMaxConnections;
        int mMaxRecieveBuffSize;

        // pool of reusable SocketAsyncEventArgs objects for write, read and accept socket operations
        SocketAsyncEventArgsPool mReadWritePool;

        // helper class to set the blocks used by sockets
        BufferManager mBufferManager;

        // Controls the total number of clients connected to the server
        Semaphore mMaxNumberAcceptedClients;

        // Create an uninitialized server instance.  To start the server listening for connections, call the Start method
        //
        // <param name="maxConnections">the maximum number of connections the sample is designed to handle simultaneously</param>
        // <param name="maxRecieveBuffSize">buffer size to use for each socket I/O operation</param> 
        public ExchangeServer(int maxConnections, int maxRecieveBuffSize)
        {
            try
            {
                mMaxConnections = maxConnections;
                mMaxRecieveBuffSize = maxRecieveBuffSize;
                // Allocates one large byte buffer which all I/O operations use a piece of.  This gaurds
                // against memory fragmentation
                mBufferManager = new BufferManager(maxRecieveBuffSize * maxConnections * 2, maxRecieveBuffSize);

                // preallocate pool of SocketAsyncEventArgs objects
                mReadWritePool = new SocketAsyncEventArgsPool(maxConnections);

                // Semaphore是一种在多线程环境下使用的设施，该设施负责协调各个线程, 以保证它们能够正确、合理的使用公共资源
                mMaxNumberAcceptedClients = new Semaphore(maxConnections, maxConnections);
            }
            catch(Exception ex)
            {
                Log.Invoke("bind socket error {0}", ex);
            }
        }

        // Starts the server such that it is listening for incoming connection requests.
        //
        // <param name="listenPort">The port which the server will listening for connection requests on</param>
        public void Start(int listenPort)
        {

            // 分配缓冲
            mBufferManager.InitBuffer();

            // preallocate pool of SocketAsyncEventArgs objects
            for (int i = 0; i < mMaxConnections; i++)
            {
                //Pre-allocate a set of reusable SocketAsyncEventArgs
                SocketAsyncEventArgs asyncSocket = new SocketAsyncEventArgs();
                asyncSocket.Completed += IO_Completed;
                asyncSocket.UserToken = new ExchangeClient();

                // assign a byte buffer from the buffer pool to the SocketAsyncEventArg object
                mBufferManager.SetBuffer(asyncSocket);

                // add SocketAsyncEventArg to the pool
                mReadWritePool.Push(asyncSocket);
            }

            // Gets the IP address that is used to specify an endpoint.
            IPAddress ipAddress = IPAddress.Any;
            IPEndPoint localEndPoint = new IPEndPoint(ipAddress, listenPort);

            //建立socket
            mListenSocket = new Socket(localEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            mListenSocket.Bind(localEndPoint);
            mListenSocket.Listen(100);

            StartAccept(null);
        }

        // Stops the server.
        public void Stop()
        {
            lock (mListenSocket)
            {
                mListenSocket.Close();
                mListenSocket = null;
            }

            lock(mPlayers)
            {
                foreach(var kv in mPlayers)
                {
                    kv.Value.Socket.Close();
                }
                mPlayers.Clear();
            }
        }

        public bool EstateP2PExchange(Guid guidPlayer1, Guid guidPlayer2)
        {
            Log.Invoke("p2p:estate p2p exchange {0}, {1}", guidPlayer1, guidPlayer2);
            lock (mPlayers)
            {
                ExchangeClient client1 = null;
                if (!mPlayers.TryGetValue(guidPlayer1, out client1))
                {
                    Log.Invoke("p2p:estate p2p exchange can not find {0}", guidPlayer1);
                    return false;
                }
            
                ExchangeClient client2 = null;
                if (!mPlayers.TryGetValue(guidPlayer2, out client2))
                {
                    Log.Invoke("p2p:estate p2p exchange can not find {0}", guidPlayer2);
                    return false;
                }

                if(client1.OtherClient != null || client2.OtherClient != null)
                {
                    Log.Invoke("exchange client already bind to other");
                    return false;
                }

                client1.OtherClient = client2;
                client2.OtherClient = client1;
                return true;
            }
        }

        // Begins an operation to accept a connection request from the client 
        //
        // <param name="args">The context object to use when issuing the accept operation on the server's listening socket</param>
        private void StartAccept(SocketAsyncEventArgs args)
        {
            if (args == null)
            {
                args = new SocketAsyncEventArgs();
                args.Completed += AcceptEventArg_Completed;
            }
            else
            {
                // socket must be cleared since the context object is being reused
                args.AcceptSocket = null;
            }

            // 控制最大允许的连接
            mMaxNumberAcceptedClients.WaitOne();

            if (mListenSocket == null)
                return;

            bool willRaiseEvent = false;
            lock (mListenSocket)
            {
                willRaiseEvent = mListenSocket.AcceptAsync(args);
            }

            if (!willRaiseEvent)
            {
                ProcessAccept(args);
            }
        }

        // This method is the callback method associated with Socket.AcceptAsync operations and is invoked when an accept operation is complete
        //
        private void AcceptEventArg_Completed(object sender, SocketAsyncEventArgs e)
        {
            ProcessAccept(e);
        }

        private void ProcessAccept(SocketAsyncEventArgs e)
        {
            // Closing the listening socket in Stop ends the pending accept with an error.
            if (e.SocketError != SocketError.Success)
                return;
            SocketAsyncEventArgs readEventArgs = mReadWritePool.Pop();
            (readEventArgs.UserToken as ExchangeClient).Socket = e.AcceptSocket;
            bool willRaiseEvent = e.AcceptSocket.ReceiveAsync(readEventArgs);
            if (!willRaiseEvent)
            {
                ProcessReceive(readEventArgs);
            }

            // Accept the next connection request
            StartAccept(e);
        }

        // This method is called whenever a receive operation is completed on a socket 
        //
        // <param name="e">SocketAsyncEventArg associated with the completed receive operation</param>
        private void ProcessReceive(SocketAsyncEventArgs e)
        {
            // check if the remote host closed the connection
            if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
            {
                ExchangeClient client = (ExchangeClient)e.UserToken;
                try
                {
                    if (!client.IsHaveGuid)
                    {
                        int readLen = e.BytesTransferred - (ExchangeClient.GUID_LEN - client.tmpBuffSize);
                        if (readLen <= 0)
                        {
                            Array.Copy(e.Buffer, e.Offset, client.tmpBuff, client.tmpBuffSize, e.BytesTransferred);
                            client.tmpBuffSize += e.BytesTransferred;
                        }
                        else
                        {
                            Array.Copy(e.Buffer, e.Offset, client.tmpBuff, client.tmpBuffSize, ExchangeClient.GUID_LEN - client.tmpBuffSize);
                            client.tmpBuffSize = ExchangeClient.GUID_LEN;
                        }

                        if (client.tmpBuffSize == ExchangeClient.GUID_LEN)
                        {
                            client.Guid = new Guid(client.tmpBuff);
                            client.IsHaveGuid = true;
                            lock(mPlayers)
                            {
                                mPlayers[client.Guid] = client;
                            }
                            Log.Invoke("p2p:exchange client connect {0}", client.Guid);
                            OnExchangeReady(client.Guid);
                        }

                        bool isRcvAsync = client.Socket.ReceiveAsync(e);
                        if (!isRcvAsync)
                        {
                            ProcessReceive(e);
                        }
                    }
                    else if(client.OtherClient != null)
                    {
                        if(e.BytesTransferred == 0)
                        {
                            //收到0字节数据，说明了对方关闭了连接
                            CloseClientSocket(e);
                        }
                        else
                        {
                            e.SetBuffer(e.Offset, e.BytesTransferred);
                            bool isSndAsync = client.OtherClient.Socket.SendAsync(e);
                            if(!isSndAsync)
                            {
                                ProcessSend(e);
                            }
                        }
                    }
                    else
                    {
                        byte[] tmpBuff = new byte[ExchangeClient.GUID_LEN];
                        Array.Copy(e.Buffer, e.Offset, tmpBuff, 0, Math.Min(e.BytesTransferred, ExchangeClient.GUID_LEN));
                        Log.Invoke("p2p:exchange pack lost num = {0}, guid {1}", e.BytesTransferred, new Guid(tmpBuff));
                        if (!client.Socket.ReceiveAsync(e))
                        {
                            ProcessReceive(e);
                        }
                    }
                }
                catch(Exception ex)
                {
                    Log.Invoke("p2p:recieve error {0}", ex);
                    CloseClientSocket(e);
                }
            }
            else
            {
                CloseClientSocket(e);
            }
        }

        // This method is called whenever a send operation is completed on a socket 
        //
        // <param name="e">SocketAsyncEventArg associated with the completed send operation</param>
        private void ProcessSend(SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.Success)
            {
                ExchangeClient client = e.UserToken as ExchangeClient;
                e.SetBuffer(e.Offset, mMaxRecieveBuffSize);
                bool isRcvAsync = client.Socket.ReceiveAsync(e);
                if (!isRcvAsync)
                {
                    // On the thread pool, so that steady data doesn't nest receives and sends without bound.
                    ThreadPool.QueueUserWorkItem(obj => ProcessReceive(e));
                }
            }
            else
            {
                CloseClientSocket(e);
            }
        }

        // This method is invoked when an asynchronous operation is completed
        //
        private void IO_Completed(object sender, SocketAsyncEventArgs e)
        {
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Receive:
                    ProcessReceive(e);
                    break;
                case SocketAsyncOperation.Send:
                    ProcessSend(e);
                    break;
                default:
                    throw new ArgumentException("The last operation completed on the socket was not a receive or send");
            }
        }

        // Closes the client socket associated with the SocketAsyncEventArg passed to the method
        //
        // <param name="e">SocketAsyncEventArg associated with the completed receive operation</param>
        private void CloseClientSocket(SocketAsyncEventArgs e)
        {
            ExchangeClient client = e.UserToken as ExchangeClient;
            Log.Invoke("p2p:exchange client closed {0}", client.Guid);

            try
            {
                var otherClient = client.OtherClient;
                client.OtherClient = null;
                if(otherClient != null)
                {
                    if (otherClient.Socket != null)
                    {
                        otherClient.Socket.Close();
                    }
                    otherClient.OtherClient = null;
                }
                client.IsHaveGuid = false;
                if (client.Socket != null)
                {
                    client.Socket.Close();
                }
                client.tmpBuffSize = 0;
            }
            catch(Exception ex)
            {
                Log.Invoke("p2p:close exchange socket error {0}", ex);
            }

            mReadWritePool.Push(e);

            mMaxNumberAcceptedClients.Release();

            lock(mPlayers)
            {
                mPlayers.Remove(client.Guid);
            }
            OnExchangeBreak(client.Guid);
        }

        public virtual void OnExchangeReady(Guid guid)
        {

        }
        public virtual void OnExchangeBreak(Guid guid)
        {

        }
    }
}
