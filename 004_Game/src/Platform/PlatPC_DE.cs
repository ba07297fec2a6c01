/*
 * Logs in on desktop using a random account id kept in PlayerPrefs under "account". SdkLogin
 * reuses the stored id, or generates a GUID and saves it when none exists, writes it into
 * loginParams and then raises the login callback. ChangeAccount writes a fresh GUID before calling
 * SdkLogin, so the next login reads the new id; ClearFastLogin deletes the key so a new one is
 * generated next time.
 */
using System;
using System.Collections.Generic;

namespace Game.Platform
{
    public class PlatPC_DE : IPlatformSDK
    {
        public PlatPC_DE()
        {
        }

        public override void SdkInit(Platform_TableItem plat)
        {
            base.SdkInit(plat);
        }

        public override void ChangeAccount()
        {
            string account = System.Guid.NewGuid().ToString();
            UnityEngine.PlayerPrefs.SetString("account", account);
            // Writes through PlatformMgr's current SDK, whose loginParams must already exist, as
            // they do after an earlier SdkLogin on that SDK.
            Singleton<PlatformMgr>.singleton.curSDK.loginParams["account"] = account;
            SdkLogin();


        }

        public override void ClearFastLogin()
        {
            base.ClearFastLogin();
            UnityEngine.PlayerPrefs.DeleteKey("account");
        }

        public override void SdkLogin()
        {
            // A fresh LoginData_V1 is created only when none exists yet.
            if (loginData == null)
                loginData = new LoginData_V1();
            MyLog.Log("DE plat sdk login");
            string _account = UnityEngine.PlayerPrefs.GetString("account", string.Empty);
            if (string.IsNullOrEmpty(_account))
            {
                _account = System.Guid.NewGuid().ToString();
                UnityEngine.PlayerPrefs.SetString("account", _account);
                // loginData.account is set only when a new id is generated in this call.
                loginData.account = _account;
            }

            if (loginParams == null)
                loginParams = new Dictionary<string, string>();
            // Overwrites any earlier "account" entry, so loginParams holds exactly the id just
            // read or generated.
            loginParams["account"] = _account;
            MyLog.Log("login account:{0}", _account);
            LoginCallBack();
        }

        public override void LoginCallBack()
        {
            base.LoginCallBack();

        }

        public override void OnEvent(string _e, string p1)
        {
        }
        public override bool IsWechatInstalled()
        {
            // Always false on this platform.
            return false;
        }
    }

}
