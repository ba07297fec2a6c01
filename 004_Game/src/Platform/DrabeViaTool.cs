/*
 * The client of the HuJiao passport (DrabeVia): signs the player in by mobile and password, by an
 * SMS code, or again by the last token (fast login), through form POSTs to the addresses of
 * GameConfig's drabeViaConfig; each answers a DrabeViaAnswer in JSON, code 0 (DrabeViaErrorCode)
 * being success. SaveLoginData keeps the signed-in uid and token and hands them to the platform
 * SDK as the login's account and token. The last mobile numbers and their areas are kept too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Platform
{
    [Serializable]
    public class DrabeViaUser
    {
        public string uid;
        public string token;
    }

    [Serializable]
    public class DrabeViaAnswer
    {
        public int code;
        public string msg;
        public DrabeViaUser data;
    }

    public class DrabeViaTool : Singleton<DrabeViaTool>
    {
        const string UID = "drabevia_uid", TOKEN = "drabevia_token";
        const string MOBILE = "drabevia_mobile", MOBILE_AREA = "drabevia_mobile_area";
        const string SMS = "drabevia_sms", SMS_AREA = "drabevia_sms_area";

        DrabeViaConfig config { get { return GameConfig.singleton.config.drabeViaConfig; } }

        // The user on success; else null, with code the answer's code and msg its reason.
        DrabeViaUser Post(string url, Dictionary<string, string> param, ref string msg, ref string code)
        {
            param["app_token"] = config.token;
            param["app"] = config.app;
            DrabeViaAnswer answer = HttpTool.RequestPostHttp<DrabeViaAnswer>(url, param);
            if (answer == null)
            {
                code = ((int)DrabeViaErrorCode.Login_Fail).ToString();
                msg = "no answer from " + url;
                return null;
            }
            code = answer.code.ToString();
            if (answer.code != (int)DrabeViaErrorCode.ERRNO_SUCCEED)
            {
                msg = answer.msg;
                return null;
            }
            msg = string.Empty;
            return answer.data;
        }

        public DrabeViaUser Login(string mobile, string password, ref string msg, ref string code, string imageCode)
        {
            var param = new Dictionary<string, string>() { { "mobile", mobile }, { "password", password }, { "captcha", imageCode } };
            return Post(config.loginUrl, param, ref msg, ref code);
        }

        public DrabeViaUser SmsLogin(string mobile, string smsCode, string areaName, string areaCode, ref string msg, ref string code)
        {
            var param = new Dictionary<string, string>() { { "mobile", mobile }, { "code", smsCode }, { "area_name", areaName }, { "area_code", areaCode } };
            return Post(config.smsLogin, param, ref msg, ref code);
        }

        public DrabeViaUser FastLogin(string uid, string token, ref string error, ref string error_description)
        {
            string code = string.Empty;
            var user = Post(config.fastLoginUrl, new Dictionary<string, string>() { { "uid", uid }, { "token", token } }, ref error_description, ref code);
            error = user == null ? code : string.Empty;
            return user;
        }

        /// <summary>
        /// Has the passport send an SMS code to the mobile; the reason when it can't, else empty.
        /// </summary>
        public string GetMobiCode(string mobile)
        {
            string msg = string.Empty, code = string.Empty;
            Post(config.getMobiCodeUrl, new Dictionary<string, string>() { { "mobile", mobile } }, ref msg, ref code);
            return msg;
        }

        /// <summary>
        /// The address of a new picture code for the mobile.
        /// </summary>
        public string GetCaptcha(string mobile)
        {
            return string.Format("{0}?app={1}&mobile={2}", config.getCaptchaUrl, config.app, WWW.EscapeURL(mobile));
        }

        public bool ShowImageCode(string code)
        {
            return code == ((int)DrabeViaErrorCode.Password_Error_More).ToString();
        }

        public bool IsNeedSmsLogin(string code)
        {
            return code == ((int)DrabeViaErrorCode.New_Device).ToString();
        }

        public void SaveLoginData(string token, string uid)
        {
            PlayerPrefs.SetString(UID, uid);
            PlayerPrefs.SetString(TOKEN, token);
            IPlatformSDK sdk = Singleton<PlatformMgr>.singleton.curSDK;
            sdk.loginParams = new Dictionary<string, string>() { { "account", uid }, { "token", token } };
            sdk.LoginCallBack();
        }

        public bool GetLastToken(ref string uid, ref string token)
        {
            uid = PlayerPrefs.GetString(UID);
            token = PlayerPrefs.GetString(TOKEN);
            return !string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(token);
        }

        public void ClearLoginSaveData()
        {
            PlayerPrefs.DeleteKey(UID);
            PlayerPrefs.DeleteKey(TOKEN);
        }

        public void SaveMobileNumber(string number, int area)
        {
            PlayerPrefs.SetString(MOBILE, number);
            PlayerPrefs.SetInt(MOBILE_AREA, area);
        }

        public string GetMobileNumber()
        {
            return PlayerPrefs.GetString(MOBILE);
        }

        // Area 0 (the first row of mobileCode_s) until the player picks another.
        public int GetMobileArea()
        {
            return PlayerPrefs.GetInt(MOBILE_AREA);
        }

        public void SaveSmsNumber(string number, int area)
        {
            PlayerPrefs.SetString(SMS, number);
            PlayerPrefs.SetInt(SMS_AREA, area);
        }

        public string GetSmsNumber()
        {
            return PlayerPrefs.GetString(SMS);
        }

        public int GetSmsArea()
        {
            return PlayerPrefs.GetInt(SMS_AREA);
        }
    }
}
