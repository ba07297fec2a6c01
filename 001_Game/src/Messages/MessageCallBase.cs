/*
 * Holds the parts shared by call and return messages: the target method, the message flags, an
 * optional sequence id and the argument array. It also writes and reads their common header. Save
 * and Load wrap the virtual SaveImp and LoadImp, log the failing message with contexInfo and
 * rethrow. LoadImp resolves the method through the type catalogue before it hands the stream to
 * ReadParams, which subclasses override. The static id helpers keep sequence numbers on a ring of
 * 255 values.
 */
using Game;
using Game.IO;
using Game.NetObject;
using System;
using System.IO;

namespace Game.Messages
{
    public class MsgType8Attribute : Attribute    
    {
        byte mID;
        public MsgType8Attribute(byte id) { mID = id; }
        public byte id { get { return mID; } }
    }
    /// <summary>
    /// Marks a method for remote calls; RemotingTypeCatch uses this id as the method's index in its
    /// table and rejects ids above MaxMethodID.
    /// </summary>
    public class MsgMethodAttribute : Attribute
    {
        ushort mID;
        public MsgMethodAttribute(ushort id) { mID = id; }
        public ushort id { get { return mID; } }
    }

    public abstract class MessageCallBase : IMessage
    {
        /// <summary>
        /// Flags travel in the top two bits of the ushort method key, so no more than two flags
        /// fit.
        /// </summary>
        public enum eMessageFlag
        {
            Ensure = 1,
            HasID = 1 << 1,
        }

        /// <summary>
        /// The method key uses the low 14 bits (mask 0x3FFF) and the flags use the bits from 14 up;
        /// method 5 with Ensure and HasID is written as 3 &lt;&lt; 14 | 5 = 0xC005.
        /// </summary>
        private const int FlagStartIndex = 14;
        private const ushort Marks16bit = 0x3FFF;
        public const int MaxMethodID = Marks16bit;
        /// <summary>
        /// Sequence ids run from 0 to MaxID (254) and then wrap. invalidataID equals ID_COUNT
        /// (255), which lies outside that range and marks a message with no id. MaxProcessMsgCount
        /// (127) is the window that InSameCycle accepts.
        /// </summary>
        public const uint ID_COUNT = 255;
        public const uint MaxID = ID_COUNT - 1;
        public const uint MaxProcessMsgCount = MaxID / 2;
        public const uint invalidataID =ID_COUNT;
        private static class ByteFlageOP
        {
            /// <summary>
            /// Sets or clears the given bits; clearing ANDs the value with the bitwise complement
            /// of the flag, narrowed to a byte.
            /// </summary>
            public static void SetFlage(ref byte _ov, bool v, byte flag)
            {
                if (v)
                {
                    _ov = (byte)(_ov | (flag));
                }
                else
                {
                    var a = ~((uint)flag);
                    _ov = ((byte)(_ov & (byte)a));
                }
            }
            public static bool GetFlag(byte _ov, byte flag)
            {
                return (_ov & flag) > (byte)0;
            }
        }

        /// <summary>
        /// Set together with mMethod but not cleared by Release, so it keeps the method of the last
        /// Init while the object sits in the pool.
        /// </summary>
        protected MethodCallInfo mLastMethod;
        protected MethodCallInfo mMethod;
        protected byte mMessageFlags;
        /// <summary>
        /// While the id is invalidataID, SaveImp clears HasID and writes no id.
        /// </summary>
        protected uint mID = invalidataID;
        protected object[] mParams = ArrayPool<object>.zero;
        internal abstract MessageType _GetMsgType();
        /// <summary>
        /// Tells whether id falls within MaxProcessMsgCount ids from min, first unwrapping ids that
        /// passed the end of the ring. With min 250 and id 3, id becomes 258 and the window is 250
        /// to 376, so the result is true. With min 0 and id 200 the result is false.
        /// </summary>
        public static bool InSameCycle(uint id, uint min)
        {
            uint max = min + MaxProcessMsgCount;
            if (id < min)
            {
                id += ID_COUNT;
            }
            return min <= id && id < max;
        }
        /// <summary>
        /// Next id on the ring: 254 wraps to 0.
        /// </summary>
        public static uint NexID( uint id)
        {
            id++;
            if (id > MaxID)
            {
                return 0 ;
            }
            return id;
        }
        /// <summary>
        /// Previous id on the ring: 0 goes back to MaxID (254).
        /// </summary>
        public static uint ProID( uint id)
        {
            if (id <= 0)
            {
                return MaxID;
            }
            return --id;
        }
        public bool isEnsure { get { return ByteFlageOP.GetFlag(mMessageFlags, (byte)eMessageFlag.Ensure); } }

        public MessageCallBase()
        {
        }

        /// <summary>
        /// Subclass overrides call this first and then clear their own fields, before MessageAlloc
        /// pushes the object back to its pool.
        /// </summary>
        public virtual void Release()
        {
            mMethod = null;
            mID = invalidataID;
            mParams = ArrayPool<object>.zero;
            mMessageFlags = 0;
        }
        public virtual string contexInfo
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Sets only the Ensure bit; HasID is decided later by SaveImp from mID. A null method is
        /// logged here, and SaveImp will throw on it.
        /// </summary>
        protected void SetMethodCall(bool _isEnsure, MethodCallInfo _method)
        {
            mMethod = _method;
            mLastMethod = mMethod;
            if (method == null)
            {
                SafeLog.LogError("make message error! not find method");
            }
            ByteFlageOP.SetFlage(ref mMessageFlags, _isEnsure, (byte)eMessageFlag.Ensure);
        }
        
        public uint id { get { return mID; } }
        public void SetID(uint _id) { mID = _id; }

        public MessageType GetMsgType()
        {
            return _GetMsgType();
        }
        public MethodCallInfo method
        {
            get { return mMethod; }
        }

        public void Load(BinaryReader reader, RemotingTypeCatchMgr callCatch)
        {
            try
            {
                LoadImp(reader, callCatch);
            }
            catch (Exception e)
            {
                SafeLog.LogError("load msg error {0},error!{1}", contexInfo, e.Message);
                throw e;
            }
        }

        public void Save(BinaryWriter writer)
        {
            try
            {
                SaveImp(writer);
            }
            catch (Exception e)
            {
                SafeLog.LogError("Save msg error {0},error!{1}", contexInfo, e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Reads the header in the order SaveImp writes it: the type key byte, the ushort holding
        /// the method key and flags, the 7-bit id only when HasID is set, then the parameters. An
        /// unknown type id or method id throws, and Load logs and rethrows that.
        /// </summary>
        protected virtual void LoadImp(BinaryReader reader, RemotingTypeCatchMgr callCatch)
        {
            var s = reader.BaseStream;
            RemotingTypeCatch.Key key;
            key.mTypeKey = reader.ReadByte();
            var methodKeyMarks = reader.ReadUInt16();
            key.mMethodKey = (ushort)(methodKeyMarks & Marks16bit);
            mMessageFlags = (byte)(methodKeyMarks >> FlagStartIndex);
            if (ByteFlageOP.GetFlag(mMessageFlags, (byte)eMessageFlag.HasID))
            {
                mID = (uint)SerilaseEx.Read7BitEncodedInt(reader);
            }
            else
            {
                mID = invalidataID;
            }

            var remoting_type = callCatch.FindTypeByID(key.mTypeKey);
            if (remoting_type == null)
            {
                throw new Exception("error!not find mRemotingType by id:" + key.mTypeKey);
            }
            mMethod = remoting_type.FindByID(key);
            if (mMethod == null)
            {
                throw new Exception(string.Format("error!not find {0} mMethod by id:{1}", remoting_type.fullName, key.mMethodKey));
            }
            // Runs only after mMethod has been resolved, so overrides can use its serializers.
            ReadParams(s);
        }
        protected virtual void ReadParams(Stream s)
        {
        }
        protected virtual void WriteParams(Stream s)
        {
        }
        /// <summary>
        /// HasID is recomputed from mID before the flags are packed, so an id given with SetID is
        /// always written.
        /// </summary>
        protected virtual void SaveImp(BinaryWriter writer)
        {
            var s = writer.BaseStream;
            ByteFlageOP.SetFlage(ref mMessageFlags, mID != invalidataID, (byte)eMessageFlag.HasID);
            if (mMethod == null)
            {
                throw new Exception(string.Format("no set method {0}", contexInfo));
            }
            writer.Write(mMethod.id.mTypeKey);
            var methodKeyMarks = mMethod.id.mMethodKey;
            // The flags are shifted past the 14-bit key; this only works because RemotingTypeCatch
            // refuses method ids above MaxMethodID.
            methodKeyMarks |= (ushort)(mMessageFlags << FlagStartIndex);
            writer.Write(methodKeyMarks);
            if (mID != MessageCallBase.invalidataID)
            {
                SerilaseEx.Write7BitEncodedInt(writer, (int)mID);
            }
            WriteParams(s);
        }
    }
}
