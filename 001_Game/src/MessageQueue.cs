using System;
using System.Collections.Generic;
using Game.IO;
using Game.Messages;
using Game.Net;
using System.IO;


public enum eRemotingObjectType : byte
{
    None = 0,
    ProxyObjectClient,
    ProxyObjectServer,
    ProxyInfoServer,
    ProxyInfoClient,

    Max,
}

namespace Game
{
    public class RemotingGuidAttribute : MsgType8Attribute
    {
        public RemotingGuidAttribute(eRemotingObjectType _type)
            : base((byte)_type) { }
    }
}

namespace Game.NetObject
{
    public class MessageQueue
    {
        private Queue<MessageCallBase> mAllMsgs = new Queue<MessageCallBase>();
        public delegate void MessageErrorFun(bool isRecive, IMessage msg, Exception e);
        public delegate void ReciveMessage(MessageCall msg);
        public event ReciveMessage onReciveMessage;
        public event MessageErrorFun onMessageError;

        public delegate void SendMessageFun(MessageCallBase msg, bool isPost);
        public event SendMessageFun onSendMessage;


        ChunkedQueueMemoryStream sendStream;
        BinaryWriter _writer;
        IArrayPool<byte> buffPool;
        MessageSerialNumber serialNumberTemp = new MessageSerialNumber();
        uint mNextSendID;
        uint mNextCheckReciveID;
        uint mProcessedReciveID;
        bool mIsEnsure;
        private Dictionary<int, Delegate> mDelegates;

        public MessageQueue(IArrayPool<byte> _buffPool, eNetQueueType _netQueueType, uint _nextSendID, uint _reciveID)
        {
            this.mNextSendID = _nextSendID;
            this.mNextCheckReciveID = _reciveID;
            this.mIsEnsure = _netQueueType == eNetQueueType.Ensure;
            this.buffPool = _buffPool;
        }
        BinaryWriter writer
        {
            get
            {
                if (sendStream == null)
                {
                    sendStream = new ChunkedQueueMemoryStream(buffPool);
                    _writer = new BinaryWriter(sendStream);
                } 
                return _writer;
            }
        }

        Dictionary<int, Delegate> delegates
        {
            get
            {
                if (mDelegates == null) {
                    mDelegates = new Dictionary<int, Delegate>();
                }
                return mDelegates;
            }
        }

        public uint nexSendID { get { return mNextSendID; } }
        public uint nextReciveID { get { return mNextCheckReciveID; } }
        public bool hasMessage { get { return mAllMsgs.Count != 0; } }

        public bool hasWillSendMessage
        {
            get
            {
                if (sendStream != null)
                {
                    return sendStream.Length > 0;
                }
                return false;
            }
        }

        public int allMessageCount { get { return mAllMsgs.Count; } }

        public IEnumerable<MessageCallBase> allMsgs
        {
            get
            {
                return mAllMsgs;
            }
        }


        /// <summary>
        /// return true - souce target ant current sendting target is same!
        /// false - different, notify remote client clean cache!
        /// </summary>
        public bool ReSendAll(uint RemotingNextReciveID)
        {
            if (sendStream != null)
            {
                sendStream.Clear();
            }
            if (mAllMsgs.Count == 0) {
                return RemotingNextReciveID == mNextSendID;
            }
            uint souceTarget = mAllMsgs.Peek().id;

            uint distTarget = RemotingNextReciveID;
            if (MessageCallBase.InSameCycle(distTarget, souceTarget))
            {
                bool hasPrint = false;
                foreach (var item in mAllMsgs)
                {
                    if (!hasPrint)
                    {
                        if (item.id == distTarget)
                        {
                            hasPrint = true;
                            WriteMsg(item);
                        }
                    }
                    else
                    {
                        WriteMsg(item);
                    }
                }

                bool isResend= hasPrint || RemotingNextReciveID == mNextSendID;
                return isResend;
            }
            else
            {
                while (mAllMsgs.Count > 0)
                {
                    var msg = mAllMsgs.Dequeue();
                    var call = msg as MessageCall;
                    if (call != null)
                    {
                        call.SetResult(null);
                    }
                    MessageAlloc.DestroyMessage(msg);
                }
                return false;
            }
        }


        private void WriteMsg(IMessage msg)
        {
            ChannelSink.WriteMessage(writer, msg);
        }

        public void Clear()
        {
            this.mNextSendID = 0;
            this.mNextCheckReciveID = 0;
            this.mProcessedReciveID = 0;
            if (sendStream != null)
            {
                sendStream.Clear();
            }
            mAllMsgs.Clear();
        }

        public void AddSend(MessageCallBase msg)
        {
            try
            {
                msg.SetID(mNextSendID);
                mNextSendID = MessageCallBase.NexID(mNextSendID);
                mAllMsgs.Enqueue(msg);
                WriteMsg(msg);
                if (onSendMessage != null)
                {
                    onSendMessage(msg, false);
                }
            }
            catch (Exception e)
            {
                OnMessageError(false, msg, e);
            }
        }

        public void AddPostSend(MessageCallBase msg)
        {
            try
            {
                msg.SetID(255);
                WriteMsg(msg);
                if (onSendMessage != null)
                {
                    onSendMessage(msg, true);
                }
            }
            catch (Exception e)
            {
                OnMessageError(false, msg, e);
            }
        }

        public void OnMessageError(bool isRecive, IMessage msg, Exception e)
        {
            MyLog.LogError("net {0} message {1}.error:{2}", isRecive ? "recive" : "send", msg.contexInfo, e);
            if (onMessageError != null)
            {
                onMessageError(isRecive, msg, e);
            }
        }

        public void ProcessReciveMessage(NetQueueBaseObject netQueue, IMessage msg)
        {
#if !DEBUG_EXCEPTION
            try
            {
#endif
                ProcessReciveMessageUnSafe(netQueue, msg);
#if !DEBUG_EXCEPTION
            }
            catch (Exception e)
            {
                OnMessageError(true, msg, e);
            }
#endif
        }

        public void ProcessReciveMessageUnSafe(NetQueueBaseObject netQueue, IMessage msg)
        {
            var msgCall = msg as MessageCallBase;
            if (msgCall != null)
            {
                if (msgCall.id != 255 && msgCall.id != nextReciveID)
                {
                    throw new MessageSerializeIDExeption(msgCall.id, nextReciveID);
                }
                _ProcessCallReciveMessage(netQueue, msgCall);
            }
            else
            {
                var serialNum = msg as MessageSerialNumber;
                if (serialNum != null)
                {                    
                    _ProcessReciveResult(MessageCallBase.ProID(serialNum.nextSerialNumber), null);
                }
                else
                {
                    SafeLog.LogError("ProcessReciveMessages type error!type:{0}", msg.GetMsgType());
                }
            }
        }

        private bool _ProcessCallReciveMessage(NetQueueBaseObject netQueue, MessageCallBase baseCall)
        {
            var call = baseCall as MessageCall;
            if (call != null)
            {
                if (call.method == null)
                {
                    return false;
                }
                object oTarget = netQueue.FindTarget(call.method.remotingType);
                if (oTarget == null)
                {
                    MyLog.LogError("Invoke target null {0}", baseCall.contexInfo);
                    return false;
                }
                if (call.id != 255)
                {
                    mNextCheckReciveID = MessageCallBase.NexID(call.id);
                }
                Invoke(oTarget, call);
                if (onReciveMessage != null)
                {
                    onReciveMessage(call);
                }
            }
            else
            {
                var result = baseCall as MessageCallResult;
                if (result == null)
                {
                    return false;
                }
                mNextCheckReciveID = MessageCallBase.NexID(result.id);
                _ProcessReciveResult(result.resultMsgID, result);
            }

            if (!MessageCallBase.InSameCycle(MessageCallBase.NexID(nextReciveID), mProcessedReciveID))
            {
                FlushSendID();
            }
            return true;
        }


        public bool FlushSendID()
        {
            if (mProcessedReciveID != nextReciveID)
            {
                serialNumberTemp.Init(mIsEnsure, nextReciveID);
                ChannelSink.WriteMessage(writer, serialNumberTemp);
                mProcessedReciveID = nextReciveID;
                return true;
            }
            return false;
        }

        MessageCallResult Invoke(object target, MessageCall callMsg)
        {
            var result = callMsg.invoke(mIsEnsure, target);
            if (result != null && callMsg.id != 255)
            {
                AddSend(result);
                mProcessedReciveID = nextReciveID;
            }
            return result;
        }

        void _ProcessReciveResult(uint nextReciveMsgID, MessageCallResult result)
        {
            while (mAllMsgs.Count > 0)
            {
                var msg = mAllMsgs.Peek();
                var call = msg as MessageCall;
                if (call != null)
                {
                    if (call.id == nextReciveMsgID)
                    {
                        mAllMsgs.Dequeue();
                        call.SetResult(result);
                        MessageAlloc.DestroyMessage(msg);
                        break;
                    }
                    else
                    {
                        mAllMsgs.Dequeue();
                        call.SetResult(null);
                        MessageAlloc.DestroyMessage(msg);
                    }
                }
                else
                {
                    // A queued result ends the drain when the acknowledgement names its id, so
                    // later calls keep waiting for their own answers.
                    mAllMsgs.Dequeue();
                    bool isLast = msg.id == nextReciveMsgID;
                    MessageAlloc.DestroyMessage(msg);
                    if (isLast)
                    {
                        break;
                    }
                }
            }
        }

        public bool ProcessSendMessage(IChannel channel)
        {
            bool isSended = FlushSendID();

            if (sendStream != null && sendStream.hasChunk)
            {
                try
                {
                    ChannelSink.Send(channel, sendStream);
                }
                finally
                {
                    sendStream.Clear();
                }
                return true;
            }
            return isSended;
        }
    }
}
