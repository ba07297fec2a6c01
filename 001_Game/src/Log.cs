/*
 * Gives static access to logging through two structs: MyLog writes through a logger named "Mylog",
 * and SafeLog through a thread-safe wrapper of one named "SafeLog". Each struct gets its logger on
 * first use. It then binds a delegate for each level (Log, LogWarning, LogError) on the first read
 * of that property and caches it. Every setter replaces the cached value, so callers can redirect
 * a single level or the whole logger.
 */
namespace Game
{
    public struct MyLog
    {
        /// <summary>
        /// Cached per-level delegates; null means the next read of the matching property binds it
        /// to the current _log.
        /// </summary>
        static LogDelegate _Log;
        static LogDelegate _LogWarning;
        static LogDelegate _LogError;

        static ILog mLog = null;
        public static ILog _log
        {
            get
            {
                if( mLog == null )
                {
                    mLog = Logger.Get("Mylog");
                }
                return MyLog.mLog;
            }
            // Replacing the logger does not reset delegates already cached, so levels read earlier
            // keep calling the previous logger until each is set again or set to null.
            set
            {
                mLog = value;
            }
        }
        public static LogDelegate Log
        {
            get
            {
                if( _Log == null )
                    _Log = _log.Log;
                return MyLog._Log;
            }
            set
            {
                _Log = value;
            }

        }
        public static LogDelegate LogWarning
        {
            get
            {
                if( _LogWarning == null )
                    _LogWarning = _log.LogWarning;
                return MyLog._LogWarning;
            }
            set
            {
                MyLog._LogWarning = value;
            }
        }
        public static LogDelegate LogError
        {
            get
            {
                if( _LogError == null )
                    _LogError = _log.LogError;
                return MyLog._LogError;
            }
            set
            {
                MyLog._LogError = value;
            }
        }
    }

    public struct SafeLog
    {
        static LogDelegate _Log;
        static LogDelegate _LogWarning;
        static LogDelegate _LogError;

        static ILog mLog = null;
        public static ILog _log
        {
            get
            {
                if( mLog == null )
                {
                    // Every SafeLog level binds to the wrapper returned by ToThreadSafe, unlike
                    // MyLog, which binds the plain logger.
                    mLog = Logger.Get("SafeLog").ToThreadSafe();
                }
                return SafeLog.mLog;
            }
            set
            {
                mLog = value;
            }
        }
        public static LogDelegate Log
        {
            get
            {
                if( _Log == null )
                    _Log = _log.Log;
                return SafeLog._Log;
            }
            set
            {
                _Log = value;
            }

        }
        public static LogDelegate LogWarning
        {
            get
            {
                if( _LogWarning == null )
                    _LogWarning = _log.LogWarning;
                return SafeLog._LogWarning;
            }
            set
            {
                SafeLog._LogWarning = value;
            }
        }
        public static LogDelegate LogError
        {
            get
            {
                if( _LogError == null )
                    _LogError = _log.LogError;
                return SafeLog._LogError;
            }
            set
            {
                SafeLog._LogError = value;
            }
        }
    }
}
