/*
 * Tracks pending request/reply exchanges by Guid and converts remote calls to and from byte
 * buffers. TranseSenderHelper serialises a call in MakeSend and remembers it by Guid; Result later
 * loads the reply into that call. Call runs an incoming call on a target and returns the
 * serialised result. TranseMessageHelper keeps callbacks per Guid and reports either the reply
 * buffer or an empty buffer on timeout. Both use FIFO queues, so replies are expected in send
 * order.
 */
using System;
using System.Collections.Generic;
using Game.Messages;
using System.IO;
using Game.IO;

namespace Game.NetObject
{
	public class TranseMessageHelper
	{
		struct MsgInfo{
			public Action<Guid,SysBuffer> callback;
			public Guid guid;
			public int time;
		}
		Queue<MsgInfo> MessageInfos = new Queue<MsgInfo>();
		int TimeOut = 15;
		public TranseMessageHelper(int _TimeOut){
			TimeOut = _TimeOut;
		}
		public void Update(TimeInfo t){
			while(MessageInfos.Count > 0){
				MsgInfo info = MessageInfos.Peek ();
				// Entries stay in add order, so the loop stops at the first one still waiting. For
				// example, an entry added at second 100 with TimeOut 15 fires with an empty buffer
				// once t.second reaches 115.
				if (t.second < info.time + TimeOut) {
					break;
				}
				MessageInfos.Dequeue ();
				if (info.callback != null) {
					info.callback (info.guid, default(SysBuffer));
				}
			}
		}
		public void AddMessage(Guid msg_guid,Action<Guid,SysBuffer> callback){
			MessageInfos.Enqueue (new MsgInfo{ guid = msg_guid, time = TimeMgr.singleton.second,callback = callback});
		}
		public void RemoveMessage(Guid msg_guid,SysBuffer buff){
			// Entries ahead of the matching Guid are dequeued and reported with an empty buffer.
			// If the Guid is not queued at all, the whole queue is emptied that way.
			while(MessageInfos.Count > 0){
				MsgInfo info = MessageInfos.Dequeue ();
				if (info.guid == msg_guid) {
					if (info.callback != null) {
						info.callback (info.guid, buff);
					}
					break;
				} else {
					if (info.callback != null) {
						info.callback (info.guid, default(SysBuffer));
					}
				}
			}
		}
	}
	public class TranseSenderHelper
	{
		public struct MsgSendInfo{
			public Guid guid;
			public SysBuffer buff;
		}
		struct msgInfo{
			public Guid guid;
			public MessageCall call;
		}
		Queue<msgInfo> mMessages = new Queue<msgInfo>();
		/// <summary>
		/// One stream, writer and reader are reused for every call, so calls on one helper must not
		/// overlap.
		/// </summary>
		ChunkedMemoryStream writeStream = new ChunkedMemoryStream(IO.BufferPool.BufferPool_4096);
		Game.Messages.RemotingTypeCatchMgr remotingTypes;
		BinaryWriter writer;
		StreamReadFromBuffer readStream = new StreamReadFromBuffer();
		BinaryReader reader;
		Messages.MessageCallResult TempResult = new Messages.MessageCallResult();

		public TranseSenderHelper(Game.Messages.RemotingTypeCatchMgr _RemotingTypes){
			remotingTypes = _RemotingTypes;
			writer = new BinaryWriter (writeStream);
			reader = new BinaryReader (readStream);
		}
		public SysBuffer MakeSendNonResult(Game.Messages.MessageCall msg){
			// Writing starts at 0 each time; the end position gives the size, and a second rewind
			// reads exactly those bytes into a new array.
			writeStream.Position = 0;
			msg.Save (writer);
			SysBuffer buff;
			int size = (int)writeStream.Position;
				buff.data = new byte[size];
				writeStream.Position = 0;
				writeStream.Read (buff.data, 0, buff.length);
			return buff;
		}
		public MsgSendInfo MakeSend(Game.Messages.MessageCall msg){
			Guid guid = Guid.NewGuid ();
			mMessages.Enqueue (new msgInfo{ guid = guid,call = msg});
			MsgSendInfo info;
			info.guid = guid;
			info.buff = MakeSendNonResult (msg);
			return info;
		}
		public void Result(object target,Guid guid,SysBuffer buff){
			while(mMessages.Count > 0){
				msgInfo info = mMessages.Dequeue ();
				if (info.guid == guid) {
					// An empty reply sets a null result, and every call queued ahead of the
					// matching Guid also gets null.
					if (buff.length > 0) {
						readStream.ReSet (buff.data, 0, buff.length);
						TempResult.Load (reader, remotingTypes);
						info.call.SetResult (TempResult);
						if(TempResult.method != null)
						{
							TempResult.method.AddReciveSize(buff.length);
						}
					} else {
						info.call.SetResult (null);
					}
					break;
				}else{
					info.call.SetResult (null);
				}
			}
		}
		public MessageCall Load(MessageCall msg,SysBuffer buff){
			if (buff.length <= 0) {
				return null;
			}
			readStream.ReSet (buff.data, 0, buff.length);
			msg.Load (reader, remotingTypes);
			if(msg.method != null)
			{
				msg.method.AddReciveSize(buff.length);
			}
			return msg;
		}
		public SysBuffer Call(object target,bool _isEnsure, MessageCall call)
		{
			MessageCallResult result = call.invoke (_isEnsure, target);
			if (result == null) {
				return default(SysBuffer);
			}
			writeStream.Position = 0;
			result.Save (writer);
			SysBuffer buff;
			int size = (int)writeStream.Position;
				buff.data = new byte[size];
				writeStream.Position = 0;
				writeStream.Read (buff.data, 0, buff.length);
			return buff;
		}
		public SysBuffer Call(object target,bool _isEnsure,SysBuffer buff)
		{
			if (buff.length <= 0) {
				return default(SysBuffer);
			}
			readStream.ReSet (buff.data, 0, buff.length);
			// Decoded into the shared tempMsg, which the next call overwrites.
			tempMsg.Load (reader, remotingTypes);
			if(tempMsg.method != null)
			{
				tempMsg.method.AddReciveSize(buff.length);
			}
			MessageCall call = tempMsg;
			MessageCallResult result = call.invoke (_isEnsure, target);
			if (result == null) {
				return default(SysBuffer);
			}
			writeStream.Position = 0;
			result.Save (writer);
			SysBuffer sendbuff;
			int size = (int)writeStream.Position;
				sendbuff.data = new byte[size];
				writeStream.Position = 0;
				writeStream.Read (sendbuff.data, 0, sendbuff.length);
			return sendbuff;
		}
		MessageCall tempMsg = new MessageCall();
	}
}
