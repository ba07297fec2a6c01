/*
 * Carries a sequence number and an ensure flag, written as one flag byte followed by a 7-bit
 * integer. It has no method or parameters, so method is always null.
 */
using Game.IO;
using System.IO;

namespace Game.Messages
{
    public class MessageSerialNumber : IMessage
    {
        byte mMessageFlags = 0;
        uint mSerialNumber = 0;
        public MessageSerialNumber()
        {
            // Starts at invalidataID until Init sets a number.
            mSerialNumber = MessageCallBase.invalidataID;
        }
        /// <summary>
        /// Any nonzero flag byte read from the stream counts as ensure.
        /// </summary>
        public bool isEnsure { get { return mMessageFlags > 0; } }
        public virtual string contexInfo
        {
            get
            {
                return string.Format("MessageSerialNumber:isEnsure:{0} number:{1}", isEnsure, mSerialNumber);
            }
        }
        public void Init(bool _isEnsure, uint serialNumber)
        {
            mMessageFlags = (byte)(_isEnsure ? 1 : 0);
            mSerialNumber = serialNumber;
        }
        public uint nextSerialNumber { get { return mSerialNumber; } }

        public MethodCallInfo method { get { return null; } }
        public MessageType GetMsgType()
        {
            return MessageType.SerialNumber;
        }
        public void Load(BinaryReader reader, RemotingTypeCatchMgr callCatch)
        {
            mMessageFlags = reader.ReadByte();
            mSerialNumber =  (uint)(SerilaseEx.Read7BitEncodedInt(reader));
        }
        public void Save(BinaryWriter writer)
        {
            writer.Write(mMessageFlags);
            SerilaseEx.Write7BitEncodedInt(writer,(int)mSerialNumber);
        }
    }
}
