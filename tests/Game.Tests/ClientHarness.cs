/*
 * Runs the client as the host does, in this process: the "Login" scene starts Game.GameMain and
 * frames run until what a test waits for has happened. The servers' stand-in runs in a process of
 * its own (it has the same process-wide singletons as the client), on free ports; the client's
 * StreamingAssets is a folder of the test's whose Config.xml leads it there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public sealed class ServerProcess : IDisposable
    {
        public readonly int loginPort = FreePort(), gamePort = FreePort(), battlePort = FreePort();
        public readonly List<string> output = new List<string>();
        readonly string mArgs;
        Process mProcess;

        public ServerProcess(string args = "")
        {
            mArgs = string.Format("-loginPort {0} -gamePort {1} -battlePort {2} {3}", loginPort, gamePort, battlePort, args);
            Start();
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Start()
        {
            var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" " + mArgs)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            mProcess = Process.Start(info);
            mProcess.OutputDataReceived += (s, e) => { lock (output) output.Add(e.Data); };
            mProcess.BeginOutputReadLine();
            ClientHarness.Until(() => Said("login service on"), 20);
        }

        public bool Said(string text)
        {
            lock (output) return output.Any(line => line != null && line.Contains(text));
        }

        public void Stop()
        {
            if (!mProcess.HasExited)
                mProcess.Kill();
            mProcess.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
        }
    }

    public static class ClientHarness
    {
        static string sData;

        // Starts a client whose Config.xml is the given text (none: the file doesn't parse); again:
        // on the data folder of the client before.
        public static void Start(string config, bool again = false)
        {
            string root = again ? Path.GetDirectoryName(sData) : Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));
            sData = Path.Combine(root, "data");
            Directory.CreateDirectory(sData);
            Directory.CreateDirectory(Path.Combine(root, "StreamingAssets"));
            File.WriteAllText(Path.Combine(root, "StreamingAssets", "Config.xml"), config ?? "not xml");
            // As a new process of the player would have it: no log listener yet, its error
            // reports not yet spent.
            const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
            typeof(Application).GetField("logMessageReceivedThreaded", statics).SetValue(null, null);
            typeof(GameMain).GetField("maxSendErrorCount", statics).SetValue(null, 5);
            Application.persistentDataPath = sData;
            Application.streamingAssetsPath = Path.Combine(root, "StreamingAssets");
            SceneManager.LoadScene("Login");
        }

        public static string PcConfig(ServerProcess server)
        {
            return string.Format("<Config><isPc>true</isPc><LoginUrl>http://127.0.0.1:{0}/</LoginUrl></Config>", server.loginPort);
        }

        // Runs frames, about 30 a second of real time (the client's clock and its network are
        // real), until done holds; fails after the given seconds.
        public static void Until(Func<bool> done, float seconds = 10)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Frame();
            }
        }

        public static void Wait(float seconds)
        {
            var watch = Stopwatch.StartNew();
            Until(() => watch.Elapsed.TotalSeconds >= seconds, seconds + 5);
        }

        static void Frame()
        {
            EngineLoop.LoadScenes(scene =>
            {
                if (scene != "Login")
                    return;
                GameObject go = new GameObject("GameMain");
                go.AddComponent<AudioSource>();
                go.AddComponent<GameMain>();
                foreach (string script in new[] { "Game.Platform.SDKCallBack", "Game.Platform.VideoCallback", "Game.UI.PublCallback", "Game.Platform.ChatCallBack" })
                    go.AddComponent(typeof(GameMain).Assembly.GetType(script));
            });
            EngineLoop.Frame(1 / 30f);
            Thread.Sleep(30);
        }

        public static T Screen<T>(string name) where T : View
        {
            Window win = UIMgr.singleton == null ? null : UIMgr.singleton.Find(name);
            return win == null ? null : win.view as T;
        }

        public static T WaitScreen<T>(string name, float seconds = 10) where T : View
        {
            Until(() => Screen<T>(name) != null, seconds);
            return Screen<T>(name);
        }

        public static object Field(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null)
                    return f.GetValue(target);
            }
            throw new ArgumentException(name);
        }

        // Ends the client as the player does when it quits, and clears what it left.
        public static void Stop()
        {
            if (GameMain.singleton != null)
            {
                EngineLoop.Quit();
                Frame();
            }
        }

        // Logs the client in with the PC platform and enters the game, creating the player named
        // name if the account has none; ends in the lobby.
        public static void EnterLobby(ServerProcess server, string name)
        {
            Start(PcConfig(server));
            Enter(name);
        }

        // From the login screen, as EnterLobby.
        public static void Enter(string name)
        {
            var login = WaitScreen<LoginUI>("LoginUI");
            Until(() => GameMain.singleton.loginData != null);
            login.OnEnterGameClick();
            Until(() => Player.Me != null || Screen<RegisterUI>("RegisterUI") != null);
            if (Player.Me == null)
            {
                var register = Screen<RegisterUI>("RegisterUI");
                ((UnityEngine.UI.InputField)Field(register, "inputName")).text = name;
                register.OnOkClick();
            }
            WaitScreen<MainUI>("MainUI");
        }
    }
}
