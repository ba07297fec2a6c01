/*
 * Collects messages that arrive on connected channels into a bounded queue and handles them later
 * on the logic pass. After handling them it flushes sends and runs a fast update for each
 * connection that received something. ChannelRecive is the producer. Update is the consumer: it
 * first runs actions queued on threadLogic, then ProcessReciveMessages, then per-connection
 * updates. Removals from the nets set are queued through threadLogic.AddRun, so they take effect
 * at a later UpdateRun.
 */
using System;
using System.Collections.Generic;
namespace Game.NetObject
{
	public class BaseServerObject
	{
		/// <summary>
		/// Pairs a received message with the connection it came from, so the queue can carry both
		/// to the processing pass.
		/// </summary>
		protected struct MessageInfo{
			public ServerNetChannelSink netSink;
			public Messages.IMessage msg;
			public static MessageInfo make(ServerNetChannelSink _netSink,Messages.IMessage _msg){
				MessageInfo info;
				info.msg = _msg;
				info.netSink = _netSink;
				return info;
			}
		}
		protected Game.Messages.RemotingTypeCatchMgr mRemotingTypeCatchs;
        /// <summary>
        /// Filled by ChannelRecive and drained by ProcessReciveMessages; built with a capacity
        /// argument of 1024.
        /// </summary>
        protected ThreadSafeBlockQuere<MessageInfo> mRicivedMessages = new ThreadSafeBlockQuere<MessageInfo>(1024);
		/// <summary>
		/// Lists the connections that received messages in the current pass. The
		/// HasAddToServerProcessList flag keeps each one listed once, and the list is cleared after
		/// the pass.
		/// </summary>
		private List<ServerNetChannelSink> mHasMessageSink = new List<ServerNetChannelSink>();
        public ThreadLogic threadLogic { get; protected set; }

        public IArrayPool<byte> send_pool
        {
            get;
            protected set;
        }
        protected HashSet<NetChannelSink> nets = new HashSet<NetChannelSink>();
        public int netCount { get { return nets.Count; } }
        /// <summary>
        /// If no ThreadLogic is supplied, the server creates its own, so threadLogic is never null
        /// afterwards.
        /// </summary>
        public BaseServerObject(IArrayPool<byte> _send_pool, Game.Messages.RemotingTypeCatchMgr remotingTypeCatch,ThreadLogic _logic)
        {
            send_pool = _send_pool;
			mRemotingTypeCatchs = remotingTypeCatch;
            threadLogic = _logic;
            if(threadLogic == null)
            {
                threadLogic = new ThreadLogic();
            }
        }
		protected virtual void ChannelDispose(Game.Net.IChannel socket, bool RemotingDispose)
        {
            ServerNetChannelSink net = socket.data as ServerNetChannelSink;
            // The close and removal are queued on the owning server's threadLogic, so nets changes
            // only when UpdateRun executes queued actions.
            net.server.threadLogic.AddRun(() => {
                net.Close();
                net.server.nets.Remove(net);
            });
        }
        protected virtual void ChannelRecive(Net.IChannel socket, Game.Messages.IMessage msg)
        {
            ServerNetChannelSink net = socket.data as ServerNetChannelSink;
            net.server.mRicivedMessages.Add(MessageInfo.make(net, msg));
        }
		public void AddToServerProcessList(ServerNetChannelSink net){
			if(!net.HasAddToServerProcessList){
				net.HasAddToServerProcessList = true;
				mHasMessageSink.Add(net);
			}
		}
        
        protected virtual void OnNetEndReciveProcess(NetChannelSink netSink)
        {

        }
		public virtual void ProcessReciveMessages()
        {
            mRicivedMessages.ProcessDatas((info) => {
                // DestroyMessage runs in the finally block only when ProcessReciveMessageUnSafe
                // returns false. Messages for closed or receive-shut-down channels, and messages
                // whose handler threw, keep true and are not destroyed here.
                bool Destory = true;
                try
                {
					if (info.netSink.channel != null && !info.netSink.hasShutdownReciv)
                    {
						AddToServerProcessList(info.netSink);
						Destory =  info.netSink.ProcessReciveMessageUnSafe(info.msg); 
					}
                }
                catch (Exception e)
                {
					info.netSink.OnMessageError(true,info.msg,e);
                }
                finally
                {
                    if (!Destory)
                    {
						Messages.MessageAlloc.DestroyMessage(info.msg);
                    }
                }
            }
            );
			TimeInfo t = TimeMgr.singleton.curTime;
			for(int i=0;i<mHasMessageSink.Count;++i){
				var sink = mHasMessageSink [i];
				if(sink.channel != null){
					// Cleared before the hooks run, so the sink can be listed again in the next
					// pass.
					sink.HasAddToServerProcessList = false;
					OnNetEndReciveProcess (sink);
					sink.ProcessSendMessages ();
					sink.FastUpdate (t);
				}
			}
			mHasMessageSink.Clear ();
        }
        public void Foreach(Action<NetChannelSink> transformNetObj)
        {
            foreach (var net in nets)
            {
                transformNetObj(net);
            }
        }
        public void Foreach<T>(Action<T> transformNetObj) where T : NetChannelSink
        {
            foreach (var net in nets)
            {
                T transformNet = net as T;
                if (transformNet != null)
                {
                    transformNetObj(transformNet);
                }
            }
        }
		/// <summary>
		/// Shared scratch message for Brodcast, so broadcast calls must not overlap.
		/// </summary>
		Game.Messages.MessageCall tempMsg = new Messages.MessageCall();
		public void Brodcast(Messages.RemotingTypeCatch remotingType,string funName,params object[] args)
        {
			Brodcast(remotingType,eNetQueueType.Net,funName,args);
        }
		public void Brodcast(Messages.RemotingTypeCatch remotingType,eNetQueueType _NetQueueType,string funName,params object[] args)
        {
			// Init's flag is true only for eNetQueueType.Ensure. The message is posted to every
			// connection and released once, after the loop.
			tempMsg.Init(remotingType,_NetQueueType == eNetQueueType.Ensure,funName,args);
            foreach (var net in nets)
            {
				net.PostSend(tempMsg);
            }
			tempMsg.Release();
        }
		public void ProcessSendMessage()
        {
			foreach(var net in nets)
			{
				net.ProcessSendMessage(net.channel);
			}
        }
		public virtual void Update(TimeInfo t)
		{
			// Actions queued in earlier passes, such as accepted connections and removals, run
			// before messages are processed.
			threadLogic.UpdateRun ();
            ProcessReciveMessages();
            foreach (var net in nets)
            {
                if (net.channel == null || net.channel.IsClosed)
                {
                    net.Close();
                    // Removing from nets inside this foreach would make the enumerator throw, so
                    // the removal is queued for the next UpdateRun.
                    threadLogic.AddRun(() => {
                        nets.Remove(net);
                    });
                }
                net.Update(t); 
            }
        }

        public virtual void Stop()
        {
            // Pending actions are dropped first, so a queued add cannot put a connection back
            // after the set is cleared.
            threadLogic.Clear();
            foreach (var net in nets)
            {
                net.Close();
            }
            nets.Clear();
			mHasMessageSink.Clear ();
        }
    }
}
