/*
 * Frames messages on one socket connection. OnRecive reads four-byte headers and decodes a body
 * straight from the socket when all of it has arrived. Otherwise it copies bytes into a pooled
 * chunked buffer until the header or body is complete, and TryAsycReciveMsg then decodes from that
 * buffer. asyncHeder, hasAsyncHeder and AsycReadBuffLenth carry this partial state between calls,
 * so an instance serves a single connection. WriteMessage writes a placeholder header and the
 * body, then patches in the length, and Send drains a chunked queue into the channel.
 */
using System;
using System.IO;
using Game.IO;
using Game.Net;

namespace Game.Messages
{
	
	public class ChannelSink:  IChannelSink
	{
		public ChannelSink(
			RemotingTypeCatchMgr _catch ,
			EventChannelReciveMessage reciveCallBack 
			)
		{
			this.mCallMgr = _catch;
			OnReciveMessage = reciveCallBack;
		}

		RemotingTypeCatchMgr mCallMgr;
		public RemotingTypeCatchMgr remotingTypeCatch { get { return mCallMgr; } }

		private EventChannelReciveMessage OnReciveMessage;

		

		MessageHeder asyncHeder;
		bool hasAsyncHeder = false;

		ChunkedMemoryStream ReciveBuffStream;
		BinaryReader ReciveReader;

		/// <summary>
		/// Bytes still missing from the buffered header or body; -1 or 0 means no buffered read is
		/// pending, and 0 right after a read means the buffered item is complete.
		/// </summary>
		int AsycReadBuffLenth = -1;

		private void loadFromSock(SocketHandler sock , MessageHeder heder)
		{
			// The reader is bounded to the body length, and any bytes the message leaves unread
			// are skipped below so the next header starts in the right place.
			sock.FixedSafeReaderLength(heder.length);
			IMessage msg = MessageAlloc.CreateMessage(heder.msgType);
			if( msg == null )
			{
                throw new Exception("msssage _type error !type =" + heder.msgType) ;
			}
			msg.Load(sock.mSafeReader , mCallMgr);
			if( !sock.mFixedLengthSafeReadStream.FoundEnd )
			{
			    sock.mFixedLengthSafeReadStream.ReadToEnd();
			}
			if(msg.method != null)
			    msg.method.AddReciveSize( heder.length+4);
			OnReciveMessage(sock, msg);

		}

		private static void CheckHederLength(MessageHeder heder)
		{
			if( heder.length > MessageHeder.MAX_BYTE_COUNT )
			{
				throw new InvalidDataException("message length error !length =" + heder.length);
			}
		}

		private void ReadMoreAsyc(SocketHandler sock)
		{
			if( ReciveBuffStream == null )
			{
				ReciveBuffStream = new ChunkedMemoryStream(SocketHandler.BufferPool);
				ReciveReader = new BinaryReader(ReciveBuffStream);
			}
			// The returned count is subtracted: after copying 2 of 4 missing header bytes the
			// field holds 2, and the next OnRecive copies the rest.
			int readSize = sock.ReadInCatch(ReciveBuffStream, AsycReadBuffLenth);
			AsycReadBuffLenth = AsycReadBuffLenth - readSize;
		}

		public void Clear()
		{
			ClearAsycBuffer();
		}

		private void ClearAsycBuffer()
		{
			if( ReciveBuffStream != null )
			{
				ReciveBuffStream.Clear(true);
			}
			hasAsyncHeder = false;
			AsycReadBuffLenth = -1;
		}

		private void loadFromAsycBuffer(SocketHandler sock , MessageHeder heder)
		{
			IMessage msg = MessageAlloc.CreateMessage(asyncHeder.msgType);
            if (msg == null)
            {
                throw new Exception("msssage _type error !type =" + asyncHeder.msgType);
            }
			msg.Load(ReciveReader , mCallMgr);
			if( msg.method != null )
			    msg.method.AddReciveSize( heder.length + 4);

			OnReciveMessage(sock , msg);
		}

		private void TryAsycReciveMsg(SocketHandler sock)
		{
			if( AsycReadBuffLenth == 0 )
			{
				ReciveBuffStream.Position = 0;
				if( ! hasAsyncHeder )				{

		
					MessageHeder msgHeder = MessageHeder.make(ReciveReader);
					CheckHederLength(msgHeder);
					if( sock.dataCount >= msgHeder.length )
					{

						loadFromSock(sock , msgHeder);
						ClearAsycBuffer();
					}
					else
					{
						// The header bytes are dropped first so the buffer holds only the body
						// once AsycReadBuffLenth reaches 0.
						ClearAsycBuffer();
						asyncHeder = msgHeder;
						hasAsyncHeder = true;
						AsycReadBuffLenth = msgHeder.length;
						ReadMoreAsyc(sock);
					}
				}
				else
				{
					loadFromAsycBuffer(sock , asyncHeder);
					ClearAsycBuffer();
				}
			}
		}

		#region IChannelSink Members

		public void OnRecive( SocketHandler sock)
		{
			BinaryReader reader = (BinaryReader)sock;
			while( sock.dataCount != 0 )
			{
				// Both -1 and 0 mean nothing is buffered, so a fresh header is read from the
				// socket.
				if( AsycReadBuffLenth <= 0 )
				{					if( sock.dataCount >= MessageHeder.MSG_HEDER_LENGTH )
					{
						MessageHeder msgHeder = MessageHeder.make(reader);
						CheckHederLength(msgHeder);
						if( sock.dataCount >= msgHeder.length )
						{

							loadFromSock(sock , msgHeder);
						}
						else
						{
							asyncHeder = msgHeder;
							hasAsyncHeder = true;
							AsycReadBuffLenth = msgHeder.length;
							ReadMoreAsyc(sock);
						}
					}
					else
					{
						// With fewer than four bytes available, what there is gets buffered until
						// the header is complete.
						AsycReadBuffLenth = MessageHeder.MSG_HEDER_LENGTH;
						ReadMoreAsyc(sock);
					}
				}
				else
				{
					ReadMoreAsyc(sock);
					TryAsycReciveMsg(sock);				}
			}
		}

		public static void WriteMessage(BinaryWriter writer,IMessage msg)
		{
            Stream stream = writer.BaseStream;
            long length = 0;
            // For a ChunkedMemoryStream the header position is saved and restored as a ChunkInfo;
            // other streams use plain Position.
            ChunkedMemoryStream cms = stream as ChunkedMemoryStream;
            MessageHeder msgHeder = MessageHeder.make(0, msg.GetMsgType());

            if (cms != null)
            {
                ChunkedMemoryStream.ChunkInfo From = cms.PositionInfo;
                msgHeder.Save(writer);
                long begin = cms.Position;
                msg.Save(writer);
                ChunkedMemoryStream.ChunkInfo To = cms.PositionInfo;
                // The length excludes the header: it runs from just after the header to the end of
                // the body.
                length = To.pos - begin;
                // The threshold equals MessageHeder.MAX_BYTE_COUNT, above which CheckHederLength
                // on the receiving side throws.
                if (length > (10 * 1024 * 1024))
                {
                    SafeLog.LogWarning("{0} ChannelSink.WriteMessage too long.size = {1}", msg.contexInfo, length);
                }
                cms.PositionInfo = From;
                msgHeder.length = (int)(length);
                msgHeder.Save(writer);
                cms.PositionInfo = To;

            }
            else
            {
                msgHeder.Save(writer);

                long total = stream.Position;
                // Example: a header written at 100 leaves the stream at 104, and a 20-byte body
                // ends at 124. Length is then 20, the header is rewritten at 100 and the stream
                // returns to 124.
                long begin = total - MessageHeder.MSG_HEDER_LENGTH;
                msg.Save(writer);
                long end = stream.Position;
                length = end - total;
                if (length > (10 * 1024 * 1024))
                {
                    SafeLog.LogWarning("{0} ChannelSink.WriteMessage too long.size = {1}",msg.contexInfo, length);
                }
                stream.Position = begin;
                msgHeder.length = (int)(length);
                msgHeder.Save(writer);
                stream.Position = end;
            }
            if( msg.method != null )
                msg.method.AddWriteSize(length);
		}


        public static void   Send(IChannel channel , ChunkedQueueMemoryStream  stream )
        {
            channel.Send((BinaryWriter writer) => 
            {
                if (writer != null)
                {
                    try
                    {
                    // Each sent chunk is recycled: it is kept as the stream's free chunk if there
                    // is none yet, otherwise its array goes back to the pool.
                    while (stream.hasChunk)
                    {

                        BuffChunk oldChunk = stream.PopFirstChunk();

                        writer.Write(oldChunk.data, oldChunk.offset, oldChunk.size);
                        if (!stream.hasFreeChunk)
                        {
                            stream.PushFreeChunk(oldChunk);
                        }
                        else
                        {
                            stream.pool.Push(oldChunk.data);
                        }
                    }
                    stream.UpdateSize();
                    }
                    catch(Exception e)
                    {
                        MyLog.LogError("Send Message Error!{0}" , e);
                        channel.Close();
                    }
                }
            }); 
        }
		#endregion
	}
}
