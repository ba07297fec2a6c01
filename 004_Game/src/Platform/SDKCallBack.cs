/*
 * Receives login, logout, account switch and WeChat results from native SDK code as single string
 * arguments. Login handlers turn the string into a key/value dictionary, replace PlatformMgr's
 * current SDK loginParams with it and then call LoginCallBack, so onLoginCallback subscribers read
 * the new values. Quit, account switch, WeChat cancel and deny all restart login through
 * GameMain.ReLogin. Every handler that touches curSDK needs PlatformMgr.Init to have chosen an SDK
 * first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Game.Platform
{
    public class SDKCallBack : MonoBehaviour
    {
        public void LoginCallBack(string param)
        {
            // Logs only the length, and treats a null argument as length 0.
            Debug.Log("unity receive anrroid param length=" + (param == null ? 0 : param.Length));

            // The whole dictionary is replaced, so keys from an earlier login do not carry over.
            Singleton<PlatformMgr>.singleton.curSDK.loginParams = GetCallbackData(param);
            Singleton<PlatformMgr>.singleton.curSDK.LoginCallBack();
        }

        //360: 退出回调
        public void QuitCallback(string param)
        {
            Debug.Log("unity receive anrroid QuitCallback");
            GameMain.singleton.ReLogin();
        }

        //360:切换账号回调
        public void AccountSwitchCallBack(string param)
        {
            Debug.Log("unity receive anrroid AccountSwitchCallBack");
            GameMain.singleton.ReLogin();
        }

        Dictionary<string, string> GetCallbackData(string param)
        {
            // Expects "key=value" pairs joined by '|'. For example "token=abc|uid=7" gives token
            // to abc and uid to 7, and a later duplicate key overwrites the earlier one.
            string[] strs = param.Split(new char[] { '|' });
            Dictionary<string, string> _param = new Dictionary<string, string>();
            foreach (var _s in strs)
            {
                string[] kv = _s.Split(new char[] { '=' });
                // A piece with no '=' or with more than one, such as "a=b=c", splits into other
                // than two parts, so it is logged and skipped rather than stored.
                if (kv.Length == 2)
                {
                    _param[kv[0]] = kv[1];
                }
                else
                {
                    MyLog.LogError("GetCallbackData split kv:{0} error!", kv);
                }
            }
            return _param;
        }

        public void WelnodorIosLoginCallBack(string param)
        {
            Debug.Log("unity receive WelnodorIosLoginCallBack");

            // JsonUtility fills the fields by name, so the JSON keys must be "access_token" and
            // "qid"; missing keys leave the fields null.
            var user = JsonUtility.FromJson<WelnodorIosUser>(param);
            Dictionary<string, string> _param = new Dictionary<string, string>();
            _param["token"] = user.access_token;
            _param["qid"] = user.qid;

            // Logs only whether a token came back, never the token itself.
            MyLog.Log("WelnodorIosLoginCallBack token received:{0}", !string.IsNullOrEmpty(user.access_token));

            Singleton<PlatformMgr>.singleton.curSDK.loginParams = _param;
            Singleton<PlatformMgr>.singleton.curSDK.LoginCallBack();

        }

        private class WelnodorIosUser
        {
            public string access_token;
            public string qid;
        }

        public void WeChatLoginCallBack(string param)
        {
            Debug.Log("unity receive WeChatLoginCallBack");
            Dictionary<string, string> _param = new Dictionary<string, string>();
            // The raw string is the token itself; no parsing is done here.
            _param["token"] = param;
            MyLog.Log("WeChatLoginCallBack token received:{0}", !string.IsNullOrEmpty(param));
            Singleton<PlatformMgr>.singleton.curSDK.loginParams = _param;
            Singleton<PlatformMgr>.singleton.curSDK.LoginCallBack();
        }


        /// <summary>
        /// unity 客户端 取消微信登录
        /// </summary>
        /// <param name="param"></param>
        public void WeChatLoginCancel(string param)
        {
            Debug.Log("WeChatLoginCancel");
            GameMain.singleton.ReLogin();
        }

        /// <summary>
        /// unity 客户端拒绝   微信登录
        /// </summary>
        /// <param name="param"></param>
        public void WeChatLoginDeny(string param)
        {
            Debug.Log("WeChatLoginDeny");
            GameMain.singleton.ReLogin();
        }

        public void WeChatNotInstall()
        {
            Debug.Log("WeChatNotInstall");
            // Shows message box entry 45 from the message table; the false argument is passed
            // straight to ShowReplaceMsgBox.
            Singleton<Game.UI.MessageBoxMgr>.singleton.ShowReplaceMsgBox(45, false );
        }

        public void WeChatShareCallBack(string param)
        {
            // Share success, cancel and failure only log; no game state changes.
            Debug.Log("WeChatShareCallBack");
        }
        public void WeChatShareCancel(string param)
        {
            Debug.Log("WeChatShareCancel");
        }
        public void WeChatShareFail(string param)
        {
            Debug.Log("WeChatShareFail");
        }








    }





}
