/*
 * Defines the base class for every platform login SDK. It keeps the platform table row passed to
 * SdkInit, the last game login data and the key/value login parameters. Subclasses fill
 * loginParams and then call LoginCallBack, which passes the SDK to whoever subscribed to
 * onLoginCallback. HasAccount, OnGameLogin and ClearFastLogin share loginData, so clearing it
 * makes HasAccount report false until the next game login.
 */
using System;
using System.Collections.Generic;

namespace Game.Platform
{
    /// <summary>
    /// sdk父类.
    /// </summary>
    public abstract class IPlatformSDK
    {
        /// <summary>
        /// Raised by LoginCallBack with this SDK as argument, so a handler can read loginParams and
        /// loginData from the instance it receives.
        /// </summary>
        public event Action<IPlatformSDK> onLoginCallback;
        /// <summary>
        /// Filled by subclasses or by the native callback receiver before LoginCallBack fires; it
        /// may be null until then.
        /// </summary>
        public Dictionary<string, string> loginParams { get; set; }
        /// <summary>
        /// 之前有无登录过
        /// </summary>
        /// <returns></returns>
        public virtual bool HasAccount()
        {
            // No stored login, for example after ClearFastLogin, counts as no account.
            if (loginData == null)
                return false;
            return !string.IsNullOrEmpty(loginData.account);
        }
        /// <summary>
        /// 游戏登录后触发
        /// </summary>
        /// <param name="_data"></param>
        public virtual void OnGameLogin(LoginData_V1 _data)
        {
            // A null argument is ignored, so the previous login data stays in place rather than
            // being wiped.
            if (_data == null)
                return;
            loginData = _data;
        }

        /// <summary>
        /// 清理快速登录
        /// </summary>
        public virtual void ClearFastLogin()
        {
            loginData = null;
        }

        /// <summary>
        /// Only subclasses can assign it; outside code changes it through OnGameLogin and
        /// ClearFastLogin.
        /// </summary>
        public LoginData_V1 loginData
        {
            get;
            protected set;
        }
        public virtual void SdkInit(Platform_TableItem plat)
        {
            platform = plat;
        }
        public Platform_TableItem platform
        {
            get;
            protected set;
        }
        /// <summary>
        /// 切换账号 （第一次启动程序都会调用）.
        /// </summary>
        public abstract void ChangeAccount();
        /// <summary>
        /// 登陆接口.
        /// </summary>
        public abstract void SdkLogin();
        /// <summary>
        /// 登陆回调.
        /// </summary>
        public virtual void LoginCallBack()
        {
            MyLog.Log("sdk login callback ");
            // With no subscribers only the first log line is written and nothing else happens.
            if (onLoginCallback != null)
            {
                MyLog.Log("sdk login callback invoke");
                onLoginCallback(this);
            }
        }

        public abstract void OnEvent(string _e, string p1);
        /// <summary>
        /// 微信是否安装 用于在栈主页的好友菜单上显示通过微信分享
        /// </summary>
        public abstract bool IsWechatInstalled();
    }
}
