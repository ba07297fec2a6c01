/*
 * Stands in for Unity's Application, Debug, Time, Screen, SystemInfo and Input. The host sets
 * persistentDataPath; streamingAssetsPath is 004_Game/StreamingAssets, found from the working
 * folder or the program's folder upwards. The platform is a Windows player unless the host sets
 * another. Debug.Log* prints and raises logMessageReceivedThreaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, Android }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceivedThreaded;

        public static string persistentDataPath { get; set; }
        /// <summary>
        /// Unity's platform has only a getter and reports the running build; here a host may set
        /// it, which changes what HasUserAuthorization answers.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool quitRequested { get; private set; }

        // The client's Unity project folder (004_Game), which holds StreamingAssets and Resources.
        internal static readonly string dataPath = FindGameFolder(Directory.GetCurrentDirectory())
            ?? FindGameFolder(AppContext.BaseDirectory) ?? "004_Game";

        // The build's StreamingAssets; a host may point it at another build's.
        public static string streamingAssetsPath { get; set; } = Path.Combine(dataPath, "StreamingAssets");

        static string FindGameFolder(string dir)
        {
            for (; dir != null; dir = Path.GetDirectoryName(dir))
                if (Directory.Exists(Path.Combine(dir, "004_Game"))) return Path.Combine(dir, "004_Game");
            return null;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            try
            {
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.WriteLine("log callback: " + e);
            }
        }

        /// <summary>
        /// Unity's Quit ends the player; this stub leaves the process running and only records the
        /// request for the host to read.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
        }

        /// <summary>
        /// Unity opens the address in the system's browser; this stub only prints it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        // The user allows what is asked. A player on Android is a fresh install of the app, for
        // each persistentDataPath: it has the camera and microphone only once they were allowed.
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            UserAuthorization allowed;
            lock (sAllowed)
            {
                sAllowed.TryGetValue(persistentDataPath ?? "", out allowed);
                sAllowed[persistentDataPath ?? ""] = allowed | mode;
            }
            return new AsyncOperation { isDone = true };
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            UserAuthorization allowed;
            lock (sAllowed) return platform != RuntimePlatform.Android || sAllowed.TryGetValue(persistentDataPath ?? "", out allowed) && (allowed & mode) == mode;
        }

        static readonly Dictionary<string, UserAuthorization> sAllowed = new Dictionary<string, UserAuthorization>();
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, type == LogType.Log ? "" : new StackTrace(2, true).ToString(), type);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            // Always false in this stub, so code waiting on a key such as Escape never sees it,
            // unlike Unity, which reports true in the frame the key goes down.
            return false;
        }
    }

    // The machine as the client reports it; values a desktop with no graphics card would give.
    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.OSVersion.Platform.ToString(); } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceType { get { return "Desktop"; } }
        /// <summary>
        /// Unity gives a hardware-based identifier; this stub joins the machine and user names, so
        /// two users on one machine get different values.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return ""; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL"; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int maxTextureSize { get { return 0; } }
        public static string npotSupport { get { return "None"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorFrequency { get { return 0; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? ""; } }
        public static int supportedRenderTargetCount { get { return 0; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsRenderToCubemap { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsSparseTextures { get { return false; } }
        public static bool supportsStencil { get { return false; } }
        public static bool supportsVibration { get { return false; } }
    }
}
