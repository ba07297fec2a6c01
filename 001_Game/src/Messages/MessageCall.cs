/*
 * Represents a remote call. It is built from a method found by name or passed in directly, then
 * written with its in-arguments; the receiving side reads it back and runs it against a target
 * object. invoke turns the return value and out values into a pooled MessageCallResult that
 * carries this call's id. When that reply comes back, SetResult marks the call as answered and
 * passes the return value to OnResult. Release clears the callback and the answered state so the
 * pooled object can be reused.
 */
using Game.NetObject;
using System.IO;
using System.Text;

namespace Game.Messages
{
    public class MessageCall : MessageCallBase, IAsyncCall
    {
        /// <summary>
        /// Run by SetResult with the returned value; while it is null the result is only marked as
        /// received.
        /// </summary>
        System.Action<object> mOnResult;
        bool mHasResult = false;
        
        public MessageCall()
        {
        }
        
        public override void Release()
        {
            base.Release();
            mOnResult = null;
            mHasResult = false;
        }
        /// <summary>
        /// Builds a description for logs: a call with id 3 to Foo on type Ns.T with arguments 1 and
        /// a gives "Call id:3.Ns.T.Foo(1,a)". Without an id the text starts with "Call.".
        /// </summary>
        public override string contexInfo
        {
            get 
            {
                if (method != null)
                {
                    StringBuilder sb = new StringBuilder();
                    if (mID != MessageCallBase.invalidataID)
                    {
                        sb.Append("Call id:");
                        sb.Append(mID);
                        sb.Append(".");
                    }
                    else
                    {
                        sb.Append("Call.");
                    }

                    sb.Append(method.remotingType.fullName);
                    sb.Append(".");
                    sb.Append(method.name);
                    sb.Append("(");
                    if (mParams != null)
                    {
                        bool is_first = true;
                        foreach (var p in mParams)
                        {
                            if (!is_first)
                            {
                                sb.Append(",");
                            }
                            sb.Append(p);
                            is_first = false;
                        }
                    }
                    else
                    {
                        sb.Append("Params Null");
                    }
                    sb.Append(")");
                    return sb.ToString();
                }
                return "Call Null";
            }
        }

        public System.Action<object> OnResult { get { return mOnResult; } set { mOnResult = value; } }

        /// <summary>
        /// 标记当前call已经设置了result.
        /// </summary>
        public bool hasResult { get { return mHasResult; } }

        /// <summary>
        /// The args array is stored by reference and is what WriteParams later serializes.
        /// </summary>
        public void Init(bool _isEnsure, MethodCallInfo _method, params object[] _params)
        {
            mParams = _params;
            SetMethodCall(_isEnsure, _method);
        }
        /// <summary>
        /// A missing method is logged and returns false, leaving the message unset. Null args are
        /// logged and replaced by an empty array.
        /// </summary>
        public bool Init(RemotingTypeCatch remotingType, bool _isEnsure, string funName, params object[] args)
        {
            var method = remotingType.Find(funName);
            if (method == null)
            {
                SafeLog.LogError("make message error! not find method[{0}.{1}] whith {2} args", remotingType.fullName, funName, args == null ? 0 : args.Length);
                return false;
            }
            if (args == null)
            {
                SafeLog.LogError("send message {0}.{1} param nill error!", remotingType.fullName, funName);
                args = ArrayPool<object>.zero;
            }
            Init(_isEnsure, method, args);

            return true;
        }
        public bool Init(IMessageSender sender,string funName,params object[] args)
        {
            return Init(sender.remotingType, sender.isEnsure, funName, args);
        }
        internal override MessageType _GetMsgType()
        {
            return MessageType.Call;
        }

        /// <summary>
        /// hasResult is set before the callback runs, because EndCall throws when no result has
        /// arrived.
        /// </summary>
        internal void SetResult(MessageCallResult result)
        {
            mHasResult = true;
            if(mOnResult != null)
            {
                mOnResult(EndCall(result));
            }
        }

        /// <summary>
        /// Copies the returned out values into _OutArgs up to the shorter of the two lengths. With
        /// 2 returned values and 3 slots, a warning is logged and only slots 0 and 1 are filled. A
        /// null result copies nothing and gives null.
        /// </summary>
        object EndCall(MessageCallResult mResult,params object[] _OutArgs)
        {
            if (!mHasResult)
            {
                throw new System.Exception("message no result!"+contexInfo);
            }
            object[] retural_params = null;
            int n = 0;
            if (mResult != null)
            {
                retural_params = mResult.outArgs;
                n = retural_params.Length;
            }
            
            if (_OutArgs.Length > n)
            {
                SafeLog.LogWarning("EndCall error! {0};error input out args too many!{1}", contexInfo,_OutArgs.Length);
            }
            
            int count = System.Math.Min(n, _OutArgs.Length);
            for (int i = 0 ; i < count; i++)
            {
                _OutArgs[i] = retural_params[i];
            }
            return mResult != null?mResult.result:null;
        }

        /// <summary>
        /// Runs the method on the target with mParams and builds a reply. A null return value, or a
        /// method that needs no result, gives null instead of a reply. After the call, out values
        /// are taken from mParams at each out parameter's declared position. The reply's
        /// resultMsgID is this call's id.
        /// </summary>
        public MessageCallResult invoke(bool _isEnsure, object tatget)
        {
            object retutnValue = method.Invoke(tatget, mParams);
            if (retutnValue == null)
            {
                return null;
            }
            if (!method.needResult)
            {
                return null;
            }

            object[] returnParems = ArrayPool<object>.zero;
            if (method.outArgs.Length > 0)
            {
                var args1 = method.outArgs;
                returnParems = new object[args1.Length];
                for (int i = 0; i < returnParems.Length; i++)
                {
                    returnParems[i] = mParams[args1[i].position];
                }
            }
            var result = MessageAlloc.CreateMessageCallResult();
            result.Init(mID, _isEnsure, method, retutnValue, returnParems);
            return result;
        }

        /// <summary>
        /// The count check runs after writing, so a mismatch is only logged and the message is
        /// still written.
        /// </summary>
        protected override void SaveImp(BinaryWriter writer)
        {
            base.SaveImp(writer);

            if (mMethod.args.Length != mParams.Length)
            {
                SafeLog.LogError("write {0}.{1} param count error!", mMethod.remotingType.fullName, mMethod.name);
            }
        }
        /// <summary>
        /// Allocates one slot per in-parameter; the method's serializer was built from the
        /// in-parameter types in order and fills those slots.
        /// </summary>
        protected override void ReadParams(Stream s)
        {
            base.ReadParams(s);
            if (mMethod != null)
            {
                mParams = new object[mMethod.paramCount];
                mMethod.inParamsSerializer.Deserialize(s, mParams);
            }
            else
            {
                mParams = ArrayPool<object>.zero;
            }
        }
        /// <summary>
        /// With no arguments, nothing follows the header.
        /// </summary>
        protected override void WriteParams(Stream s)
        {
            base.WriteParams(s);
            int paramsCount = mParams.Length;
            if (paramsCount > 0)
            {
                mMethod.inParamsSerializer.Serialize(s, mParams);
            }
        }

        /// <summary>
        /// Null args become an empty array before the lookup, so a missing-method log shows 0 args;
        /// a missing method returns null.
        /// </summary>
        public static MessageCall Make(RemotingTypeCatch remotingType, bool _isEnsure, string funName, params object[] args)
        {
            if (args == null)
            {
                SafeLog.LogError("send message {0}.{1} param nill error!", remotingType.fullName, funName);
                args = ArrayPool<object>.zero;
            }
            var method = remotingType.Find(funName);
            if (method == null)
            {
                SafeLog.LogError("make message error! not find method[{0}.{1}] whith {2} args", remotingType.fullName, funName,args.Length);
                return null;
            }
            return Make(method, _isEnsure, args);
        }

        /// <summary>
        /// A parameter count mismatch is only logged; the message is still taken from the pool and
        /// initialised.
        /// </summary>
        public static MessageCall Make(MethodCallInfo method, bool _isEnsure, params object[] args)
        {
            if(method == null)
            {
                SafeLog.LogError("make message error! not find method nill whith {0} args , at:{1}",  args == null ? 0 : args.Length , System.Environment.StackTrace);
                return null;
            }
            if (args == null)
            {
                SafeLog.LogError("send message {0}.{1} param nill error!", method.remotingType.fullName, method.name);
                args = ArrayPool<object>.zero;
            }

            if ( method.paramCount != args.Length)
            {
                SafeLog.LogError("write {0}.{1} param count error!", method.remotingType.fullName, method.name);
            }
            var ret = MessageAlloc.CreateMessageCall();
            ret.Init(_isEnsure, method, args);
            return ret;
        }
    }
}
