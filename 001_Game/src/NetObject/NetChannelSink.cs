using System;
using System.Collections.Generic;
using Game.IO;
using Game.Messages;
using Game.Net;

namespace Game.NetObject
{
    public abstract class NetChannelSink : NetQueueBaseObject, INet
    {
        public event Action<NetChannelSink> OnCloseEvent;

        public abstract Net.IChannel channel { get; }

        protected ThreadSafeQueue<IMessage> mReciveMsgs = new ThreadSafeQueue<IMessage>();

        internal bool HasAddToServerProcessList;

        private int mReciveActiveTimeOut = 0;//zero means never timeout
        private int ActiveCycleTime = 0;
        protected int mLastReciveMessageTime;
        protected int lastSendActiveTime;// client last send active time
        private RemotingTypeCatch netType;
        private MethodCallInfo activeMethod;

        public bool IsConnected
        {
            get
            {
                if (channel != null)
                {
                    return channel.IsConnected;
                }
                return false;
            }
        }

        public bool hasSendData
        {
            get
            {
                return channel.hasSendData;
            }
        }

		public int ReciveCount
		{
			get
			{
				return mReciveMsgs.dataCount;
			}
		}

        protected bool hasClosed;
        protected int waiteTimeToClose = -1;


        public float pingSpeed;
        public NetChannelSink(IArrayPool<byte> send_pool, RemotingTypeCatchMgr _remotingTypeCatch, eNetQueueType _NetQueueType)
            :base(send_pool, _remotingTypeCatch, _NetQueueType)
        {
            mLastReciveMessageTime = TimeMgr.singleton.second;
            onCallReciveMessage += (msg) => { mLastReciveMessageTime = TimeMgr.singleton.second; };
            var reciver=AddReciver(typeof(INet), this);
            netType = reciver.localType;
            activeMethod = netType.Find("Active");
        }

        public void SetReciveActiveTimeOut(int iLiveTime)
        {
            this.mReciveActiveTimeOut = iLiveTime;
        }

        public void SetActiveCycleTime(int _ActiveCycleTime)
        {
            ActiveCycleTime = _ActiveCycleTime;
            if (ActiveCycleTime > 0)
            {
                lastSendActiveTime = TimeMgr.singleton.second;
            }
            else
            {
                lastSendActiveTime = 0;
            }
        }


        /// <summary>
        /// Reciving maybe multithreing,but message Process only at main thread!
        /// </summary>
        public int ReciveMessage(IMessage msg)
        {
			return mReciveMsgs.AddData(msg);
        }

        public void PostSend(MessageCall call)
        {
            mMessageQueue.AddPostSend(call);
        }

        public void PostSend(IEnumerable<MessageCall> calls)
        {
            foreach (var item in calls)
            {
                mMessageQueue.AddPostSend(item);
            }
        }

        private void ProcessReciveMessages(Queue<IMessage> msgs)
        {
            while (msgs.Count > 0)
            {
                var msg = msgs.Dequeue();
                bool isMessageUsed = true;
                try
                {
                    isMessageUsed = ProcessReciveMessageUnSafe(msg);
                }
                catch (Exception e)
                {
                    OnMessageError(true, msg, e);
                }
                finally
                {
                    if (!isMessageUsed)
                    {
                        MessageAlloc.DestroyMessage(msg);
                    }
                }
            }
        }

        public virtual void Close()
        {
			mReciveMsgs.Clear();
            mMessageQueue.Clear();
            if (channel != null)
            {
                if (!hasClosed)
                {
                    hasClosed = true;
                    OnClose();
                }
                this.channel.Close();
            }
        }

        protected virtual void OnClose()
        {
            hasShutdownReciv = true;
            if (OnCloseEvent != null)
            {
                OnCloseEvent(this);
            }
        }

        public void ProcessSendMessages()
        {
            if (channel != null)
            {
                if (channel.IsConnected)
                {
                    ProcessSendMessage(channel);
                }
                else if (channel.IsClosed)
                {
                    Close();
                }
            }
        }

        public virtual void ProcessMessages()
        {
#if !DEBUG_EXCEPTION
            try
            {
#endif
                if (mReciveMsgs.dataCount > 0)
                {
                    mReciveMsgs.ProcessDatas(ProcessReciveMessages);
                }

                ProcessSendMessages();
#if !DEBUG_EXCEPTION
            }
            catch (Exception e)
            {
                SafeLog.LogError("{0}ProcessMessages error:{1}", this, e.StackTrace);
                Close();
            }
#endif
        }

        public void ShutdownReciv()
        {
            if (channel != null)
            {
                hasShutdownReciv = true;
                this.channel.ShutdownReciv();
            }
        }


        public override void OnMessageError(bool isRecive, IMessage msg, Exception e)
        {
            base.OnMessageError(isRecive, msg, e);
            NotifyClose(string.Format("OnMessageError isRecive:{0}", isRecive));
        }

        protected override void OnError(string _name, Exception e)
        {
            base.OnError(_name, e);
            NotifyClose(string.Format("OnError:{0}", _name));
        }

        public bool  willClose
        {
            get
            {
                return waiteTimeToClose > 0;
            }
        }

        public virtual void NotifyClose(string context,int _WaiteTime=10)
        {
            hasShutdownReciv = true;
            if (channel == null || channel.IsClosed)
            {
                return;
            }
            channel.ShutdownReciv();
            waiteTimeToClose = TimeMgr.singleton.curTime.second + _WaiteTime;
            this.PostSend(MessageCall.Make(netType,false, "RequestCloseNet"));
            
            MyLog.LogWarning("notify net {0} clost context:{1},addr[{2}:{3}] , ActiveCycleTime:{4}", this,context,channel.remoteIP,channel.remotePort , ActiveCycleTime);
            
        }
        void INet.Active()
        { 
        }


        void INet.RequestCloseNet()
        {
            Close();
        }

        void SendActive()
        {
            var msg = MessageAlloc.CreateMessageCall();
            msg.Init(false, activeMethod);
            messageQueue.AddSend(msg);
            var curTime = DateTime.Now;
            msg.OnResult = (obj) =>
                {
                    pingSpeed =(float)(DateTime.Now - curTime).TotalSeconds;
                };
            lastSendActiveTime = TimeMgr.singleton.second;
        }

        void UpdateActive(TimeInfo t)
        {
            if (ActiveCycleTime > 0)
            {
                if (t.second > lastSendActiveTime + ActiveCycleTime)
                {
                    SendActive();
                }
            }
            if (waiteTimeToClose > 0)
            {
                if (t.second >= waiteTimeToClose || !channel.hasSendData)
                {
                    waiteTimeToClose = -1;
                    Close();
                }
            }
            else
            {//time out test
                if (mReciveActiveTimeOut > 0)
                {
                    if (t.second > mLastReciveMessageTime + mReciveActiveTimeOut)
                    {
                        mLastReciveMessageTime = t.second;
                        NotifyClose("time out");
                    }
                }
            }
        }

        public virtual void Update(TimeInfo t)
        {
            if (channel != null)
            {
                ProcessMessages();
                if (channel.IsConnected)
                {
                    UpdateActive(t);
                }
            }
        }
    }


    public class ServerNetChannelSink : NetChannelSink
    {
        private IChannel mChannel;
        public ServerNetChannelSink(BaseServerObject _server, Net.IChannel _channel, eNetQueueType _NetQueueType)
            : base(_server.send_pool, (_channel.channelSink as ChannelSink).remotingTypeCatch, _NetQueueType)
        {
            mChannel = _channel;
            mChannel.ChannelError += OnChannelError;
            mServer = _server;
            this.messageQueue.onSendMessage+= (msg,isPost) =>
                {
                    TryAddToServerProcessList();
                };
        }

        BaseServerObject mServer;
        public BaseServerObject server { get { return mServer; } }

        public override Net.IChannel channel
        {
            get
            {
                return mChannel;
            }
        }

        public virtual void FastUpdate(TimeInfo t)
        { 
        }
        public void TryAddToServerProcessList()
        {
            if (!HasAddToServerProcessList)
            {
                server.AddToServerProcessList( this);
            }
        }

        public virtual void OnChannelError(Net.IChannel socket, Exception e)
        {
        }
    }
}
