/*
 * Bootstraps and drives the client. Awake registers the static instance, sets up logging, adds
 * four coroutine hosts and a task manager, registers the manager singletons in a fixed order,
 * reads the personal data file and login-stage tables, then starts the GameConfig coroutine whose
 * callback InitEnd picks bundle resources, loads all tables, restores the sound flag and opens the
 * "SelectSdk" view. Update pumps logic, timers, message boxes, networks, tasks and UI each frame.
 * Platform login runs from InitPlatform through the SDK login callback to an HTTP request whose
 * reply lands in loginData and the LoginUI. Clear tears everything down and destroys this object,
 * and ReLogin follows it with a load of the Login scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using Game;
using Game.Data;
using Game.Tables;
using Game.Commands;
using Game.Platform;
using Game.Battles.Scenes;
using Game.UI;
using Game.NetObject;
using Game.Battles.Objects;
using Game.Messages;
using System.IO;
using System.Xml.Serialization;

namespace Game
{
    //程序入口
    public class GameMain : MonoBehaviour, ISingleton
    {
        /// <summary>
        /// Set in Awake and nulled by ClearSingleton, which Clear calls; read through the singleton
        /// property, so a null value means this instance has been cleared.
        /// </summary>
        public static GameMain s_singleton;

        //客户端事件列表
        [NonSerialized]
        public TaskMgr taskMgr;
        //客户端事件单线程循环器,请把要执行的事件放入事件列表

        [NonSerialized]
        public Invoker invoker = new Invoker();

        /// <summary>
        /// Both this and audioOpen come from one saved PlayerPrefs flag in InitEnd and are flipped
        /// together in AudioToggle, so they normally hold the same value.
        /// </summary>
        public bool soundOpen = true;   //音乐开关
        public bool audioOpen = true;  //音效开关

        /// <summary>
        /// Taken from this GameObject at the end of Awake; PlaySound plays one-shot clips through
        /// it.
        /// </summary>
        AudioSource audio_source;

        /// <summary>
        /// Set true in Awake and false at the start of quitting in OnApplicationQuit.
        /// </summary>
        public bool isRun = true;

        [NonSerialized]
        public float soundVolume = 1.0f;

        //个人信息
        public PersonalInfo personalData;

        //客户端命令执行器
        public Commands.CommandSet commands = new Commands.CommandSet();

        /// <summary>
        /// Coroutine hosts filled in Awake with four AsyncLoader components on this GameObject;
        /// AddCoroutine hands routines to them in turn using asyncLoaderIndex.
        /// </summary>
        private AsyncLoader[] asyncLoaders = new AsyncLoader[4];
        private int asyncLoaderIndex = 0;

        /// <summary>
        /// PlayerPrefs key under which GetEquipmentId keeps its generated per-install GUID.
        /// </summary>
        private const string EQUIPMENT_ID = "customEquipmentId";

        public GameMain()
        {
        }

        // 清除单例
        public void ClearSingleton()
        {
            // Only drops the static reference; the component and GameObject are destroyed
            // separately by Clear.
            s_singleton = null;
        }

        public static GameMain singleton
        {
            get
            {
                return s_singleton;
            }
        }

        void Awake()
        {
            // Order matters from here: the static instance and SingletonMgr come before any
            // manager registers with it, and logging is set up before anything logs.
            s_singleton = this;
            isRun = true;

            new SingletonMgr();
            InitLog();
            ShowSysInfo();


            Screen.sleepTimeout = SleepTimeout.NeverSleep;// 让屏幕保持常亮

            // Keeps this object, with its AsyncLoaders and AudioSources, across scene loads; only
            // Clear destroys it.
            DontDestroyOnLoad(gameObject);

            for (var i = 0; i < asyncLoaders.Length; i++)
            {
                asyncLoaders[i] = this.gameObject.AddComponent<AsyncLoader>();
            }

            // Started at the end of Awake, pumped every frame in Update, and stopped in
            // OnApplicationQuit.
            taskMgr = new TaskMgr(null, 1, 4);

            SingletonMgr.singleton.AddSingleton(new TimeMgr());
            SingletonMgr.singleton.AddSingleton(new GameConfig());
            SingletonMgr.singleton.AddSingleton(new FileSystemImp());//在获取config后初始化
            SingletonMgr.singleton.AddSingleton(new ResourceMgr());
            SingletonMgr.singleton.AddSingleton(new SceneMgr());
            SingletonMgr.singleton.AddSingleton(new MainLogic(10000));
            SingletonMgr.singleton.AddSingleton(new TableMgr());
            SingletonMgr.singleton.AddSingleton(new NameCheckMgr());
            SingletonMgr.singleton.AddSingleton(new ChatCheckMgr());
            SingletonMgr.singleton.AddSingleton(new PlatformMgr());
            SingletonMgr.singleton.AddSingleton(new GameRemotingTypeMgr());
            SingletonMgr.singleton.AddSingleton(new DrabeViaTool());
            SingletonMgr.singleton.AddSingleton(new TipMgr());


            (GameRemotingTypeMgr.singleton as RemotingTypeCatchMgr).RegAssembly(typeof(IPlayer).Assembly);
            SingletonMgr.singleton.AddSingleton(new ClientNetMgr());
            SingletonMgr.singleton.AddSingleton(new ClientString());
            SingletonMgr.singleton.AddSingleton(new AudioManager());
            SingletonMgr.singleton.AddSingleton(new BackgroundAudioManager());
            AndroidMgr.ChackOrCreate();
            SingletonMgr.singleton.AddSingleton(new NotifiSDKMgr());
            NotifiSDKMgr.singleton.Start();
            // Must run before the _ResourceMgr below, whose constructor argument reads
            // personalData.BigVersionName; on a read failure this fills personalData with a fresh
            // PersonalInfo.
            LoadPersonalFile();
            SingletonMgr.singleton.AddSingleton(new _ResourceMgr(personalData.BigVersionName));
            SingletonMgr.singleton.AddSingleton(new UIMgr());
            SingletonMgr.singleton.AddSingleton(new LoadingUIMgr());
            SingletonMgr.singleton.AddSingleton(new MessageBoxMgr());

            // Registers the invoker with TimeMgr's frame updates, passing it the frame timer so
            // queued work runs inside the TimeMgr update called from this Update.
            TimeMgr.singleton.AddFrameUpdate((FrameTimer ft) => invoker.TryUpdate(ft));

            // Only the login-stage tables load now; InitEnd loads the full client table set once
            // the config coroutine has finished.
            IEnumerable<TableBaseMgr.TableLoader> lstBeginLoadTable = TableMgr.singleton.CollectClientLoginTables(new List<TableBaseMgr.TableLoader>());
            TableMgr.singleton.LoadTables(lstBeginLoadTable);
            TableMgr.singleton.InitUnInitTables(TableInitType.Client);

            // InitEnd is the completion callback of the config coroutine, and the rest of startup
            // continues there.
            StartCoroutine(GameConfig.singleton.Init(InitEnd));

            taskMgr.Start();

            audio_source = GetComponent<AudioSource>();
        }

        void OnApplicationQuit()
        {
            // The platform SDK is told about the exit only if one has been selected.
            if (PlatformMgr.singleton.curSDK != null)
            {
                PlatformMgr.singleton.curSDK.OnEvent("sceneName", "exitServer");
                PlatformMgr.singleton.curSDK.OnEvent("getuserinfo", string.Empty);
            }
            isRun = false;

            if (UIMgr.singleton != null)
            {
                BattleMainUI main = UIMgr.singleton.FindView<BattleMainUI>();
                if (main) main.Close();
            }

            taskMgr.NotifyStop();
            taskMgr.Stop(false);

            MyLog.Log.Invoke("exit");

            Clear();

            // Logging stops last, and LogCreater is reset so that a later InitLog call sets
            // logging up again instead of returning early.
            Logger.Stop();
            Logger.LogCreater = null;
        }

        public void AddCoroutine(IEnumerator routine)
        {
            // Round-robin over the hosts: with four loaders successive calls go to 0, 1, 2, 3, 0,
            // …, and each routine runs on its host component.
            asyncLoaders[asyncLoaderIndex].StartCoroutine(routine);
            asyncLoaderIndex++;

            if (asyncLoaderIndex >= asyncLoaders.Length)
            {
                asyncLoaderIndex = 0;
            }
        }

        //重新登录
        public void ReLogin()
        {
            MyLog.Log.Invoke("gamemain ReLogin");
            // Clear runs first so the Login scene starts without the old connections, singletons
            // or this GameObject.
            this.Clear();
            MyLog.Log.Invoke("gamemain load login scene");
            SceneManager.LoadScene("Login");
        }
        //清除
        public void Clear()
        {
            // Both network clients are closed before SingletonMgr releases its managers; each is
            // skipped if it no longer exists.
            if (ClientNetMgr.singleton != null)
            {
                ClientNetMgr.singleton.Close();
                ClientNetMgr.singleton.SetReConnectInterval(0);
            }

            if (ClientBattleNet.singleton != null)
            {
                ClientBattleNet.singleton.Close();
                ClientBattleNet.singleton.SetReConnectInterval(0);
            }

            commands.Clear();
            SingletonMgr.singleton.ClearAddReleases();
            Player.ClearMe();

            // Unity defers destruction to the end of the frame, so ClearSingleton can still be
            // called on the component right after DestroyObject.
            if (GameMain.singleton != null)
            {
                DestroyObject(GameMain.singleton);
                GameMain.singleton.ClearSingleton();
            }
            if (SingletonMgr.singleton != null)
            {
                SingletonMgr.singleton.ClearSingleton();
            }

            // A forced collection followed by unloading unused assets frees what the released
            // managers held; the GameObject itself goes last.
            GC.Collect();
            Resources.UnloadUnusedAssets();
            Destroy(this.gameObject);
        }
        //平台登录,获取平台信息后触发
        public void InitPlatform(int platform)
        {
            // curSDK is read only inside this callback, after the platform manager has finished
            // its Init for the given platform.
            PlatformMgr.singleton.Init(platform, () =>
                     {
                         PlatformMgr.singleton.curSDK.onLoginCallback += CurSDK_onLoginCallback;
                     });
        }

        //客户端初始化结束
        public void InitEnd()
        {
            // Chooses downloaded bundle data or built-in resources before anything else here, and
            // may call ReLogin when the stored big version differs.
            LoadBundleFileList();
            // A changed big version has gone back to the login scene, which starts a new GameMain.
            if (singleton == null)
                return;

            // The full client table set is loaded now; the login-stage subset was already loaded
            // in Awake.
            IEnumerable<TableBaseMgr.TableLoader> lstAllTableLoaders = TableMgr.singleton.CollectClientTables(new List<TableBaseMgr.TableLoader>());
            TableMgr.singleton.LoadTables(lstAllTableLoaders);
            TableMgr.singleton.InitUnInitTables(TableInitType.Client);

            NameCheckMgr.singleton.Init();
            ChatCheckMgr.singleton.Init();

            //重载客户端心跳包的超时时间
            ((NetChannelSink)ClientNetMgr.singleton).SetReciveActiveTimeOut(TableBaseMgr.singleton.values.game_client_alive_timeout);
            ((NetChannelSink)ClientNetMgr.singleton).SetActiveCycleTime(TableBaseMgr.singleton.values.game_client_alive_cycle_time);

            //注册Scene系统驱动
            TimeMgr.singleton.AddFrameUpdate(SceneMgr.singleton.Update);
            // Sound defaults to on: with no saved flag, 1 is stored and used; any saved value
            // other than 1 turns both switches off, so a saved 0 gives audioOpen = soundOpen =
            // false.
            int isOpen = 1;
            if (PlayerPrefs.HasKey(AUDIO__ON_OFF))
            {
                isOpen = PlayerPrefs.GetInt(AUDIO__ON_OFF);
            }
            else
            {
                PlayerPrefs.SetInt(AUDIO__ON_OFF, 1);
            }
            singleton.audioOpen = (isOpen == 1) ? true : false;
            singleton.soundOpen = (isOpen == 1) ? true : false;
            BackgroundAudioManager.singleton.PlaySound(100);
            MyLog.Log.Invoke("game init end");
            EnterGame();

        }

        void EnterGame()
        {
            UIMgr.singleton.Open("SelectSdk");
        }
        public static void InitLog()
        {
            // Repeated calls, such as from the Awake of a later GameMain, do nothing while
            // LogCreater is still set; OnApplicationQuit resets it.
            if (Logger.LogCreater != null)
            {
                return;
            }

            string logpath = Application.persistentDataPath;


            Logger.LogCreater = ((string name) =>
            {
                string logdir = logpath + "/log/";

                // For example the name "MyLog" gives <persistentDataPath>/log/MyLog.log; an
                // existing file is moved to lastlog.log, replacing the previous one, so the
                // directory keeps only one earlier log for all names.
                string logfile = logdir + name + ".log";

                try
                {
                    FileInfo fi = new FileInfo(logfile);
                    if (fi.Exists)
                    {
                        string lastlogfile = string.Format("{0}lastlog.log", logdir);

                        System.IO.File.Delete(lastlogfile);
                        fi.MoveTo(lastlogfile);
                    }
                }
                catch (Exception esdc)
                {
                    // A failed rotation is only reported to the Unity console; the new log file is
                    // still created below.
                    UnityEngine.Debug.LogFormat("create log:{0},msg:{1}", name, esdc);
                }

                return new FileLog(logfile, false)
                {
                    console = false,
                    errorOutAssert = true
                };
            });

            // MyLog and SafeLog share one thread-safe file logger, while their Log delegates write
            // to the Unity console; those console messages then return through _Log into the file
            // logger.
            MyLog._log = Logger.Get("MyLog").ToThreadSafe();
            MyLog.Log = UnityEngine.Debug.LogFormat;
            MyLog.LogError = UnityEngine.Debug.LogErrorFormat;
            MyLog.LogWarning = UnityEngine.Debug.LogWarningFormat;
            MyLog._log.flushLevel = eLogFlushLevel.WARN;

            // SafeLog reuses the same logger object as MyLog, so the flushLevel set below repeats
            // the one set just above.
            SafeLog._log = MyLog._log;
            SafeLog.Log = UnityEngine.Debug.LogFormat;
            SafeLog.LogError = UnityEngine.Debug.LogErrorFormat;
            SafeLog.LogWarning = UnityEngine.Debug.LogWarningFormat;
            SafeLog._log.flushLevel = eLogFlushLevel.WARN;

            // Unity can raise this event from any thread, and _Log writes each message through the
            // thread-safe wrapper.
            Application.logMessageReceivedThreaded += _Log;
        }
        void FixedUpdate()
        {
            if (SceneMgr.singleton != null)
            {
                SceneMgr.singleton.FixedUpdate();
            }
        }

        void Update()
        {
            // Per-frame order: main logic, then TimeMgr produces the frame timer ft used by
            // commands and UI, then message boxes, tips, commands, networks, tasks and UI.
            MainLogic.singleton.UpdateRun();

            FrameTimer ft = TimeMgr.singleton.Update();

            MessageBoxMgr.singleton.Update();

            TipMgr.singleton.Update();

            commands.Update(ft);

            // Network clients are null-checked because Clear can release them.
            if (ClientNetMgr.singleton != null)
            {
                ClientNetMgr.singleton.Update(TimeMgr.singleton.curTime);
            }

            if (ClientBattleNet.singleton != null)
            {
                ClientBattleNet.singleton.Update(TimeMgr.singleton.curTime);
            }

            taskMgr.Update();

            if (Game.UI.UIMgr.singleton != null)
            {
                Game.UI.UIMgr.singleton.Update(ft);
            }

            // 监听back键
            if (Application.platform == RuntimePlatform.Android)
            {
                // Escape is the Android back key; outside a battle scene it opens message box
                // request 24, and the app quits only when that box reports the cancel event.
                if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && !(SceneMgr.singleton.curScene is Game.Battles.Scenes.BattleScene))
                {
                    MessgeBoxRequest mq = new MessgeBoxRequest(24,true);
                    mq.MessageBoxEvent += (Game.UI.MessgeBoxRequest.eEvent _event) =>
                    {
                        if (Game.UI.MessgeBoxRequest.eEvent.eEventCancel == _event)
                        {
                            Application.Quit();
                        }
                    };
                    MessageBoxMgr.singleton.Open(mq);
                }
            }
        }
        /// <summary>
        /// Receives the previous and the new volume; subscribers are added through
        /// AddChangeVolumeEvent.
        /// </summary>
        public delegate void ChangeVolumeFun(float old, float _new);
        private event ChangeVolumeFun mOnChangeVolumeEvent;

        public void AddChangeVolumeEvent(ChangeVolumeFun fun)
        {
            mOnChangeVolumeEvent += fun;

        }
        /// <summary>
        /// Created lazily: the first read adds a new AudioSource to this GameObject and later reads
        /// reuse it; Unity's null test also recreates it if the component was destroyed.
        /// </summary>
        public AudioSource uiAudioSource
        {
            get
            {
                if (mUIAudioSource == null)
                    mUIAudioSource = gameObject.AddComponent<AudioSource>();
                return mUIAudioSource;
            }
        }

        /// <summary>
        /// Same lazy pattern as uiAudioSource, with its own separate AudioSource component.
        /// </summary>
        public AudioSource backgroundAudioSource
        {
            get
            {
                if (mBackgroundAudioSource == null)
                    mBackgroundAudioSource = gameObject.AddComponent<AudioSource>();
                return mBackgroundAudioSource;
            }
        }
        AudioSource mUIAudioSource;

        AudioSource mBackgroundAudioSource;

        /// <summary>
        /// PlayerPrefs key for the shared sound flag, where 1 means on and anything else off;
        /// written by InitEnd and AudioToggle.
        /// </summary>
        const string AUDIO__ON_OFF = "audioonoff";


        /// <summary>
        /// Shared budget for error reports sent to the server: decremented only when SendClientLog
        /// returns true, so at most five reports succeed; being static and only decremented, it is
        /// not reset by ReLogin.
        /// </summary>
        static int maxSendErrorCount = 5;

        static void _Log(string condition, string stackTrace, LogType type)
        {
            // Plain logs go straight to the file; errors and exceptions go to the file and, while
            // the budget lasts, to the server with the account and stack; warnings and asserts
            // fall to the last branch with the stack appended.
            if (type == UnityEngine.LogType.Log)
            {
                MyLog._log.Log(condition);
            }
            else if (type == UnityEngine.LogType.Error)
            {
                MyLog._log.LogError(condition);
                if (ClientNetMgr.singleton != null)
                {
                    if (maxSendErrorCount > 0)
                    {        //加入返回上报服务器客户端报错遍历是否==null判断

                        string sendlog = string.Format("Account:{0},log:{1}\nstack:{2}", ClientNetMgr.GetRegAccount(), condition, stackTrace);
                        if (ClientNetMgr.singleton.SendClientLog(LogLevel.Error, sendlog))
                        {
                            --maxSendErrorCount;
                        }
                    }
                }
            }
            else if (type == LogType.Exception)
            {
                // For exceptions the file entry is written after the send attempt, while for
                // errors it is written before.
                string exceptionlog = string.Format("msg:{0}.stackTrace:{1}", condition, stackTrace);
                if (ClientNetMgr.singleton != null)
                {
                    if (maxSendErrorCount > 0)
                    {        //加入返回上报服务器客户端报错遍历是否==null判断

                        string sendlog = string.Format("Account:{0},log:{1}\nstack:{2}", ClientNetMgr.GetRegAccount(), condition, stackTrace);
                        if (ClientNetMgr.singleton.SendClientLog(LogLevel.Error, sendlog))
                        {
                            --maxSendErrorCount;
                        }
                    }
                }
                MyLog._log.LogError(exceptionlog);
            }
            else
            {
                MyLog._log.LogWarning("{0}\nstack:{1}", condition, stackTrace);
            }
        }
        /// <summary>
        /// 取得设备ID
        /// </summary>
        /// <returns></returns>
        public string GetEquipmentId()
        {
            // The first call generates and stores a GUID; later calls return the stored string, so
            // the id stays the same until PlayerPrefs is cleared.
            if (!PlayerPrefs.HasKey(EQUIPMENT_ID))
            {
                return SetEquipmentId();
            }
            return PlayerPrefs.GetString(EQUIPMENT_ID);
        }

        /// <summary>
        /// 设置设备ID
        /// </summary>
        /// <returns></returns>
        string SetEquipmentId()
        {
            // GetEquipmentId calls this only when the key is missing, so the branch below runs and
            // a new GUID is stored and returned.
            var id = string.Empty;
            if (!PlayerPrefs.HasKey(EQUIPMENT_ID))
            {
                id = System.Guid.NewGuid().ToString();
                PlayerPrefs.SetString(EQUIPMENT_ID, id);
            }
            return id;
        }
        /// <summary>
        /// 取得设备数据
        /// </summary>
        /// <returns></returns>
        public DevicesData GetDevice()
        {
            // Pairs Unity's device identifier with the stored per-install GUID.
            var device = new DevicesData();
            device.devices = SystemInfo.deviceUniqueIdentifier;
            device.cusdevices = singleton.GetEquipmentId();

            return device;
        }
        //获取文件路径
        static string serverFilePath
        {
            // XML file in the persistent data folder holding PersonalInfo between runs.
            get { return Application.persistentDataPath + @"/PersonalData.txt"; }
        }
        public void LoadPersonalFile()
        {
            try
            {
                // Any failure, a missing file or bad XML alike, falls into the catch below, which
                // starts from a fresh PersonalInfo and rewrites the file.
                using (FileStream fs = new FileStream(serverFilePath, FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(PersonalInfo));
                    personalData = ser.Deserialize(fs) as PersonalInfo;
                }
            }
            catch (Exception ex)
            {
                MyLog.LogError.Invoke("read LoadPersonalFile error!path[{0}],msg:{1}", serverFilePath, ex.Message);
                try		// 原文件可能损坏或不存在, 将其删除, 使后续操作时用新文件替代原存档文件.
                {
                    personalData = new PersonalInfo ();
                    File.Delete(serverFilePath);
                    MyLog.Log.Invoke("remove and will create {0}", serverFilePath);
                    SavePersonalFile ();
                }
                catch (Exception ee)
                {
                    MyLog.LogError.Invoke("write LoadPersonalFile error!path[{0}],msg:{1}", serverFilePath, ee.Message);
                }
            }
        }

        public void SavePersonalFile()
        {
            try
            {
                // Every save stamps the current config's big version into the data, and
                // LoadBundleFileList compares it on the next start to detect a version change.
                personalData.BigVersionName = GameConfig.singleton.config.BigVersionName;
                // FileMode.Create truncates an existing file, so each save fully replaces the
                // previous content.
                using (FileStream fs = new FileStream(serverFilePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(PersonalInfo));
                    xs.Serialize(fs, personalData);
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                MyLog.LogError.Invoke("write LoadPersonalFile error!path[{0}],msg:{1}", serverFilePath, ex.Message);

            }
        }
        /// <summary>
        /// 处理游戏内的声音显示和关闭
        /// </summary>
        public void AudioToggle()
        {
            // Both flags flip together. Turning on restarts background sound 101 except inside a
            // battle scene, and turning off stops it; effects stop when audioOpen ends false. Only
            // audioOpen is saved, and InitEnd restores both flags from it.
            soundOpen = !soundOpen;
            audioOpen = !audioOpen;
            if (soundOpen)
            {
                if (!(SceneMgr.singleton.curScene is BattleScene))
                {
                    BackgroundAudioManager.singleton.PlaySound(101);
                }
            }
            else
            {
                BackgroundAudioManager.singleton.StopSound();
            }
            if (!audioOpen)
            {
                AudioManager.singleton.StopAudio();
            }

            PlayerPrefs.SetInt(AUDIO__ON_OFF, audioOpen ? 1 : 0);
        }

        void LoadBundleFileList()
        {
            Config config = GameConfig.singleton.config;
            _ResourceMgr.singleton.SetBigVersionName(config.BigVersionName);

            // An empty stored big version is accepted as it is. A different non-empty one deletes
            // the whole bundle root, saves the new version and restarts through ReLogin; for
            // example stored "1" against config "2" removes the bundles, saves "2" and reloads the
            // Login scene.
            if (!string.IsNullOrEmpty(personalData.BigVersionName)
                && personalData.BigVersionName != config.BigVersionName)
            {
                try
                {
                    // A failed deletion is only logged; the new version is still saved and ReLogin
                    // still runs.
                    Directory.Delete(_ResourceMgr.singleton.bundleRootPath, true);
                }
                catch (Exception ee)
                {
                    MyLog.Log.Invoke("delete Directory {0} error!{1}",
                        _ResourceMgr.singleton.bundleRootPath, ee);
                }

                personalData.BigVersionName = config.BigVersionName;
                SavePersonalFile();

                ReLogin();
                return;
            }
            PersonalInfo ai = personalData;
            var curver = ai.mVersion;
            // An empty resource version means no downloaded resources are in use, so built-in
            // resources stay active and _ResourceMgr.Init is not called.
            if (string.IsNullOrEmpty(curver))
            {
                MyLog.Log.Invoke("Use resources in exe pakage");
                return;
            }

            string path = _ResourceMgr.singleton.ProductBundlePathByVersion(curver) + AssetBundleDatas.cAllFileListName;

            try
            {
                // A missing file list clears and saves the stored version, so the next start goes
                // straight to built-in resources.
                if (!File.Exists(path))
                {
                    MyLog.LogError.Invoke("Use resources not find:{0}", path);
                    personalData.mVersion = string.Empty;
                    SavePersonalFile();
                    return;
                }

                using (FileStream file = File.OpenRead(path))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(AssetBundleDatas));

                    AssetBundleDatas info = ser.Deserialize(file) as AssetBundleDatas;

                    // Both versions are looked up in the list's own order. A negative minimum
                    // index or a current index below it rejects the download: minimum at 3 with
                    // current at 1, or a current version not listed at all (-1), falls back to
                    // built-in resources.
                    int curVerIndex = info.GetVertionIndex(curver);
                    int minVersionIndex = info.GetVertionIndex(GameConfig.singleton.config.MinResourceVersion);
                    if (minVersionIndex < 0 || curVerIndex < minVersionIndex)
                    {
                        personalData.mVersion = string.Empty;
                        MyLog.LogError.Invoke("CurResVersion too lower ,will use exe res init , curVertion:{0},minVersion:{1}"
                            , curver, GameConfig.singleton.config.MinResourceVersion);
                        return;
                    }
                    _ResourceMgr.singleton.Init(info);
                    MyLog.Log.Invoke("Use Resource in download Path :{0}", path);
                }
            }
            catch (Exception ex)
            {
                // Any read or parse failure clears and saves the version, the same fallback used
                // for a missing file list.
                MyLog.LogError.Invoke("LoadBundleFileList error!path:{0}:error:{1}", path, ex);
                personalData.mVersion = string.Empty;
                SavePersonalFile();
            }
        }

        void ShowSysInfo()
        {
            // Writes one line per SystemInfo property as a single log entry at startup.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("deviceModel:{0}", SystemInfo.deviceModel); sb.AppendLine();
            sb.AppendFormat("deviceName:{0}", SystemInfo.deviceName); sb.AppendLine();
            sb.AppendFormat("deviceType:{0}", SystemInfo.deviceType); sb.AppendLine();
            sb.AppendFormat("deviceUniqueIdentifier:{0}", SystemInfo.deviceUniqueIdentifier); sb.AppendLine();
            sb.AppendFormat("systemMemorySize:{0}", SystemInfo.systemMemorySize); sb.AppendLine();
            sb.AppendFormat("graphicsMemorySize:{0}", SystemInfo.graphicsMemorySize); sb.AppendLine();
            sb.AppendFormat("graphicsDeviceID:{0}", SystemInfo.graphicsDeviceID); sb.AppendLine();
            sb.AppendFormat("graphicsDeviceName:{0}", SystemInfo.graphicsDeviceName); sb.AppendLine();
            sb.AppendFormat("graphicsDeviceVendor:{0}", SystemInfo.graphicsDeviceVendor); sb.AppendLine();
            sb.AppendFormat("graphicsDeviceVendorID:{0}", SystemInfo.graphicsDeviceVendorID); sb.AppendLine();
            sb.AppendFormat("graphicsDeviceVersion:{0}", SystemInfo.graphicsDeviceVersion); sb.AppendLine();
            sb.AppendFormat("graphicsMultiThreaded:{0}", SystemInfo.graphicsMultiThreaded); sb.AppendLine();
            sb.AppendFormat("graphicsShaderLevel:{0}", SystemInfo.graphicsShaderLevel); sb.AppendLine();
            sb.AppendFormat("maxTextureSize:{0}", SystemInfo.maxTextureSize); sb.AppendLine();
            sb.AppendFormat("npotSupport:{0}", SystemInfo.npotSupport); sb.AppendLine();
            sb.AppendFormat("operatingSystem:{0}", SystemInfo.operatingSystem); sb.AppendLine();
            sb.AppendFormat("processorFrequency:{0}", SystemInfo.processorFrequency); sb.AppendLine();
            sb.AppendFormat("processorCount:{0}", SystemInfo.processorCount); sb.AppendLine();
            sb.AppendFormat("processorType:{0}", SystemInfo.processorType); sb.AppendLine();
            sb.AppendFormat("supportedRenderTargetCount:{0}", SystemInfo.supportedRenderTargetCount); sb.AppendLine();
            sb.AppendFormat("supports3DTextures:{0}", SystemInfo.supports3DTextures); sb.AppendLine();
            sb.AppendFormat("supportsAccelerometer:{0}", SystemInfo.supportsAccelerometer); sb.AppendLine();
            sb.AppendFormat("supportsComputeShaders:{0}", SystemInfo.supportsComputeShaders); sb.AppendLine();
            sb.AppendFormat("supportsGyroscope:{0}", SystemInfo.supportsGyroscope); sb.AppendLine();
            sb.AppendFormat("supportsImageEffects:{0}", SystemInfo.supportsImageEffects); sb.AppendLine();
            sb.AppendFormat("supportsInstancing:{0}", SystemInfo.supportsInstancing); sb.AppendLine();
            sb.AppendFormat("supportsLocationService:{0}", SystemInfo.supportsLocationService); sb.AppendLine();
            sb.AppendFormat("supportsRenderTextures:{0}", SystemInfo.supportsRenderTextures); sb.AppendLine();
            sb.AppendFormat("supportsRenderToCubemap:{0}", SystemInfo.supportsRenderToCubemap); sb.AppendLine();
            sb.AppendFormat("supportsShadows:{0}", SystemInfo.supportsShadows); sb.AppendLine();
            sb.AppendFormat("supportsSparseTextures:{0}", SystemInfo.supportsSparseTextures); sb.AppendLine();
            sb.AppendFormat("supportsStencil:{0}", SystemInfo.supportsStencil); sb.AppendLine();
            sb.AppendFormat("supportsVibration:{0}", SystemInfo.supportsVibration); sb.AppendLine();
            MyLog.Log.Invoke(sb.ToString());

        }

        /// <summary>
        /// 播放声音
        /// </summary>
        /// <param name="id">音效ID</param>
        public void PlaySound(int id)
        {
            // Does nothing when the id has no sound table row or the loaded resource is not an
            // AudioClip.
            SoundItem item = TableMgr.singleton._Sound.GetItemByID(id);
            if (item == null) return;
            AudioClip audioClip = ResourceMgr.singleton.AddResource(item.sound) as AudioClip;
            if (audioClip == null) return;
            audio_source.PlayOneShot(audioClip);
        }
        /// <summary>
        /// 发送短信验证码倒计时
        /// </summary>
        public void SendDrabeViaSms()
        {
            // Restarts the countdown from the table value: any running countdown event is removed
            // first, then the new event broadcasts the current count to the UI as
            // "DrabeViaSmsLogin" and decrements it.
            drabevia_sms_send_time = TableMgr.singleton.values.drabevia_sms_login_time;
            TimeMgr.singleton.RemoveEvent(drabevia_sms_handle);
            drabevia_sms_handle = TimeMgr.singleton.AddEvent(1, (TimeInfo t) =>
            {
                UIMgr.singleton.BoradCast("DrabeViaSmsLogin",drabevia_sms_send_time--);
            });
        }

        public int drabevia_sms_send_time = 0 ; //验证码间隔时间
        TimeBaseMgr.IEventHandle drabevia_sms_handle; //验证码倒计时
        public void CurSDK_onLoginCallback(IPlatformSDK obj)
        {
            MyLog.Log.Invoke("sdk login callback CurSDK_onLoginCallback");
            // LoginUI is opened before the checks, so it appears even when the callback carries no
            // usable account or token.
            UIMgr.singleton.Open("LoginUI");
            if (obj == null)
            {
                MyLog.LogError.Invoke("CurSDK_onLoginCallback obj");
                return;
            }
             string  account;
             string token;
            obj.loginParams.TryGetValue("account", out account);
            obj.loginParams.TryGetValue("token" ,out token);

            // The request proceeds when either account or token is present; only both being empty
            // stops it.
            if (string.IsNullOrEmpty (account) && string.IsNullOrEmpty (token))
            {
                MyLog.LogError.Invoke("LoginCallBack account={0},token={1}", account, token);
                return;
            }
            // Every SDK login parameter is copied into the payload along with platform id,
            // platform name, exe version and the current resource version, then sent as JSON,
            // URL-escaped into the arg query parameter.
            GameToLoginDataV2 gtld = new GameToLoginDataV2();
            gtld.config = new List<KVInfo>();
            foreach (var v in PlatformMgr.singleton.curSDK.loginParams)
            {
                gtld.config.Add(new KVInfo() { key = v.Key, v = v.Value });
            }
            gtld.platformid = PlatformMgr.singleton.curSDK.platform.id;
            gtld.systemType = _ResourceMgr.GetPlatformName();
            gtld.exeVersion = GameConfig.singleton.config.ExeVersion;
            gtld.resVersion = GameMain.singleton.personalData.mVersion;

            string jsstr = JsonUtility.ToJson(gtld);
            // A loading view is opened only if none is open, and the HTTP reply closes it through
            // CloseLoading, so repeated callbacks share one loading view.
            if (openLoadFlg == null)
                openLoadFlg = LoadingUIMgr.singleton.Open();
            string url = string.Format("{0}api/Login_V2?arg={1}", GameConfig.singleton.config.LoginUrl,
                Uri.EscapeDataString(jsstr));

            MyLog.Log.Invoke("Login:{0}api/Login_V2", GameConfig.singleton.config.LoginUrl);
            ConnectLogin(url);
        }

        /// <summary>
        /// Handle of the open loading view, or null; set in CurSDK_onLoginCallback and cleared by
        /// CloseLoading.
        /// </summary>
        LoadHandel openLoadFlg = null;
        void CloseLoading()
        {
            if (openLoadFlg != null)
            {
                openLoadFlg.Close();
                openLoadFlg = null;
            }
        }

        public LoginData_V1 loginData;
        void ConnectLogin(string url)
        {
            HttpTool.RequestGetHttp<LoginData_V1>(url, (LoginData_V1 data) =>
            {
                // The loading view is closed on every reply, including a null one, before the data
                // is checked.
                CloseLoading();

                if (data == null)
                {
                    MyLog.Log.Invoke("login RequestHttp return data = null");
                    return;
                }

                MyLog.Log.Invoke("login RequestHttp return addr={0}:{1}", data.public_ip, data.port);
                // The reply is kept in loginData, handed to the SDK, and its download data sets
                // clickDown on an open LoginUI.
                loginData = data;
                PlatformMgr.singleton.curSDK.OnGameLogin(loginData);
                Window view = Game.UI.UIMgr.singleton.Find("LoginUI");
                if (view != null)
                {
                    // The window, its view and the LoginUI cast are each checked because any can
                    // be missing; Unity's bool test also skips destroyed views.
                    if (view.view)
                    {
                        LoginUI login = (view.view as LoginUI);
                        if (login)
                        {
                            login.clickDown = login.CheckDoowload(data.downloadData);
                        }
                    }
                }
            });
        }
    }
}
