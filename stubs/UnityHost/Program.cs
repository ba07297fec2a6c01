/*
 * Stands in for the Unity player: starts the client and runs its frames, about 30 a second.
 * The "Login" scene holds the client's entry: each load of it (the first at start, again after
 * GameMain.ReLogin) creates the GameObject "GameMain" carrying an AudioSource, Game.GameMain from
 * the Game.Client assembly, whose Awake runs as the component is added, and the scripts that
 * receive the phone's calls (SDK, video, picture and chat callbacks). Scene loads are carried out
 * between frames; lines typed on standard input are carried out between two frames:
 *   send OBJECT METHOD [ARG]  calls METHOD on the scripts of the object named OBJECT, as the
 *                             phone's UnitySendMessage does
 *   wait SECONDS              holds the next lines back while the frames go on
 *   quit                      sends OnApplicationQuit and ends
 * and the commands that work the client's windows (ClientCommands.cs).
 * Usage: UnityHost [--data FOLDER] [--platform NAME]
 *   FOLDER: persistentDataPath (default ~/.game-client); NAME: the RuntimePlatform the client runs
 *   on (default WindowsPlayer; Android reaches the phone's Java side stand-in)
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityHost
{
    static class Program
    {
        const float FrameTime = 1 / 30f;
        static readonly ConcurrentQueue<string> sLines = new ConcurrentQueue<string>();
        static Type sGameMain;
        static readonly string[] sSceneScripts = { "Game.Platform.SDKCallBack", "Game.Platform.VideoCallback", "Game.UI.PublCallback", "Game.Platform.ChatCallBack" };

        static void Main(string[] args)
        {
            int at = Array.IndexOf(args, "--data");
            string data = at >= 0 && at + 1 < args.Length ? args[at + 1]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-client");
            Directory.CreateDirectory(data);
            Application.persistentDataPath = Path.GetFullPath(data);
            Console.WriteLine("persistentDataPath: " + Application.persistentDataPath);
            at = Array.IndexOf(args, "--platform");
            if (at >= 0 && at + 1 < args.Length)
                Application.platform = Enum.Parse<RuntimePlatform>(args[at + 1], true);

            sGameMain = Assembly.Load("Game.Client").GetType("Game.GameMain");
            if (sGameMain == null) Console.WriteLine("Game.Client holds no Game.GameMain");
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;) sLines.Enqueue(line);
            }) { IsBackground = true }.Start();

            SceneManager.LoadScene("Login");
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0, waitUntil = 0;
            while (!Application.quitRequested)
            {
                EngineLoop.LoadScenes(OnSceneLoaded);
                double now = clock.Elapsed.TotalSeconds;
                EngineLoop.Frame((float)(now - last));
                last = now;
                while (!Application.quitRequested && now >= waitUntil && sLines.TryDequeue(out string line))
                {
                    try
                    {
                        waitUntil = now + Run(line.Trim());
                    }
                    catch (IndexOutOfRangeException)
                    {
                        Console.WriteLine("error: " + line + ": an argument is missing");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error: " + e.Message);
                    }
                }
                Thread.Sleep(Math.Max(0, (int)((last + FrameTime - clock.Elapsed.TotalSeconds) * 1000)));
            }
            EngineLoop.Quit();
            Environment.Exit(0);
        }

        static void OnSceneLoaded(string scene)
        {
            Console.WriteLine("scene " + scene);
            if (scene != "Login" || sGameMain == null) return;
            GameObject go = new GameObject("GameMain");
            go.AddComponent<AudioSource>();
            go.AddComponent(sGameMain);
            foreach (string script in sSceneScripts)
                go.AddComponent(sGameMain.Assembly.GetType(script));
        }

        // Carries out one typed line; gives the seconds to hold the next lines back.
        static double Run(string line)
        {
            string[] words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return 0;
            switch (words[0])
            {
                case "send":
                    GameObject go = GameObject.Find(words[1]);
                    if (go == null) Console.WriteLine("no object " + words[1]);
                    else go.SendMessage(words[2], words.Length > 3 ? words[3] : "");
                    return 0;
                case "wait":
                    return double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                case "quit":
                    Application.Quit();
                    return 0;
                default:
                    if (!ClientCommands.Run(words)) Console.WriteLine("unknown command: " + words[0]);
                    return 0;
            }
        }
    }
}
