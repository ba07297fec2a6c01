/*
 * Binds a message queue to local handler objects and to an optional chain of further sinks.
 * Outgoing calls are built by sender objects and written through the queue. A send pass writes
 * this queue, then the Next chain, then flushes the channel. Incoming messages whose ensure flag
 * matches this object go to the queue, which finds handlers through FindTarget; other messages are
 * handed down the Next chain. Calls whose handler type has no receiver yet are parked and replayed
 * in arrival order once a receiver exists.
 */
using System;
using System.Collections.Generic;
using Game.IO;
using Game.Messages;
using Game.Net;


namespace Game.NetObject
{
    public class NetQueueBaseObject : IMessageSink
    {
        /// <summary>
        /// Pairs a remoting type descriptor with the object that runs calls of that type;
        /// FindTarget compares the requested type against localType.
        /// </summary>
        class MessageReciver : IMessageReciver
        {
            RemotingTypeCatch mLocalType;
            object mTarget;
            public MessageReciver(RemotingTypeCatch _LocalType, object _Target)
            {
                mLocalType = _LocalType;
                mTarget = _Target;
            }

            public RemotingTypeCatch localType { get { return mLocalType; } }

            public object target { get { return mTarget; } }
        }

        /// <summary>
        /// Builds calls for one remote type and hands them to the owner's single queue. Send queues
        /// the call with a sequence id, so it is kept for resending and for matching its result.
        /// PostSend writes it once with id 255 and keeps no copy.
        /// </summary>
        class MessageSender : IMessageSender
        {
            NetQueueBaseObject mNetQueue;
            RemotingTypeCatch mRemotingType;
            bool mIsEnsure;
            /// <summary>
            /// Scratch call reused by the name-based and method-based PostSend overloads.
            /// AddPostSend serializes it into the send stream at once and does not queue it, so it
            /// can be released right after.
            /// </summary>
            MessageCall tempMsg = new MessageCall();
            public MessageSender(NetQueueBaseObject _netQueue,  RemotingTypeCatch _remotingType)
            {
                mNetQueue = _netQueue;
                mRemotingType = _remotingType;
                // Takes the owner's ensure mode; the overload below takes an explicit mode, but
                // both send through the same owner queue.
                mIsEnsure = _netQueue.mIsEnsure;
            }

            public MessageSender(NetQueueBaseObject _netQueue, RemotingTypeCatch _remotingType, eNetQueueType _netQueueType)
            {
                mNetQueue = _netQueue;
                mRemotingType = _remotingType;
                mIsEnsure = _netQueueType == eNetQueueType.Ensure;
            }

            public RemotingTypeCatch remotingType { get { return mRemotingType; } }
            public NetQueueBaseObject netQueue { get { return mNetQueue; } }

            public bool isEnsure { get { return mIsEnsure; } }

            public MessageCall Make(string funName, params object[] args)
            {
                return MessageCall.Make(remotingType, mIsEnsure, funName, args);
            }

            public MessageCall Make(MethodCallInfo method, params object[] args)
            {
                return MessageCall.Make(method, mIsEnsure, args);
            }

            public IAsyncCall Send(string funName, params object[] args)
            {
                MessageCall call = Make(funName, args);
                // Make can return null; then nothing is queued and the caller gets null back.
                if (call != null)
                {
                    mNetQueue.messageQueue.AddSend(call);
                }
                return call;
            }

            public IAsyncCall Send(MethodCallInfo method, params object[] args)
            {
                var call = MessageCall.Make(method, mIsEnsure, args);
                if (call != null)
                {
                    mNetQueue.messageQueue.AddSend(call);
                }
                return call;
            }


            public void PostSend(string funName, params object[] args)
            {
                tempMsg.Init(this, funName, args);
                mNetQueue.messageQueue.AddPostSend(tempMsg);
                tempMsg.Release();
            }

            public void PostSend(MethodCallInfo method, params object[] args)
            {
                tempMsg.Init(isEnsure, method, args);
                mNetQueue.messageQueue.AddPostSend(tempMsg);
                tempMsg.Release();
            }

            public void PostSend(MessageCall msg)
            {
                if (msg != null)
                {
                    mNetQueue.messageQueue.AddPostSend(msg);
                }
            }

            public void PostSend(IEnumerable<MessageCall> msgs)
            {
                foreach (var item in msgs)
                {
                    mNetQueue.messageQueue.AddPostSend(item);
                }
            }
        }



        /// <summary>
        /// Holds the send and receive sequence ids, the calls still awaiting results and the
        /// pending send stream.
        /// </summary>
        protected MessageQueue mMessageQueue;
        
        List<IMessageReciver> mRecivers = new List<IMessageReciver>();
        /// <summary>
        /// Receiver last matched by FindTarget or last added; RemoveReciver clears it when that
        /// receiver is removed.
        /// </summary>
        IMessageReciver lastReciver;
        bool mIsEnsure;
        
        /// <summary>
        /// _sendID and _reciveID seed the queue's first outgoing id and the first incoming id it
        /// expects. Queue errors are routed to the virtual OnMessageError so subclasses can react,
        /// for example by closing the channel.
        /// </summary>
        public NetQueueBaseObject(IArrayPool<byte> pool, RemotingTypeCatchMgr _RemotingTypeCatch, eNetQueueType _netQueueType, uint _sendID = 0, uint _reciveID = 0)
        {
            mRemotingTypeCatch = _RemotingTypeCatch;
            mIsEnsure = _netQueueType == eNetQueueType.Ensure;
			mMessageQueue = new MessageQueue(pool, _netQueueType, _sendID, _reciveID);
			messageQueue.onMessageError += OnMessageError;
        }

        public eNetQueueType netQueueType
        {
            get
            {
                return mIsEnsure ? eNetQueueType.Ensure : eNetQueueType.Unensure;
            }
        }

        RemotingTypeCatchMgr mRemotingTypeCatch;
        public RemotingTypeCatchMgr remotingTypes
        {
            get
            {
                return mRemotingTypeCatch;
            }
        }

        IMessageSink mNext;
        public IMessageSink Next
        {
            get { return mNext; }
            set
            {
                mNext = value;
            }
        }

        public object data
        {
            get;set;
        }public object tempData
        {
            get;set;
        }

        /// <summary>
        /// Set by NotifyFlush so the next send pass flushes the channel even if nothing was
        /// written; that pass resets it.
        /// </summary>
        bool mFoceFlush;
        
        public bool hasShutdownReciv { get; protected set; }

        public event CallReciveMessageFun onCallReciveMessage;
        public event MessageErrorDel onMessageError;
        public event ErrorDel onError;

        public MessageQueue messageQueue
        {
            get
            {
                return mMessageQueue;
            }
        }

        public void NotifyFlush()
        {
            mFoceFlush = true;
        }

        public IMessageReciver AddReciver(Type localType, object target)
        {
            // A null target is logged but still registered. FindTarget then returns null for that
            // type, so calls of that type are parked rather than run.
            if (target == null)
            {
                MyLog.LogError("AddReciver {0} tatget is null", localType);
            }
            var sender = new MessageReciver(mRemotingTypeCatch.FindByType(localType), target);
            mRecivers.Add(sender);
            lastReciver = sender;
            return sender;
        }

        public IMessageSender AddSender(Type _remotingType)
        {
            return new MessageSender(this, mRemotingTypeCatch.FindByType(_remotingType));
        }

        public IMessageSender AddSender(Type _remotingType, eNetQueueType _NetQueueType)
        {
            return new MessageSender(this, mRemotingTypeCatch.FindByType(_remotingType), _NetQueueType);
        }

        public void RemoveReciver(IMessageReciver reciver)
        {
            mRecivers.Remove(reciver);

            if (lastReciver == reciver)
            {
                lastReciver = null;
            }
        }


        /// <summary>
        /// sended also takes in the Next chain's result, so this level flushes the channel when any
        /// later sink wrote, even if this queue wrote nothing.
        /// </summary>
        public bool ProcessSendMessageUnSafe(Net.IChannel channel)
        {
            bool sended = false;
            sended = mMessageQueue.ProcessSendMessage(channel);
            if (Next != null)
            {
                sended |= Next.ProcessSendMessageUnSafe(channel);
            }
            if (sended || this.mFoceFlush)
            {
                mFoceFlush = false;
                channel.Flush();
            }
            return sended;
        }

        /// <summary>
        /// An exception goes to the virtual OnError, which a channel sink turns into a close
        /// request, and the pass reports nothing sent.
        /// </summary>
        public bool ProcessSendMessage(Net.IChannel channel)
        {
            try
            {
                return ProcessSendMessageUnSafe(channel);
            }
            catch (Exception e)
            {
				OnError("ProcessSendMessage error!",e);
                return false;
            }
        }
        public virtual void OnMessageError(bool isRecive, IMessage msg, Exception e)
        {
            if (onMessageError != null )
            {
                onMessageError(isRecive, msg, e);
            }
        }

		protected virtual void OnError(string _name, Exception e)
        {
			MyLog.LogError("net error:{0} !{1}",_name,e);
            if (onError != null)
            {
                onError(e);
            }
        }

        Queue<IMessage> mNoActiveMsgCatch;
        void AddToNoActiveMsgCatch()
        {
        }

        /// <summary>
        /// Returns true when the message was kept (parked, or kept by the next sink); false tells
        /// the caller it may destroy it, as it may once the queue has run it, because the queue
        /// keeps no message it receives. Once receiving is shut down every message is dropped here.
        /// </summary>
        public bool ProcessReciveMessageUnSafe(IMessage msg)
        {
            if (hasShutdownReciv)
            {
                return false;
            }
            // Fires for each message not refused by the shutdown check, before routing, whichever
            // path then takes it; a channel sink uses it to refresh its last-receive time.
            if (onCallReciveMessage != null)
            {
                onCallReciveMessage(msg);
            }
            // Only messages of this object's ensure mode are handled here. The rest go down the
            // Next chain; with no next sink they are logged and reported as not kept.
            if (mIsEnsure == msg.isEnsure)
            {
                // Parked calls are replayed before the new message so they reach the queue in
                // arrival order, which its sequence-id check relies on. Replay stops at the first
                // call whose target is still missing, and later calls stay behind it.
                if (mNoActiveMsgCatch != null)
                {
                    while (mNoActiveMsgCatch.Count > 0)
                    {
                        var oldItem = mNoActiveMsgCatch.Peek();
                        object obj = FindTarget(oldItem.method.remotingType);
                        if (obj == null)
                        {
                            break;
                        }
                        else
                        {
                            mNoActiveMsgCatch.Dequeue();
                            mMessageQueue.ProcessReciveMessage(this, oldItem);
                        }
                    }
                    if (mNoActiveMsgCatch.Count == 0)
                    {
                        // Dropping the emptied queue lets the null check above skip this drain on
                        // later messages.
                        mNoActiveMsgCatch = null;
                    }
                }
                MessageCall call = msg as MessageCall;
                if (call != null)
                {
                    // No receiver is registered for the call's type yet, so the call is parked and
                    // reported as kept, which stops the caller from destroying it.
                    object obj = FindTarget(call.method.remotingType);
                    if (obj == null)
                    {
                        if (mNoActiveMsgCatch == null)
                        {
                            mNoActiveMsgCatch = new Queue<IMessage>();
                        }
                        mNoActiveMsgCatch.Enqueue(msg);
                        return true;
                    }
                }
                // Unless DEBUG_EXCEPTION is defined, the queue catches handler errors and reports
                // them through OnMessageError, so this path still returns false.
                mMessageQueue.ProcessReciveMessage(this, msg);
            }
            else
            {
                if (mNext != null)
                {
                    return mNext.ProcessReciveMessageUnSafe(msg);
                }
                SafeLog.LogError("ProcessReciveMessages error! not find isEnsure:{0},method:{1}", msg.isEnsure, msg.contexInfo);
            }
            return false;
        }

        /// <summary>
        /// Checks the cached receiver first, then scans in registration order and caches the hit.
        /// Example: with receivers A then B, a lookup of B scans to index 1 and caches B, so the
        /// next lookup of B needs no scan. With two receivers of one type, the cached one wins,
        /// otherwise the earliest.
        /// </summary>
        public object FindTarget(RemotingTypeCatch targetType)
        {
            if (lastReciver != null && lastReciver.localType == targetType)
            {
                return lastReciver.target;
            }

            for (int i = 0; i < mRecivers.Count; i++)
            {
                var item = mRecivers[i];
                if (item.localType == targetType)
                {
                    lastReciver = item;
                    return item.target;
                }
            }
            return null;
        }
    }
}
