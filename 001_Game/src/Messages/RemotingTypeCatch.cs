/*
 * Builds the reflection catalogue used to send and receive calls. RemotingTypeCatch scans a type
 * for methods tagged with MsgMethodAttribute and keeps one MethodCallInfo per id, both in a list
 * indexed by id and in a map by name. MethodCallInfo splits a method's parameters into in and out,
 * prepares their serializers and a cached invoker, and decides whether a reply is needed. Both
 * classes keep byte and package counters that change only while reporting is on;
 * ThreadSafeInt.Fatch reads and resets them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Game.Messages
{
    /// <summary>
    /// Fatch swaps the total for zero atomically and returns the old total. Because this is a
    /// struct, only the field itself is updated in place; a copy counts separately.
    /// </summary>
    public struct ThreadSafeInt
    {
        long value;
        public void Add(long a)
        {
            System.Threading.Interlocked.Add(ref value, a);
        }
        public void AddOne()
        {
            System.Threading.Interlocked.Increment(ref value);
        }
        public long Fatch()
        {
            return System.Threading.Interlocked.Exchange(ref value, 0);
        }
        public static ThreadSafeInt make()
        {
            ThreadSafeInt ret;
            ret.value = 0;
            return ret;
        }
    }
    public class MethodCallInfo
    {
        RemotingTypeCatch.Key mID;
        MethodInfo mMethod;
        ParameterInfo[] _Args;
        ParameterInfo[] _OutArgs;
        Type _ReturnType;
        /// <summary>
        /// Stays true unless the method has no out parameters and returns void.
        /// </summary>
        bool _NeedResult = true;
        bool _OneWay;
        ArrayTypesSerializer mInParamsSerializer;
        BaseTypeSerializer mReturnTypeSerializer;
        protected RemotingTypeCatch mRemotingType;
        FastReflectionLib.IMethodInvoker mInvoker;
        public ThreadSafeInt ReciveMessageLenth;
        public ThreadSafeInt SendMessageLength;
        public ThreadSafeInt RecivePackageCount;
        public ThreadSafeInt SendPackageCount;

        /// <summary>
        /// Parameters marked out go to the out list; every other parameter, ref ones included, is
        /// an in-parameter and supplies a type to the in-argument serializer. For void Foo(int a,
        /// out string b), the in list is [a] and the out list is [b] at position 1. No return
        /// serializer is made, and a result is still needed because of b.
        /// </summary>
        public MethodCallInfo(RemotingTypeCatch _TypeCallCatch, RemotingTypeCatch.Key _id, MethodInfo _method)
        {
            mRemotingType = _TypeCallCatch;
            mMethod = _method;
            mID = _id;
            var param_info = _method.GetParameters();
            var list_out_args = new List<ParameterInfo>();
            var list_in_args = new List<ParameterInfo>();
            var list_in_args_types = new List<Type>();
            for (int i = 0 ; i < param_info.Length; i++)
            {
                var p = new ParameterInfo(param_info[i]);
                if (param_info[i].IsOut)
                {
                    list_out_args.Add(p);
                }
                else
                {
                    list_in_args.Add(p);
                    list_in_args_types.Add(p.parameterType);
                }
            }
            mInParamsSerializer = new  ArrayTypesSerializer(list_in_args_types.ToArray());
            _Args = list_in_args.ToArray();
            _OutArgs = list_out_args.ToArray();
            _ReturnType = _method.ReturnType;
            if (_ReturnType != typeof(void))
            {
                mReturnTypeSerializer = new BaseTypeSerializer(_ReturnType);
            }

            _NeedResult = true;
            _OneWay = false;
            // OneWayAttribute is looked up only for methods that need no result, so oneWay is
            // never true for a method with a return value or out parameters.
            if ( _OutArgs.Length == 0 && _method.ReturnType == typeof(void))
            {
                _NeedResult = false;
                var ones = _method.GetCustomAttributes(typeof(OneWayAttribute), true);
                _OneWay = ones.Length > 0;
            }

            mInvoker = FastReflectionLib.FastReflectionCaches.MethodInvokerCache.Get(_method);
        }

        public Type declearType { get { return mRemotingType.type; } }
        public ArrayTypesSerializer inParamsSerializer { get { return mInParamsSerializer; } } 
        
        /// <summary>
        /// Counts only while the owning type's starReport is on; it adds to this method's total and
        /// the type's total and counts one package.
        /// </summary>
        public void AddReciveSize(long length)
        {
            if (remotingType.starReport)
            {
                ReciveMessageLenth.Add(length);
                remotingType.ReciveMessageLenth.Add(length);
                RecivePackageCount.AddOne();
            }
        }
        public void AddWriteSize(long length)
        {
            if (remotingType.starReport)
            {
                SendMessageLength.Add(length);
                remotingType.SendMessageLength.Add(length);
                SendPackageCount.AddOne();
            }
        }

        public RemotingTypeCatch remotingType { get { return mRemotingType; } }
        public RemotingTypeCatch.Key id
        {
            get { return mID; }
        }
        public string name { get { return mMethod.Name; } }
        public ParameterInfo[] args { get { return _Args; } }
        public ParameterInfo[] outArgs { get { return _OutArgs; } }
        public Type returnType { get { return _ReturnType; } }
        public BaseTypeSerializer returnTypeSerializer
        {
            get { return mReturnTypeSerializer; }
        }
        public int paramCount { get { return _Args.Length; } }
        public int outParamCount { get { return _OutArgs.Length; } }
        public bool needResult { get { return _NeedResult; } }
        public bool oneWay { get { return _OneWay; } }
        /// <summary>
        /// Runs the method through the cached FastReflectionLib invoker rather than
        /// MethodInfo.Invoke.
        /// </summary>
        public object Invoke(object target, object[] _args)
        {
            return mInvoker.Invoke(target, _args);
        }
        public bool HasReturnValue()
        {
            return _ReturnType != typeof(void);
        }
        
        /// <summary>
        /// Maps a 1-based field number to an in-parameter type: field 1 gives _Args[0], and a
        /// number past the in-parameter count gives null.
        /// </summary>
        public Type TypeResolver(int fieldNumber)
        {
            fieldNumber--;
            if (fieldNumber < _Args.Length)
            {
                return _Args[fieldNumber].parameterType;
            }
            return null; ;
        }
    }

    public class RemotingTypeCatch
    {
        /// <summary>
        /// The key of a method on the wire: the type's one-byte id and the method's id, which has
        /// to fit in 14 bits.
        /// </summary>
        public struct Key
        {
            public byte mTypeKey;
            public ushort mMethodKey;
            public void Clear()
            {
                mTypeKey = 0;
                mMethodKey = 0;
            }
        };

        Type mType;
        byte mID;
        /// <summary>
        /// Indexed by method id, with null wherever no method has that id.
        /// </summary>
        List<MethodCallInfo> mCatchMethods = new List<MethodCallInfo>();
        /// <summary>
        /// Filled after the id table in id order, so overloads that share a name keep the one with
        /// the highest id.
        /// </summary>
        Dictionary<string, MethodCallInfo> mNameMethodCatchs;
        public ThreadSafeInt ReciveMessageLenth;
        public ThreadSafeInt SendMessageLength;
        /// <summary>
        /// While false, AddReciveSize and AddWriteSize change nothing.
        /// </summary>
        public bool starReport;
        public RemotingTypeCatch(byte id, Type _type)
        {
            mNameMethodCatchs = new Dictionary<string, MethodCallInfo>();
            mID = id;
            Init(_type);
        }

        
        public string name { get { return mType.Name; } }
        public string fullName { get { return mType.FullName; } }

        public byte id { get { return mID; } }
        public Type type { get { return mType; } }
        /// <summary>
        /// Comes from the name map, so methods that share a name appear only once.
        /// </summary>
        public System.Collections.Generic.IEnumerable<MethodCallInfo> methods { get { return mNameMethodCatchs.Values; } }

        /// <summary>
        /// Scans public and non-public instance methods for MsgMethodAttribute. A method with more
        /// than one such attribute, with an id above MaxMethodID, or with an id already taken is
        /// logged and skipped. For a duplicate id, the earlier method keeps the slot.
        /// </summary>
        private void Init(Type _type)
        {
            mType = _type;

            var methods = _type.GetMethods(BindingFlags.Public | BindingFlags.Instance| BindingFlags.NonPublic);
            for (int i = 0; i < methods.Length; i++)
            {
                var method = methods[i];
                var atrributes = methods[i].GetCustomAttributes(typeof(MsgMethodAttribute), true);
                if (atrributes.Length > 0)
                {
                    if (atrributes.Length > 1)
                    {
                        SafeLog.LogError("Init MsgMethod multi key error! method [{0}.{1}]", mType.FullName, method.Name);
                    }
                    else
                    {
                        MsgMethodAttribute key = (MsgMethodAttribute)atrributes[0];
                        if (key.id > MessageCallBase.MaxMethodID)
                        {
                            SafeLog.LogError("Init MsgMethod key too big error! method [{0}.{1}] id:{2}", mType.FullName, method.Name, key.id);
                        }
                        else
                        {
                            // Pads the list with nulls so the id can serve as an index: id 5 on an
                            // empty list adds six entries, 0 to 5.
                            while (mCatchMethods.Count <= key.id)
                            {
                                mCatchMethods.Add(null);
                            }
                            if (mCatchMethods[key.id] == null)
                            {
                                mCatchMethods[key.id] = (MakeMethodCallInfo(key.id, method));
                            }
                            else
                            {
                                SafeLog.LogError("Init [{0}] MsgMethod same key error!id {1} , method:{2} , method:{3}", mType.FullName, key.id,
                                    mCatchMethods[key.id].name, method.Name);
                            }
                        }
                    }
                }
            }
            
            foreach (var mCatchMethod in mCatchMethods)
            {
                if (mCatchMethod != null)
                {
                    mNameMethodCatchs[mCatchMethod.name] = mCatchMethod;
                }
            }
        }

        private MethodCallInfo MakeMethodCallInfo(ushort id, MethodInfo method)
        {
            var key = new Key();
            key.mTypeKey = mID;
            key.mMethodKey = id;
            var ret = new MethodCallInfo(this, key, method);
            return ret;
        }

        /// <summary>
        /// Gives null for a key of another type or an id past the table; an id inside the table
        /// with no method also gives null.
        /// </summary>
        public MethodCallInfo FindByID(Key id)
        {
            if (id.mTypeKey == mID &&
                id.mMethodKey < mCatchMethods.Count)
            {
                return mCatchMethods[id.mMethodKey];
            }
            return null;
        }

        /// <summary>
        /// Gives null when no tagged method has that name.
        /// </summary>
        public MethodCallInfo Find(string name)
        {
            MethodCallInfo ret;
            if (mNameMethodCatchs.TryGetValue(name, out ret))
            {
                return ret;
            }
            return null;
        }
    }
}
