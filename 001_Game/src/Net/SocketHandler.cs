/*
 * Wraps one connected socket as a channel that receives into a pooled buffer and sends from a
 * queue of chunks, both through reusable SocketAsyncEventArgs. BeginReadMessage posts a receive,
 * the completion stores the received bytes as an unread window, calls the channel sink's OnRecive
 * under mReciveLock, and posts the next receive once that window is empty; the sink pulls bytes
 * through Read, usually via the BinaryReaders built on SocketPacketReadingStream. Send runs a
 * caller's delegate that writes into the chunked send stream under mSendLock, and Flush then sends
 * one chunk at a time, each completion recycling its chunk and flushing the next. Close tears
 * everything down under mSendLock and returns the receive buffer under mReciveLock.
 */
using System;


using System.Net.Sockets;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;
using static Game.SafeLog;
using Game.IO;

namespace Game.Net
{
    public class SocketHandler : IChannel, IDisposable
    {
        private IServer mServer = null;
        private IChannelSink mChannelSink = null;

        public event EventChannelError ChannelError;
        public event EventChannelDispose ChannelDispose;
        public IChannelSink channelSink { get { return mChannelSink; } }

        private bool _IsDisposed = false;
        public bool IsDisposed { get { return _IsDisposed; } }

        public IServer server { get { return mServer; } }

        /// <summary>
        /// Unique per handler; assigned in the constructor from the static counter.
        /// </summary>
        private long _connectionId;
        public long id { get { return _connectionId; } }
	
		// 下面的所有成员变量会有一些结构复制。为了性能需要，所以没有封装。这些结构复制应该专注于速度。为此要放弃一部分C#/.NET的编写约定。
        public Socket NetSocket;		// 向这个通道负责传输数据的传输层对象
        protected Stream NetStream;
		protected BinaryReader ThisReader;
        protected BinaryWriter ThisWriter;
		
		// 通道生成时间(UTC)
		private DateTime _creationTime;
		
		// 下面是接收用缓冲
		private byte[] _dataBuffer;
		/// <summary>
		/// Length of the receive buffer; BufferMoreData reads up to this many bytes at offset 0.
		/// </summary>
		private int _dataBufferSize;
		
		// 相当关键的数据：
        private int _dataOffset;
        /// <summary>
        /// Together with _dataOffset, marks the unread bytes in _dataBuffer: a receive completion
        /// sets offset 0 and count to the bytes received, and Read and ReadInCatch advance the
        /// offset and lower the count.
        /// </summary>
        private int _dataCount;
		
		// 下面是发送缓冲链表
		protected ChunkedQueueMemoryStream mCurSenderStream = null;
        /// <summary>
        /// Shared by every handler, both for the receive buffer and for the chunks of the send
        /// stream.
        /// </summary>
        public static IArrayPool<byte> BufferPool
        {
            get
            {
                return Game.IO.BufferPool.BufferPool_4096;
            }
        }

		public int dataCount { get { return _dataCount;}}

        /// <summary>
        /// Follows NetStream, which Close nulls; IsClosed follows NetSocket instead.
        /// </summary>
        public bool IsConnected { get { return this.NetStream != null; } }
		
        private string mLocalIP = null;
        private string mRemoteIP = null;

		/// <summary>
		/// The chunk currently being sent; while it holds data no further send is posted, so chunks
		/// go out one at a time and in order.
		/// </summary>
		private BuffChunk mSendChunk;

		private SocketPacketReadingStream ThisInStream = null;
        /// <summary>
        /// Wraps the same ThisInStream with a content length of 0 until FixedSafeReaderLength sets
        /// one.
        /// </summary>
        public FixedLengthPacketReadingStream mFixedLengthSafeReadStream = null;
        public BinaryReader mSafeReader = null;

        /// <summary>
        /// Set by ShutdownReciv so that the zero-byte receive following a receive shutdown does not
        /// close the channel.
        /// </summary>
        private bool isShutdownReciv = false;

        protected object mAttachData = null;

        public object data { get { return mAttachData; } set { mAttachData = value; } }


        /// <summary>
        /// Must run before Close, which nulls mFixedLengthSafeReadStream.
        /// </summary>
        public void FixedSafeReaderLength(int _length)
        {
            mFixedLengthSafeReadStream.ReSetContentLength(_length);
        }

        public SocketHandler(Socket socket,Stream netStream,IChannelSink _ChannelSink,IServer _server):this(socket,netStream,_ChannelSink)
        {
            mServer = _server;
        }

        public SocketHandler(Socket socket, Stream netStream, IChannelSink _ChannelSink)
        {
            mChannelSink = _ChannelSink;
            // Interlocked keeps ids unique when handlers are created on several threads; the first
            // handler gets 1.
            _connectionId = Interlocked.Increment(ref _connectionIdCounter);
            _creationTime = DateTime.UtcNow;

            NetSocket = socket;
            NetStream = netStream;

            ThisInStream = new SocketPacketReadingStream(this);
			ThisReader = new BinaryReader(ThisInStream);
            mFixedLengthSafeReadStream = new FixedLengthPacketReadingStream(ThisInStream, 0);
            mSafeReader = new BinaryReader(mFixedLengthSafeReadStream);

            mCurSenderStream = new ChunkedQueueMemoryStream(BufferPool);
			ThisWriter = new BinaryWriter(mCurSenderStream);

            // Both args share one handler, which dispatches on LastOperation.
            mSendArgs.Completed += AcceptEventArg_Completed;
            mReciveArgs.Completed += AcceptEventArg_Completed;

			// Taken from the shared pool; ReturnBufferToPool hands it back when the channel
			// closes.
			_dataBuffer = BufferPool.Pop();
            mReciveArgs.SetBuffer(_dataBuffer, 0, _dataBuffer.Length);
			_dataBufferSize = _dataBuffer.Length;			
			
			_dataOffset   = 0;
			_dataCount    = 0;
        }

		/// <summary>
		/// Fills IP and port together. If reading the endpoint throws, the IP becomes the text
		/// "null" and the port 0, so neither getter retries; if NetSocket is null nothing is set
		/// and the next getter call tries again.
		/// </summary>
		private void _UpdateRemoteAddr()
		{
            if (string.IsNullOrEmpty(mRemoteIP))
            {
                try
                {
                    if (NetSocket != null)
                    {
                        var ep = NetSocket.RemoteEndPoint as System.Net.IPEndPoint;
                        mRemoteIP = ep.Address.ToString();
                        mRemotePort = ep.Port;
                    }
                }
                catch (System.Exception ex)
                {
                    mRemoteIP= "null";
                    mRemotePort = 0;
                    Log.Invoke("get remote ip error!{0}", ex);
                }
            }
		}
		
		public string localIP
        {
            get
            {
                // A failure stores "null", which is not empty, so the lookup is not repeated.
                if (string.IsNullOrEmpty(mLocalIP))
                {
                    try
                    {
                        if (NetSocket != null)
                        {
                            mLocalIP = (NetSocket.LocalEndPoint as System.Net.IPEndPoint).Address.ToString();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        mLocalIP = "null";
                        Log.Invoke("get local ip error!{0}", ex);
                    }
                }
                return mLocalIP;
            }
        }

        private int mLocalPort = -1;
        public int localPort
        {
            get
            {
                if (mLocalPort == -1)
                {
                    try
                    {
                        if (NetSocket != null)
                        {
                            mLocalPort = (NetSocket.LocalEndPoint as System.Net.IPEndPoint).Port;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Unlike localIP, a failure keeps -1, so the next call tries again.
                        mLocalPort = -1;
                        Log.Invoke("get local port error!{0}", ex);
                    }
                }
                return mLocalPort;
            }
        }
        private int mRemotePort = -1;
		public string remoteIP
		{
			get 
            {
                if (string.IsNullOrEmpty(mRemoteIP))
                {
                    _UpdateRemoteAddr();
                }
                return mRemoteIP;
            }
		}
        public int remotePort
        {
            get
            {
                if (mRemotePort == -1)
                {
                    _UpdateRemoteAddr();
                }
                return mRemotePort;
            }
        }


        /// <summary>
        /// Lets a caller cast the handler to read through ThisReader, which reaches Read by way of
        /// SocketPacketReadingStream.
        /// </summary>
        public static explicit operator BinaryReader(SocketHandler sock)
		{
			return sock.ThisReader;
		}

        public void ShutdownReciv()
        {
            if (isShutdownReciv)
                return;

            // Set before the shutdown, so a second call returns at once even when this one fails.
            isShutdownReciv = true;

            try
            {
                var socket = NetSocket;
                if (socket != null)
                {
                    if (socket.Connected)
                    {
                        socket.Shutdown(SocketShutdown.Receive);
                    }
                }
            }
            catch (System.Exception ex)
            {
                OnError(ex);
                // Closed as a local close, not a remote-initiated one.
                Close(false);
            }
        }

		// 通道生成时间(UTC)
		public DateTime CreationTime {get{return _creationTime;}}
		
		// 有无要发送的数据吗
		public bool hasSendData 
		{
			get 
			{
                // A chunk still in flight counts as pending data, as well as any chunk left in the
                // queue.
                if (mSendChunk.mChunk != null)
                {
                    return true;
                }
                ChunkedQueueMemoryStream stream = mCurSenderStream;
                if (stream == null)
                {
                    return false;
                }
				return stream.hasChunk;
			}}
			
		public bool IsClosed {get{ return this.NetSocket == null;}}

        //  데이터 보내기
        public void Flush()
        {
            // 연결 끊긴 상태면 보낼 수 없다!
            if (NetStream == null)
                return;

            // Only starts sending; the bytes go out asynchronously, chunk by chunk.
            _FlushSend();
        }
		
		// 이 함수는 반드시 함수 안에서 거른 다음에 호출해야 한다.
		private void _FlushSend() 
		{
			try
			{
                var _senderStream = mCurSenderStream;
			    if (_senderStream == null)
			    {
			        return;
			    }
				// 지금 보낼 게 없다면 바로 리턴.
				if (!_senderStream.hasChunk)
				{
					return;
				}
				
				// 비동기 모드이고 다른 스레드에서 보내는 중이라면 지금은 못 보낸다.
				// 이 경우 바로 리턴.
			    lock (mSendLock)
			    {
                    // hasChunk is checked outside the lock as a cheap early exit and again here,
                    // because another thread may have popped the last chunk in between.
                    if (mSendChunk.hasData)
			        {
			            return;
			        }
                    if (!_senderStream.hasChunk)
			        {
			            return;
			        }
			        BuffChunk sendchunk = _senderStream.PopFirstChunk();
                    mSendChunk = sendchunk;

			        if(sendchunk.data == null)
			        {
			            return;
			        }
					SocketAsyncEventArgs _sendArgs = mSendArgs;
			        _sendArgs.SetBuffer(sendchunk.data,0,sendchunk.size);
			        // A synchronous completion is handed to the thread pool instead of being
			        // called here, since the callback calls _FlushSend again and would otherwise
			        // nest one call per chunk.
			        if (!this.NetSocket.SendAsync(_sendArgs))
			        {
			            ThreadPool.QueueUserWorkItem(obj=>
			                {
			                    BeginSendBuffCallBack(_sendArgs);
			                });

			        }
			    }
			}
			catch(Exception e)
			{
				OnError(e);
				this.Close(true);	// 예외 발생
				return;
			}
		}

        /// <summary>
        /// One args object for sends and one for receives, reused for every operation.
        /// </summary>
        private SocketAsyncEventArgs mSendArgs = new SocketAsyncEventArgs();
        private SocketAsyncEventArgs mReciveArgs = new SocketAsyncEventArgs();
        private void AcceptEventArg_Completed(object sender, SocketAsyncEventArgs arg)
        {
            switch (arg.LastOperation)
            {
                case SocketAsyncOperation.Receive:
                    BeginReadMessageCallback(arg);
                    break;
                case SocketAsyncOperation.Send:
                    BeginSendBuffCallBack(arg);
                    break;
                default:
                    throw new ArgumentException("The last operation completed on the socket was not a receive or send");
            }
        }

        /// <summary>
        /// Runs after each completed send. The finished chunk is handed back to the sender stream
        /// as a spare only when the stream has none, otherwise it is released; then _FlushSend
        /// posts the next queued chunk. On an exception the channel is closed and nothing more is
        /// flushed.
        /// </summary>
        private void BeginSendBuffCallBack(SocketAsyncEventArgs arg)
        {
			try
			{
			    lock (mSendLock)
			    {
                    if (mSendChunk.hasData)
			        {
                        //对象池
                        var curSender = mCurSenderStream;
                        if (curSender != null && !curSender.hasFreeChunk)
                        {
                            curSender.PushFreeChunk(mSendChunk);
                            mSendChunk.Clear();
                        }
                        else
                        {
                            mSendChunk.Release();
                        }
                    }
                }
			}
			catch(Exception e)
			{
				OnError(e);
				this.Close(true);	// 예외 발생
				
				return;
			}
			_FlushSend();
        }

		private byte[] DataBuffer
        {
            get
            {
                return _dataBuffer;
            }
        }

        protected void ReturnBufferToPool()
        {
            try
            {
                // The exchange lets only one caller take the buffer, so it is pushed back into the
                // pool at most once even if Close runs more than once.
                byte[] localvariable = System.Threading.Interlocked.Exchange(ref _dataBuffer, null);
                if (localvariable != null)
                {
                    BufferPool.Push(localvariable);
                }
            }
            catch (Exception)
            {
                
            }
            finally
            {
                _dataBuffer = null;
            }
        }
		public void BeginReadMessage() 
		{
			try
			{	
				// 연결 끊어진 상태라면 아무 것도 못 한다! 그냥 리턴.
                if (NetStream == null)
					return;
				
				// 이미 받은 읽지 않은 데이터가 있다면 이 상황은 지금 읽는 중인 상황이다.
				// 이때는 아직 다음 읽기를 할 필요가 없으며, 시작하면 안 된다.
				if (_dataCount == 0)
				{
                    // Restores the full buffer window before posting the receive. This runs only
                    // when _dataCount is 0; while unread bytes remain, this call posts no receive.
                    mReciveArgs.SetBuffer(0, this._dataBuffer.Length);
					SocketAsyncEventArgs _reciveArgs = mReciveArgs;
					if (!this.NetSocket.ReceiveAsync(_reciveArgs))
				    {
			            // Queued rather than called directly for the same reason as the send path:
			            // the callback calls BeginReadMessage again.
			            ThreadPool.QueueUserWorkItem(obj=>
			                {
			                    BeginReadMessageCallback(_reciveArgs);
			                });
				    }
				}
			}
			catch(Exception e)
			{
				OnError(e);
				Close(true);	// 예외 발생
			}
		}
		
        private void BeginReadMessageCallback(SocketAsyncEventArgs arg)
        {
			try
			{
				// 연결 끊어진 상태라면 아무 것도 못 한다! 그냥 리턴.
				if (NetStream == null)
					return;
				
				_dataOffset   = 0;
				// A failed receive is treated like a zero-byte one, which means the peer closed.
				_dataCount    = arg.SocketError == SocketError.Success ? arg.BytesTransferred : 0;
				// 소켓 닫혔는지 체크
                if (_dataCount <= 0)
				{
                    // After ShutdownReciv the zero-byte result is expected, so the channel stays
                    // open for sending.
                    if (!isShutdownReciv)
                    {
				        Close(true);
                    }
				}
                else
                {
				    // Close takes the same lock before returning the buffer to the pool, so the
				    // buffer is not pooled while the sink is still reading from it.
				    lock (mReciveLock)
				    {
				        mChannelSink.OnRecive(this);
				    }
			   
				    // 계속 읽기.
                    BeginReadMessage();
                }
			}
			catch(Exception e)
			{
                OnError(e);
				Close(true);	// 예외 발생
				return;
			}
		}

        protected object mSendLock = new object();
        // Held while received data is read, so that Close returns the buffer to the pool only after.
        protected object mReciveLock = new object();
		/// <summary>
		/// The delegate only writes into the send stream; nothing goes out until Flush. Holding
		/// mSendLock keeps the write from interleaving with _FlushSend popping chunks or Close
		/// disposing the writer.
		/// </summary>
		public void Send(SendHandle _SendHandle)
		{
		    lock (mSendLock)
		    {
                _SendHandle(ThisWriter);
		    }
		}
		
		//读取相关
		#region ==== 读取相关 ====

		// 단일 바이트 읽기는 거의 이루어지지 않으므로 굳이 속도를 높이기 위해 buffer를 생성해 다시 관리할 필요가 없다.
		private byte[] _byteReadBuffer = new byte[1];

		// 한 개의 바이트를 읽는다.
		// return: -1 EOF
		public int ReadByte()
		{
			if (Read(_byteReadBuffer, 0, 1) != -1)
				return _byteReadBuffer[0];
			else
				return -1;
		}
		
        /// <summary>
        /// Copies only bytes already received, up to Count, into _stream, and never reads the
        /// socket. With 10 bytes buffered and Count 4, it writes 4, moves the offset by 4 and
        /// leaves 6; with nothing buffered it returns 0.
        /// </summary>
        public int ReadInCatch(Stream _stream, int Count)
        {
            if (NetStream == null)
                throw new Exception("read error! socket has close!");

            // 읽어들인 바이트의 총 개수
            int totalBytesRead = 0;
            byte[] dataBuffer = this.DataBuffer;

            // 우선 스트림 내부 버퍼부터 읽는다.
            // 만약 스트림 내부 버퍼에서 다 읽지 못했다면 count가 0으로 떨어질 것이다.
            if (_dataCount > 0)
            {
                int bytesFromBuffer = Math.Min(_dataCount, Count);
                _stream.Write(dataBuffer, _dataOffset, bytesFromBuffer);
                _dataCount -= bytesFromBuffer;
                _dataOffset += bytesFromBuffer;
                totalBytesRead += bytesFromBuffer;


            }

            return totalBytesRead;
        }
        
		// 장비에서 객체를 읽는다.
		// 소켓 연결이 끊어졌다면 exception 을 발생시킨다.
		//
		// parameters:
		//  buffer: 읽은 데이터를 받을 버퍼 배열
		//  offset: buffer 배열에서 데이터를 쓸 위치
		//  count:  읽을 총 바이트 수
		//
		// returns:
		//   읽은 바이트
        public int Read(byte[] buffer, int offset, int count)
        {
            // Loops until count bytes are copied, so it returns exactly the requested count or
            // throws; the loop can block on NetStream.
            if (NetStream == null)
                throw new Exception("read error! socket has close!");

            // 읽어들인 바이트의 총 개수
            int totalBytesRead = 0;

            byte[] dataBuffer = this.DataBuffer;

            // 우선 스트림 내부 버퍼부터 읽는다.
            // 만약 스트림 내부 버퍼에서 다 읽지 못했다면 count가 0으로 떨어질 것이다.
            if (_dataCount > 0)
            {
                // 내부 버퍼에서 읽고 남은 count 아래로 떨어지지 않게 한다.
                int bytesFromBuffer = Math.Min(_dataCount, count);
                // If count remains after this copy, the buffer has been fully drained, so
                // BufferMoreData below may overwrite it from offset 0.
                StreamHelper.BufferCopy(dataBuffer,_dataOffset, buffer, offset, bytesFromBuffer);
                _dataCount -= bytesFromBuffer;
                _dataOffset += bytesFromBuffer;
                // 읽기 바이트 카운트 감소 (또 읽어야 하는가?)
                count -= bytesFromBuffer;
                offset += bytesFromBuffer;

                totalBytesRead += bytesFromBuffer;
            }

            
            // Example: with 100 bytes buffered and count 300, 100 come from the buffer. The
            // remaining 200 is under 256, so the buffer is refilled and min(received, 200) are
            // copied; this repeats until count reaches 0. A request of 256 or more reads straight
            // into the caller's array instead.
            while (count > 0)
            {
                // 읽을 바이트 수가 작다면 버퍼를 이용
                if (count < 256)
                {
                    BufferMoreData(dataBuffer);

                    int bytesFromBuffer = Math.Min(_dataCount, count);
                    StreamHelper.BufferCopy(dataBuffer,_dataOffset, buffer, offset, bytesFromBuffer);
                    _dataCount -= bytesFromBuffer;
                    _dataOffset += bytesFromBuffer;
                    count -= bytesFromBuffer;
                    offset += bytesFromBuffer;

                    totalBytesRead += bytesFromBuffer;
                }
                else
                {
                    int bytesFromSocket = ReadFromSocket(buffer, offset, count);
                    count -= bytesFromSocket;
                    offset += bytesFromSocket;

                    totalBytesRead += bytesFromSocket;
                }
            }

            return totalBytesRead;
        }
		
        // 데이터를 더 받아들인다.
        //
        // return: 새로 받아들인 데이터의 바이트 수
        //
        private int BufferMoreData(byte[] dataBuffer)
        {
            // A blocking read through NetStream, not the async receive path, of up to the full
            // buffer length.
            int readFromSocket =  ReadFromSocket(dataBuffer, 0,
                    _dataBufferSize);
            _dataOffset = 0;
            _dataCount = readFromSocket;
            
            return readFromSocket;
        }	

        private int ReadFromSocket(byte[] buffer, int offset, int count)
        {
            int num = this.NetStream.Read(buffer, offset, count);
            // Zero or fewer bytes means the peer closed; throwing here keeps Read's loop from
            // spinning on 0.
            if (num <= 0)
            {
                throw new IOException("Remoting_Socket_UnderlyingSocketClosed");
            }
            return num;
        }
        #endregion

        private static long _connectionIdCounter = 0;

        private void OnError(Exception e)
        {
            
            SocketException se = e as SocketException;
            if(se != null)
            {
                // 10054 is the Winsock connection-reset code; these errors are dropped without
                // logging and without raising ChannelError.
                if (se.ErrorCode == 10054)
                    return;
            }
            if (se != null)
            {
                SafeLog.LogWarning.Invoke("OnChannelError SocketException msg:{0},ErrorCode:{1},HelpLink:{2}\nstack:{3}", se.Message, se.ErrorCode, se.HelpLink, e.StackTrace);
            }
            else
            {
                SafeLog.LogWarning.Invoke("OnChannelError error! msg:{0}", e);
            }

            if (ChannelError != null)
                ChannelError(this, e);
        }

        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
            Close();
        }
        /// <summary>
        /// 关闭通道
        /// </summary>
        public void Close()
        {
            Close(false);
        }

        /// <summary>
        /// 关闭通道
        /// 
        /// </summary>
        /// <param name="RemotingDispose">客户端与服务端都会调用，如果是服务端主动关闭则设置为true</param>
        public virtual void Close(bool RemotingDispose)
        {
            try
            {
                lock (mSendLock)
                {
                    // The flag lets ChannelDispose fire only once; the releases below check for
                    // null, so a later call skips anything already released.
                    if (!_IsDisposed)
                    {
                        _IsDisposed = true;
                        if (ChannelDispose != null)
                            ChannelDispose(this, RemotingDispose);
                    }
                    if (NetSocket != null)
                    {
                        NetSocket.Close();
                        NetSocket = null;
                    }
                    if (NetStream != null)
                    {
                        this.NetStream.Close();
                        this.NetStream = null;
                    }

                    if (mCurSenderStream != null)
                    {
                        mCurSenderStream.Close();
                        mCurSenderStream = null;
                    }
                    
                    if (mSafeReader != null)
                    {
                        mSafeReader.Close();
                        mSafeReader = null;
                    }
                    if (mFixedLengthSafeReadStream != null)
                    {
                        try
                        {
                            mFixedLengthSafeReadStream.Close();
                            mFixedLengthSafeReadStream = null;
                        }
                        catch (System.Exception ex)
                        {
                            Log.Invoke("mFixedLengthSafeReadStream.Close error!{0}", ex);
                        }
                    }
                    if (ThisReader != null)
                    {
                        ThisReader.Close();
                        ThisReader = null;
                    }

                    if (ThisWriter != null)
                    {
                        ThisWriter.Close();
                        ThisWriter = null;
                    }

                    if (ThisInStream != null)
                    {
                        ThisInStream.Dispose();
                        ThisInStream = null;
                    }
                    if (mSendArgs != null)
                    {
                        mSendArgs.Dispose();
                        mSendArgs = null;
                    }
                    if (mReciveArgs != null)
                    {
                        mReciveArgs.Dispose();
                        mReciveArgs = null;
                    }
                }
            }
            catch (System.Exception e)
            {
                OnError(e);
            }
            finally
            {
                // Runs even when the cleanup throws. It waits for any OnRecive in progress before
                // returning the receive buffer.
                lock (mReciveLock)
                {
                    ReturnBufferToPool();
                }
                // Drops the references to the server and sink, so a later receive completion
                // cannot reach the sink.
                mServer = null;
                mChannelSink = null;
            }
        }
	}
}
