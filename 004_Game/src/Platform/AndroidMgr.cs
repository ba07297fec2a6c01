/*
 * Wraps Unity's AndroidJavaClass and AndroidJavaObject access with helpers that turn Java-side
 * failures into logged errors and fallback values. The four SafeCall overloads cover static versus
 * instance calls and void versus typed results. The instance methods look up Java classes and
 * cache the current Unity activity and an SDK class. Other platform code gets a class with
 * GetAndroidClass and then routes every call through SafeCall, so a missing class becomes a null
 * target that SafeCall answers with false or the default without logging.
 */
using UnityEngine;
using System;
using System.Text;
namespace Game.Platform
{
    public class AndroidMgr : Singleton<AndroidMgr>
    {
        AndroidJavaObject unityPlayer;
        AndroidJavaClass UnitySDK;
        public AndroidMgr()
        {
        }
        /// <summary>
        /// Returns false without logging when _class is null; otherwise it returns true only if
        /// CallStatic completes without an exception.
        /// </summary>
        public static bool SafeCall(AndroidJavaClass _class, string fun, params object[] args)
        {
            if (_class == null)
                return false;
            try
            {
                _class.CallStatic(fun, args);
                return true;
            }
            catch (Exception msg)
            {
                // Joins the arguments with commas for the log, e.g. args ("abc", 5, true) become
                // "abc,5,True"; the exception is then swallowed and false returned.
                StringBuilder str = new StringBuilder();
                foreach (var arg in args)
                {
                    if (str.Length != 0)
                    {
                        str.Append(',');
                    }
                    str.Append(arg);
                }
                MyLog.LogError("call {0}.{1}({2}) error:{3}", _class.ToString(), fun, str.ToString(), msg);
                return false;
            }
        }
        /// <summary>
        /// Instance-method twin of the static overload: a null obj gives false, and a call that
        /// throws is logged and gives false.
        /// </summary>
        public static bool SafeCall(AndroidJavaObject obj, string fun, params object[] args)
        {
            if (obj == null)
                return false;
            try
            {
                obj.Call(fun, args);
                return true;
            }
            catch (Exception msg)
            {
                StringBuilder str = new StringBuilder();
                foreach (var arg in args)
                {
                    if (str.Length != 0)
                    {
                        str.Append(',');
                    }
                    str.Append(arg);
                }
                MyLog.LogError("call {0}.{1}({2}) error:{3}", obj, fun, str.ToString(), msg);
                return false;
            }
        }
        /// <summary>
        /// Typed static call: defaultV is returned both for a null class and for any exception, so
        /// the caller picks a value that marks failure.
        /// </summary>
        public static T SafeCall<T>(T defaultV, AndroidJavaClass _class, string fun, params object[] args)
        {
            if (_class == null)
                return defaultV;
            try
            {
                return _class.CallStatic<T>(fun, args);
            }
            catch (Exception msg)
            {
                StringBuilder str = new StringBuilder();
                foreach (var arg in args)
                {
                    if (str.Length != 0)
                    {
                        str.Append(',');
                    }
                    str.Append(arg);
                }
                MyLog.LogError("call {0}.{1}({2}) error:{3}", _class, fun, str.ToString(), msg);
                return defaultV;
            }
        }
        /// <summary>
        /// Typed instance call used by Chat; the caller's defaultV comes back when obj is null or
        /// Call&lt;T&gt; throws, after the arguments and exception are logged.
        /// </summary>
        public static T SafeCall<T>(T defaultV, AndroidJavaObject obj, string fun, params object[] args)
        {
            if (obj == null)
                return defaultV;
            try
            {
                return obj.Call<T>(fun, args);
            }
            catch (Exception msg)
            {
                StringBuilder str = new StringBuilder();
                foreach (var arg in args)
                {
                    if (str.Length != 0)
                    {
                        str.Append(',');
                    }
                    str.Append(arg);
                }
                MyLog.LogError("call {0}.{1}({2}) error:{3}", obj, fun, str.ToString(), msg);
                return defaultV;
            }
        }
        /// <summary>
        /// Returns null, after logging the message, when the constructor throws; callers such as
        /// Chat and AndroidNotifiSDK rely on that null reaching SafeCall or their own null checks.
        /// </summary>
        public AndroidJavaClass GetAndroidClass(string packname)
        {
            AndroidJavaClass androidClass = null;
            try
            {
               androidClass = new AndroidJavaClass(packname);
                Debug.Log(string.Format("GetAndroidClass Class : {0}", packname));
            }
            catch (Exception ex)
            {
                Debug.Log(string.Format("GetAndroidClass name={0},msg={1}", packname, ex.Message));
                return null;
            }

            if (androidClass == null)
            {
                Debug.Log(string.Format("GetAndroidClass is null name={0}", packname));
            }
            return androidClass;
        }
        /// <summary>
        /// Reads the static field named objname from the class; it returns null only when the class
        /// lookup fails.
        /// </summary>
        AndroidJavaObject GetAndroidObject(string packname, string objname)
        {
            AndroidJavaClass pluginClass = GetAndroidClass(packname);
            if (pluginClass == null)
                return null;
            Debug.Log(string.Format("GetAndroidObject packname={0},objName={1}", packname, objname));
            return pluginClass.GetStatic<AndroidJavaObject>(objname);
        }
        /// <summary>
        /// Caches currentActivity after the first successful lookup; while the lookup returns null
        /// it is retried on every call.
        /// </summary>
        public AndroidJavaObject GetUnityPlayer()
        {
            if (unityPlayer != null)
                return unityPlayer;
            unityPlayer = GetAndroidObject("com.unity3d.player.UnityPlayer", "currentActivity");
            return unityPlayer;
        }
        /// <summary>
        /// Created lazily on first access and then kept; unlike GetAndroidClass, this constructor
        /// call sits in no try/catch.
        /// </summary>
        public AndroidJavaClass sdk
        {
            get
            {
                if(UnitySDK == null)
                {
                    UnitySDK = new AndroidJavaClass("com.dravator.UnitySDK");
                }
                return UnitySDK;
            }
        }
		/// <summary>
		/// Constructs an AndroidMgr only when Singleton&lt;AndroidMgr&gt;.singleton is null; the
		/// new instance isn't stored by this method.
		/// </summary>
		public static void ChackOrCreate()
		{
			if (Singleton<AndroidMgr>.singleton == null) 
			{
				new AndroidMgr();
			}
		}
    }
}
