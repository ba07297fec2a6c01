/*
 * Entry screen that checks for client or resource updates and then connects to the game server.
 * OnEnterGameClick walks through permission, login data, update, account, check value and server
 * address gates, each sending the user to a recovery path on failure, and finally registers a
 * LoginCommand and connects; the command ends when Player.Me exists. CheckDoowload either offers a
 * new client install or drives a DownloadMgr through config download, confirmation and bundle
 * download, with Update pumping the manager each frame and raising a dialog when it stalls.
 * OnEvent handles verification results and cancels a pending LoginCommand.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Game.Commands;
using Game.Data;
using Game.NetObject;
using Game.Platform;

using Game.UI;
namespace Game.UI
{
    public class LoginUI : View
    {
        [SerializeField]
        Text txtVersion;
        [SerializeField]
        Slider downSlider;
        [SerializeField]
        GameObject loginObj;
        [SerializeField]
        GameObject downObj;
        [SerializeField]
        Text sliderText;

        // 是否是第一次登录界面，防止 由于返回 登录界面 自动check function会在进行登录
        public bool clickDown = false;

        /// <summary>
        /// Non-null while a resource update is pending or running: CheckDoowload refuses to start
        /// another while it is set, Update pumps it each frame and DestroyImp stops it. Cancelling
        /// a dialog or finding no usable version sets it back to null.
        /// </summary>
        private DownloadMgr downloadMgr;
        /// <summary>
        /// At most one stall dialog is kept; it is closed and cleared whenever downloads are moving
        /// again or have stopped.
        /// </summary>
        private MessgeBoxRequest timeoutMessageBox;

        protected override void CreateImp(object val)
        {
            // The permission result isn't used here; OnEnterGameClick checks again before
            // connecting.
            txtVersion.text = Singleton<ClientString>.singleton.GetClientString(30005);
            CheckPermisson();
        }

        private bool CheckPermisson()
        {
            // Both checks are called, but only the video check decides the returned value.
            bool taken = Game.Platform.PermissionTool.CheckCamera();
            bool hasV = Game.Platform.PermissionTool.CheckVido();
            return hasV;
        }

        /// <summary>
        /// 进入游戏
        /// </summary>
        public void OnEnterGameClick()
        {
            if (!CheckPermisson())
            {
                UIMgr.singleton.Open("PermissionUI");
                return;
            }             
            if (GameMain.singleton.loginData == null)
            {
                MyLog.LogError("OnEnterGameClick GameMain.singleton.loginData == null");
                GameMain.singleton.ReLogin();
                return;
            }
            // The update check runs only while clickDown is false; once CheckDoowload sets it
            // after finding the remote resources lack the minimum version, entering goes straight
            // on to connecting.
            if (!clickDown && GameMain.singleton.loginData.downloadData != null)
            {
                if (!string.IsNullOrEmpty(GameMain.singleton.loginData.downloadData.exeUrl) || !string.IsNullOrEmpty(GameMain.singleton.loginData.downloadData.resUrl))
                {
                    MyLog.Log("OnEnterGameClick CheckDoowload");
                    CheckDoowload(GameMain.singleton.loginData.downloadData);
                    return;
                }
            }
            if (!PlatformMgr.singleton.curSDK.HasAccount())
            {
                MyLog.LogError("OnEnterGameClick account==''");
                GameMain.singleton.ReLogin();
                return;
            }
            // An empty check value from the SDK login restarts the SDK login instead of
            // connecting.
            if (string.IsNullOrEmpty(PlatformMgr.singleton.curSDK.loginData.check))
            {
                MyLog.LogError("OnEnterGameClick check==''");
                PlatformMgr.singleton.curSDK.SdkLogin();
                return;
            }
            string serverip = GameMain.singleton.loginData.public_ip;
            int serverport = GameMain.singleton.loginData.port;
            MyLog.Log("server ip={0}", serverip, serverport);
            if (string.IsNullOrEmpty(serverip) || serverport <= 0)
            {
                MyLog.LogError("OnEnterGameClick serverip==''");
                PlatformMgr.singleton.curSDK.SdkLogin();
                return;
            }

            // Any existing connection is closed before the pending-command guard; only then is a
            // new LoginCommand registered and the socket opened.
            ClientNetMgr.singleton.Close();
            if (command != null)
            {
                MyLog.LogError("click login command!=null");
                return;
            }
            // The command stays in the field until UpdateView sees it end or OnEvent cancels it.
            command = GameMain.singleton.commands.AddCommand<LoginCommand>(new LoginCommand());
            ClientNetMgr.singleton.Connect(serverip, serverport);
        }

        /// <summary>
        /// 点击换手机账号
        /// </summary>
        public void OnChangeAccountClick()
        {
            // Clearing clickDown lets the update check run again for the next account.
            this.clickDown = false;
            if (PlatformMgr.singleton != null && PlatformMgr.singleton.curSDK != null)
            {
                if (PlatformMgr.singleton.curSDK.loginParams != null)
                {
                    // Login parameters and the cached account are blanked and fast login cleared,
                    // so ReLogin starts without the old account.
                    PlatformMgr.singleton.curSDK.loginParams["account"] = string.Empty;
                    PlatformMgr.singleton.curSDK.loginParams["token"] = string.Empty;
                }
                if (PlatformMgr.singleton.curSDK.loginData != null)
                {
                    PlatformMgr.singleton.curSDK.loginData.account = string.Empty;
                }

                PlatformMgr.singleton.curSDK.ClearFastLogin();
            }
            if (GameMain.singleton != null)
            {
                GameMain.singleton.loginData = null;
                GameMain.singleton.ReLogin();
            }
        }

        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);
            switch (sevent)
            {
                case "RequestCreatePlayer":
                    {
                        // RegisterUI is opened only if it isn't already open.
                        if (UIMgr.singleton.Find("RegisterUI") == null)
                        {
                            UIMgr.singleton.Open("RegisterUI");
                        }
                    }
                    break;
                case "VerifyCallBackUI":
                    {
                        try
                        {
                            // A payload that isn't a VerifyError makes the cast throw; the
                            // exception is logged and no dialog appears.
                            VerifyError err = (VerifyError)obj;
                            VerifyCallBackUI(err);
                        }
                        catch (Exception ex)
                        {
                            MyLog.LogError("(VerifyError)obj ex={0}", ex.Message);
                        }
                    }
                    break;
            }

            // Every event delivered to this view, not just the two above, cancels and drops a
            // pending LoginCommand.
            if (command != null)
            {
                command.ToCancel();
                command = null;
            }

        }

        public void VerifyCallBackUI(VerifyError error)
        {
            int idReason = 0;
            // Each error maps to a message box id; CheckFail and VersionError leave 0 and show
            // nothing, and an unlisted value falls back to 15 with a log line.
            switch (error)
            {
                case VerifyError.PlatformIdServerNotFind:
                    idReason = 13;
                    break;
                case VerifyError.Exit:
                    idReason = 14;
                    break;
                case VerifyError.OutDue:
                    idReason = 15;
                    break;
                case VerifyError.PlatformIdNotFind:
                    idReason = 16;
                    break;
                case VerifyError.CheckFail:
                    break;
                case VerifyError.Succeed:
                    idReason = 18;
                    break;
                case VerifyError.ReLogin:
                    idReason = 19;
                    break;
                case VerifyError.NoPackage:
                    idReason = 20;
                    break;
                case VerifyError.VersionError:
                    break;
                default:
                    idReason = 15;
                    MyLog.LogError("VerifyCallBack not find error={0}", error);
                    break;
            }
            if (idReason != 0)
            {
                // The reconnect interval is set to 0, and any event from the dialog leads to
                // ReLogin.
                ClientNetMgr.singleton.SetReConnectInterval(0);
                MessgeBoxRequest request = MessageBoxMgr.singleton.ShowSimpleMsgbox(idReason);
                if (request != null)
                {
                    request.MessageBoxEvent +=
                        delegate (MessgeBoxRequest.eEvent _event)
                        {
                            GameMain.singleton.ReLogin();
                        };
                }
            }
        }

        /// <summary>
        /// Returns true when there is nothing to update (null data or no URLs) and false when an
        /// update flow was started or one is already active. A client download URL takes priority
        /// over a resource URL.
        /// </summary>
        public bool CheckDoowload(DownLoadData data)
        {
            if (data == null)
            {
                MyLog.LogError("CheckDoowload data==null");
                return true;
            }
            if (downloadMgr != null)
            {
                MyLog.LogError("CheckDoowload downloadMgr!=null");
                return false;
            }

            //更新版本号大于客户端重新下载，如果强制更新必须更新
            if (!string.IsNullOrEmpty(data.exeUrl))
            {
                MessgeBoxRequest request = new MessgeBoxRequest(3);
                request.ReplaceParams(data.exeVersion);
                MessageBoxMgr.singleton.Open(request);
                request.MessageBoxEvent +=
                    delegate (MessgeBoxRequest.eEvent _Event)
                    {
                        if (_Event == MessgeBoxRequest.eEvent.eEventOK)
                        {
                            // OK opens the client download page and leaves the login panel as is;
                            // cancel resets downloadMgr and shows the login panel.
                            Application.OpenURL(data.exeUrl);
                            MyLog.LogError("CheckDoowload click ok");
                        }
                        else
                        {
                            MyLog.LogError("CheckDoowload  click cancel");
                            downloadMgr = null;
                            ShowDown(false);
                        }
                    };
                MyLog.LogError("CheckDoowload down");
                return false;
            }
            MyLog.Log("服务器版本: " + data.resVersion + " ;本地资源版本: " + GameMain.singleton.personalData.mVersion);
            if (!string.IsNullOrEmpty(data.resUrl))
            {
                //更新资源服务器版本号大于本地，重新更新
                downloadMgr = new DownloadMgr();
                // Finishing the download restarts the login.
                downloadMgr.OnEnd +=
                    delegate ()
                    {
                        GameMain.singleton.ReLogin();
                    };
                downloadMgr.OnDownloadConfigEnd +=
                    delegate (string version, AssetBundleDatas allFileData, List<AssetBundleData> allBundles)
                    {
                        // The config callback's work is queued through MainLogic.AddRun rather
                        // than run directly, and only that queued work touches dialogs and
                        // downloadMgr.
                        MainLogic.singleton.AddRun(() =>
                        {
                            // If the remote file list has no index for the configured minimum
                            // resource version, the update is dropped and clickDown is set, so the
                            // next Enter connects with the resources already installed.
                            if (allFileData.GetVertionIndex(Singleton<GameConfig>.singleton.config.MinResourceVersion) < 0)
                            {
                                MyLog.LogError("CheckDoowload {0} has no MinResourceVersion, use exe res", version);
                                downloadMgr = null;
                                clickDown = true;
                                return;
                            }
                            // A non-zero size first asks through dialog 4 showing the version and
                            // formatted size; a zero size goes straight to DownloadResources.
                            if (downloadMgr.TotolDownloadSize > 0)
                            {
                                MessgeBoxRequest request1 = new MessgeBoxRequest(4);
                                request1.ReplaceParams(version, MathHalp.toSpaceString(downloadMgr.TotolDownloadSize));
                                MessageBoxMgr.singleton.Open(request1);
                                request1.MessageBoxEvent +=
                                    delegate (MessgeBoxRequest.eEvent _Event)
                                    {
                                        if (_Event == MessgeBoxRequest.eEvent.eEventOK)
                                        {
                                            DownloadResources(version, allFileData, allBundles);
                                        }
                                        else
                                        {
                                            downloadMgr = null;
                                            ShowDown(false);
                                        }
                                    };
                            }
                            else
                            {
                                DownloadResources(version, allFileData, allBundles);
                            }
                        });
                    };
                // The config download starts only after both handlers are attached.
                downloadMgr.DownloadConfig(data.resUrl, Singleton<GameConfig>.singleton.config.BigVersionName, data.resVersion);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Switches to the progress panel, starts the bundle downloads and runs WaitDownload as a
        /// coroutine whose callback redraws progress.
        /// </summary>
        public void DownloadResources(string version, AssetBundleDatas allFileData, List<AssetBundleData> allBundles)
        {
            if (downloadMgr == null)
                return;

            ShowDown(true);
            // A total of zero counts as already complete, so the slider starts full.
            if (downloadMgr.TotolDownloadSize != 0)
            {
                downSlider.value = 0;
            }
            else
            {
                downSlider.value = 1;
            }

            downloadMgr.StartDownloadBundles(version, allFileData, allBundles);

            StartCoroutine(
                downloadMgr.WaitDownload(version, allFileData,
                (DelegateT)
                delegate
                {
                    // Progress is downloaded bytes over total: 25 of 100 gives 0.25, and a zero
                    // total shows 1.
                    float p = downloadMgr.TotolDownloadSize != 0 ? (downloadMgr.downloadSize * 1.0f) / downloadMgr.TotolDownloadSize : 1f;
                    sliderText.text = string.Format("{0}/{1}", MathHalp.toSpaceString(downloadMgr.downloadSize), MathHalp.toSpaceString(downloadMgr.TotolDownloadSize));
                    downSlider.value = p;
                }
                ));
        }

        /// <summary>
        /// Unity's per-frame Update, separate from UpdateView, pumps the download manager and
        /// watches for stalls.
        /// </summary>
        public void Update()
        {
            if (downloadMgr != null)
            {
                downloadMgr.Update();
                if (downloadMgr.hasTaskWorking)
                {
                    // A stall is no progress for at least downloadTimeOut seconds since
                    // LastUpdateTime: with a timeout of 30, 31 s without progress opens dialog 5,
                    // and answering it resets LastUpdateTime so the wait starts over.
                    if ((TimeMgr.singleton.Now - downloadMgr.LastUpdateTime).TotalSeconds >= TableMgr.singleton.values.downloadTimeOut)
                    {
                        if (timeoutMessageBox == null)
                        {
                            timeoutMessageBox = new MessgeBoxRequest(5, false);
                            MessageBoxMgr.singleton.Open(timeoutMessageBox);
                            timeoutMessageBox.MessageBoxEvent +=
                                delegate (MessgeBoxRequest.eEvent _Event)
                                {
                                    if (downloadMgr != null)
                                    {
                                        downloadMgr.LastUpdateTime = TimeMgr.singleton.Now;
                                    }
                                };
                        }
                    }
                    else
                    {
                        CloseTimeoutMessageBox();
                    }
                }
                else
                {
                    CloseTimeoutMessageBox();
                }
            }
            else
            {
                CloseTimeoutMessageBox();
            }
        }

        private void CloseTimeoutMessageBox()
        {
            if (timeoutMessageBox != null)
            {
                timeoutMessageBox.Close();
                timeoutMessageBox = null;
            }
        }

        private void ShowDown(bool show)
        {
            loginObj.gameObject.SetActive(!show);
            downObj.gameObject.SetActive(show);
        }

        protected override void DestroyImp()
        {
            base.DestroyImp();
            if (downloadMgr != null)
            {
                // A running download is stopped when the view is destroyed.
                downloadMgr.Stop();
                downloadMgr = null;
            }
        }

        /// <summary>
        /// Set by OnEnterGameClick, cleared here once it ends or cancelled in OnEvent; while set,
        /// further Enter clicks stop at the guard.
        /// </summary>
        LoginCommand command = null;
        public override void UpdateView(FrameTimer ft)
        {
            base.UpdateView(ft);
            if (command != null && command.isEnd == true)
                command = null;
        }


        /// <summary>
        /// Connection-wait command whose timeout is client_max_connec_timeout; it shows the loading
        /// screen from start to end and finishes as soon as Player.Me exists.
        /// </summary>
        public class LoginCommand : BaseCommand
        {
            LoadHandel hand;
            public LoginCommand()
                : base((float)Singleton<TableBaseMgr>.singleton.values.client_max_connec_timeout)
            {
            }
            protected override void OnStart()
            {
                hand = LoadingUIMgr.singleton.Open();
                base.OnStart();
            }

            void EventConnected(ClientNet net)
            {
            }

            protected override void OnUpdate(FrameTimer ft)
            {
                base.OnUpdate(ft);
                if (Player.Me != null)
                {
                    ToFinish();
                    return;
                }
            }

            protected override void OnEnd()
            {
                base.OnEnd();
                if (hand != null)
                {
                    // The loading handle is closed whenever OnEnd runs, so the loading screen goes
                    // away however the command ends.
                    hand.Close();
                    hand = null;
                }
            }
        }
    }
}
