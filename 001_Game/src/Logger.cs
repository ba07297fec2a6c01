/*
 * Named logs. Logger.Get hands out one ILog per name, made by LogCreater when it is set and
 * otherwise a FileLog that writes to the console only. A FileLog writes each line with its time and
 * level to its file; lines below flushLevel wait in the file's buffer, and a line at or above it
 * flushes the file at once. Logger.Stop flushes and closes every log handed out.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Game
{
    public delegate void LogDelegate(string format, params object[] args);

    public enum eLogFlushLevel
    {
        LOG,
        WARN,
        ERROR,
    }

    // The level a client's log line carries when it is reported to the server.
    public enum LogLevel
    {
        Log,
        Warning,
        Error,
    }

    public interface ILog
    {
        eLogFlushLevel flushLevel { get; set; }
        void Log(string format, params object[] args);
        void LogWarning(string format, params object[] args);
        void LogError(string format, params object[] args);
        ILog ToThreadSafe();
        void Close();
    }

    public static class Logger
    {
        static Dictionary<string, ILog> sLogs = new Dictionary<string, ILog>();

        public static Func<string, ILog> LogCreater;

        public static ILog Get(string name)
        {
            lock (sLogs)
            {
                ILog log;
                if (!sLogs.TryGetValue(name, out log))
                {
                    log = LogCreater != null ? LogCreater(name) : new FileLog(null, false);
                    sLogs.Add(name, log);
                }
                return log;
            }
        }

        public static void Stop()
        {
            lock (sLogs)
            {
                foreach (var log in sLogs.Values)
                    log.Close();
                sLogs.Clear();
            }
        }
    }

    public class FileLog : ILog
    {
        StreamWriter mWriter;

        public eLogFlushLevel flushLevel { get; set; }

        // Also print each line on the console.
        public bool console = true;

        // Also send errors to the error output.
        public bool errorOutAssert = false;

        public FileLog(string path, bool append)
        {
            flushLevel = eLogFlushLevel.LOG;
            if (string.IsNullOrEmpty(path))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            mWriter = new StreamWriter(path, append);
        }

        void Write(eLogFlushLevel level, string format, object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, text);
            if (console)
                Console.WriteLine(line);
            if (errorOutAssert && level == eLogFlushLevel.ERROR)
                Console.Error.WriteLine(line);
            if (mWriter == null)
                return;
            mWriter.WriteLine(line);
            if (level >= flushLevel)
                mWriter.Flush();
        }

        public void Log(string format, params object[] args) { Write(eLogFlushLevel.LOG, format, args); }

        public void LogWarning(string format, params object[] args) { Write(eLogFlushLevel.WARN, format, args); }

        public void LogError(string format, params object[] args) { Write(eLogFlushLevel.ERROR, format, args); }

        public ILog ToThreadSafe() { return new ThreadSafeLog(this); }

        public void Close()
        {
            if (mWriter == null)
                return;
            mWriter.Dispose();
            mWriter = null;
        }
    }

    // Lets many threads write to one log: each call takes the log's lock.
    public class ThreadSafeLog : ILog
    {
        readonly ILog mLog;

        public ThreadSafeLog(ILog log) { mLog = log; }

        public eLogFlushLevel flushLevel
        {
            get { lock (mLog) return mLog.flushLevel; }
            set { lock (mLog) mLog.flushLevel = value; }
        }

        public void Log(string format, params object[] args) { lock (mLog) mLog.Log(format, args); }

        public void LogWarning(string format, params object[] args) { lock (mLog) mLog.LogWarning(format, args); }

        public void LogError(string format, params object[] args) { lock (mLog) mLog.LogError(format, args); }

        public ILog ToThreadSafe() { return this; }

        public void Close() { lock (mLog) mLog.Close(); }
    }
}
