/*
 * Password login form for a phone account. CreateImp restores the saved area id and number, and
 * ShowAreaCode shows the matching mobileCode row; the picker opened by OnClickSelectArea reports a
 * new area through SelectMobileAreaCode. OnClickMobileLogin prefixes the area code to the number
 * and calls DrabeViaTool.Login, which answers through a ref message and code; depending on these
 * it reveals a captcha panel filled by RefreshImage, points the user to SMS login, reports an
 * error, or saves the number and session and closes. The mobile value set by a login attempt is
 * reused to request captcha images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Data;
using Game.Platform;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class HuJiaoPwdLoginUI : View
    {
        [SerializeField]
        InputField txtMobile;
        [SerializeField]
        InputField txtPassward;
        [SerializeField]
        InputField txtImageCode;
        [SerializeField]
        RawImage imageCode;
        [SerializeField]
        GameObject codeObj;
        [SerializeField]
        Text codeNum;
        [SerializeField]
        Text codeName;
        [SerializeField]
        Button btnLogin;

        mobileCode_TableItem_s mobileCode;
        Texture2D captchaTexture;
        int mobileAreaId = 0;
        string mobile = string.Empty;
        protected override void CreateImp(object val)
        {
            base.CreateImp(val);
            mobileAreaId = Singleton<DrabeViaTool>.singleton.GetMobileArea();
            string mobileNumber = Singleton<DrabeViaTool>.singleton.GetMobileNumber();
            if (!string.IsNullOrEmpty(mobileNumber))
                txtMobile.text = mobileNumber;
            // An unknown area id stops setup here, so the captcha panel and login button keep
            // their prefab state.
            if (!ShowAreaCode())
                return;
            codeObj.SetActive(false);
            OnTextChange();
        }

        /// <summary>
        /// 失去焦点时调用
        /// </summary>
        public void OnTextChange()
        {
            // Login is allowed only with both number and password non-empty; the captcha field
            // isn't part of this check.
            btnLogin.interactable = !string.IsNullOrEmpty(txtMobile.text) && !string.IsNullOrEmpty(txtPassward.text) ;
        }

        private bool ShowAreaCode()
        {
            mobileCode = TableMgr.singleton.mobileCode.GetItemByID(mobileAreaId);
            if (mobileCode == null)
            {
                MyLog.LogError("HuJiaoPwdLoginUI TableMgr.singleton.mobileCode==null,id={0}", mobileAreaId);
                return false;
            }
            codeNum.text = mobileCode.code;
            codeName.text = mobileCode.name;
            return true;
        }


        /// <summary>
        /// 登录
        /// </summary>
        public void OnClickMobileLogin()
        {
            if (string.IsNullOrEmpty(txtMobile.text))
            {
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(25);
                return;
            }
            if(string.IsNullOrEmpty(txtPassward.text))
            {
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(26);
                return;
            }
            // The captcha is demanded only once its panel has been shown.
            if(codeObj.activeSelf && string.IsNullOrEmpty(txtImageCode.text))
            {
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(27);
                return;
            }
            if (mobileCode == null)
                return;
            // Area code and number are joined with no separator: code 44 and number 7000 give
            // 447000.
            mobile = string.Format("{0}{1}", mobileCode.code, txtMobile.text);
            string msg = string.Empty;
            string code = string.Empty;

            DrabeViaUser user = Singleton<DrabeViaTool>.singleton.Login(mobile, txtPassward.text, ref msg, ref code, txtImageCode.text.Trim());
            // When the code asks for a captcha, the first time shows message 28 because the panel
            // was hidden, later times show the server message; either way a new image is fetched
            // and the panel revealed.
            if (Singleton<DrabeViaTool>.singleton.ShowImageCode(code))
            {
                if (!codeObj.activeSelf)
                {
                    Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(28);
                }
                else
                {
                    Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(string.Empty, msg);
                }
                RefreshImage();
                return;
            }
            if (Singleton<DrabeViaTool>.singleton.IsNeedSmsLogin(code))
            {
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(29);
                return;
            }
            // A non-empty message counts as failure even when a user came back; a visible captcha
            // is replaced so the next attempt uses a new one.
            if (!string.IsNullOrEmpty(msg) || user == null)
            {
                if (codeObj.activeSelf)
                    RefreshImage();
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(string.Empty, msg);
                return;
            }
            // Number and area id are saved before the token and uid, then the view closes.
            Singleton<DrabeViaTool>.singleton.SaveMobileNumber(txtMobile.text, mobileCode.id);
            Singleton<DrabeViaTool>.singleton.SaveLoginData(user.token, user.uid);
            Close();
        }

        /// <summary>
        /// 刷新图形验证码
        /// </summary>
        void RefreshImage()
        {
            // mobile is assigned only in OnClickMobileLogin, so a refresh before any attempt
            // requests the captcha for an empty string.
            string url = Singleton<DrabeViaTool>.singleton.GetCaptcha(mobile);
            StartCoroutine(Loadimage(url));
            codeObj.SetActive(true);
        }

        public IEnumerator Loadimage(string url)
        {
            using (WWW www = new WWW(url))
            {
                yield return www;
                // The previous captcha texture is destroyed before the new one replaces it, so
                // repeated refreshes don't keep old textures alive.
                if (captchaTexture != null)
                    Destroy(captchaTexture);
                captchaTexture = www.texture;
                imageCode.texture = captchaTexture;
            }
        }

        /// <summary>
        /// 点击更换验证码
        /// </summary>
        public void OnClickChangeImage()
        {
            RefreshImage();
        }

        /// <summary>
        /// 点击关闭
        /// </summary>
        public void OnClickClose()
        {
            Close();
        }

        /// <summary>
        /// 点击短信登录
        /// </summary>
        public void OnClickSmsLogin()
        {
            UIMgr.singleton.Open("HuJiaoSmsLogin");
        }

        /// <summary>
        /// 选择地区
        /// </summary>
        public void OnClickSelectArea()
        {
            UIMgr.singleton.Open("chosenunber", mobileAreaId);
        }

        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);
            if (sevent == "SelectMobileAreaCode")
            {
                int id = 0;
                // A new area updates mobileCode and the labels; the next login attempt uses it.
                if (obj != null && int.TryParse(obj.ToString(), out id))
                {
                    mobileAreaId = id;
                    ShowAreaCode();
                }
            }
        }
    }
}
