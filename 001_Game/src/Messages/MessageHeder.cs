/*
 * Packs a message header into one 32-bit value, with the body length in the low 30 bits and the
 * message type in the top 2 bits, so only types 0 to 3 survive a round trip.
 */
using System;
using System.IO;

namespace Game.Messages
{


	public struct MessageHeder
	{
        public const uint SerialLengthFlag = 0x3fffffff;

        public const int MAX_BYTE_COUNT = 1024 * 1024*10;        const byte SerialTypeMoveBits = 30;
        public int length;

        public byte msgType;

		public const int MSG_HEDER_LENGTH = 4;

		public void Load(BinaryReader reader)
		{
			UInt32 value = reader.ReadUInt32();
			length = (int)(value & SerialLengthFlag);
			msgType = (byte)(value >>SerialTypeMoveBits);
		}

		public void Save(BinaryWriter writer)
		{
			// Example: length 20 with type 1 gives 0x40000014; Load masks back 20 and shifts back
			// 1.
			UInt32 value = (UInt32)length | ((UInt32)msgType << SerialTypeMoveBits);
			writer.Write(value);
		}

		public static MessageHeder make(int _size, MessageType msgType)
		{
			MessageHeder hd;
			hd.length = _size;
			hd.msgType = (byte)msgType;
			return hd;
		}

		public static MessageHeder make(BinaryReader reader)
		{
			MessageHeder hd = new MessageHeder();
			hd.Load(reader);
			return hd;
		}
	}
}
