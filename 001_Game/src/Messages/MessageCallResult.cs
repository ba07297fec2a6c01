/*
 * Represents a reply to a call. It carries the method, the id of the call it answers, the return
 * value and the out values, which are kept in the inherited parameter array. On the wire it is the
 * common header, then the answered id as a 7-bit integer, then the return value written by the
 * method's return serializer.
 */
using System;
using Game.IO;
using System.IO;

namespace Game.Messages
{
    public class MessageCallResult : MessageCallBase
    {
        object mResult;
        /// <summary>
        /// Id of the call being answered; invalidataID until Init sets it.
        /// </summary>
        uint mResultMsgID = MessageCallBase.invalidataID;
        public MessageCallResult()
        {
        }
        public override void Release()
        {
            base.Release();
            mResult = null;
            mResultMsgID = MessageCallBase.invalidataID;
        }

        public override string contexInfo
        {
            get
            {
                if (method != null)
                {
                    return string.Format("Call Result id:{0}, result msg id:{1} {2}.{3} . result:{4}",
                        mID, mResultMsgID, method.remotingType.fullName, method.name, mResult);
                }
                return string.Format("Call Result id:{0}, result msg id:{1} , method null , result:{2}",
                      mID, mResultMsgID, mResult);

            }
        }
        /// <summary>
        /// 设置返回值.  出参数
        /// </summary>
        public void Init(uint _ResultMsgID, bool _isEnsure, MethodCallInfo _method, object _result, object[] outArgs)
        {
            // The out values reuse mParams, so outArgs and the base class share one array.
            SetMethodCall(_isEnsure, _method);
            mResultMsgID = _ResultMsgID;
            mResult = _result;
            mParams = outArgs;
        }
        public uint resultMsgID { get { return mResultMsgID; } }
        public object[] outArgs { get { return mParams; } }
        public object result { get { return mResult; } }

        internal override MessageType _GetMsgType()
        {
            return MessageType.Return;
        }
        /// <summary>
        /// A method that returns void has no return serializer, so its result can't be read and
        /// loading throws.
        /// </summary>
        protected override void LoadImp(BinaryReader reader, RemotingTypeCatchMgr callCatch)
        {
            var s = reader.BaseStream;
            base.LoadImp(reader, callCatch);
            mResultMsgID = (uint)SerilaseEx.Read7BitEncodedInt(reader);
            if (mMethod.returnTypeSerializer != null)
            {
                mResult = mMethod.returnTypeSerializer.Deserialize(s, null);
            }
            else
            {
                throw new Exception(string.Format("LoadImp returnTypeSerializer is null: msg:{0}", contexInfo));
            }
        }

        /// <summary>
        /// The answered id is always written, even when it is invalidataID (255).
        /// </summary>
        protected override void SaveImp(BinaryWriter writer)
        {
            var s = writer.BaseStream;
            base.SaveImp(writer);
            SerilaseEx.Write7BitEncodedInt(writer, (int)mResultMsgID);
            if (mMethod.returnTypeSerializer != null)
            {
                mMethod.returnTypeSerializer.Serialize(s, this.result);
            }
            else
            {
                throw new Exception(string.Format("SaveImp returnTypeSerializer is null: msg:{0}", contexInfo));
            }
        }
    }
}
