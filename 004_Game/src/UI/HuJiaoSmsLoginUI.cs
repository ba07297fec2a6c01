/*
 * SMS-code login form for a phone account. The area id and number are restored from DrabeViaTool's
 * SMS keys, kept apart from the password form's. OnClickGetMobileCode asks for a code to be sent
 * and, on success, starts the shared cooldown in GameMain; ResfreshBtn shows the disabled send
 * look while drabevia_sms_send_time is above zero, along with the remaining value. OnClickSmsLogin
 * sends the number and code, then saves the number and session and closes, and the
 * DrabeViaSmsLogin event redraws the countdown.
 */
using System;
using Game.Data;
using Game.Platform;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class HuJiaoSmsLoginUI : View
    {
        [SerializeField]
        InputField txtMobile;
        [SerializeField]
        InputField txtCode;
        [SerializeField]
        Text codeNum;
        [SerializeField]
        Text codeName;

        //验证码按钮显示
        [SerializeField]
        GameObject enableClickObj;
        [SerializeField]
        GameObject disableClickObj;
        [SerializeField]
        Text remindTimeTxt;
        [SerializeField]
        Button btnSendSms;
        [SerializeField]
        Button btnLogin;
        mobileCode_TableItem_s mobileCode;
        int mobileAreaId = 0;
        string mobile = string.Empty;
        protected override void CreateImp(object val)
        {
            base.CreateImp(val);
            mobileAreaId = Singleton<DrabeViaTool>.singleton.GetSmsArea();
            txtMobile.text = Singleton<DrabeViaTool>.singleton.GetSmsNumber();
            // An unknown area id stops setup before the send and login buttons are set.
            if (!ShowAreaCode())
                return;
            ResfreshBtn();
            OnTextChange();
        }

        void ResfreshBtn()
        {
            enableClickObj.SetActive(EnableClickSms);
            disableClickObj.SetActive(!EnableClickSms);
            btnSendSms.enabled = EnableClickSms;
            // The remaining time shown is clamped at zero: 45 shows 45, -3 shows 0.
            remindTimeTxt.text = Singleton<ClientString>.singleton.GetClientString(31014, Math.Max(GameMain.singleton.drabevia_sms_send_time,0));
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
        /// 失去焦点时调用
        /// </summary>
        public void OnTextChange()
        {
            btnLogin.interactable = !string.IsNullOrEmpty(txtMobile.text) && !string.IsNullOrEmpty(txtCode.text);
        }

        /// <summary>
        /// 获取短信验证码
        /// </summary>
        public void OnClickGetMobileCode()
        {
            if (string.IsNullOrEmpty(txtMobile.text))
            {
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(25);
                return;
            }
            if (mobileCode == null)
                return;
            mobile = string.Format("{0}{1}", mobileCode.code, txtMobile.text);
            // A non-empty return is an error text shown as is; an empty return means the code was
            // sent.
            string ret = Singleton<DrabeViaTool>.singleton.GetMobiCode(mobile);
            if (!string.IsNullOrEmpty(ret))
            {
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(string.Empty, ret);
            }
            else
            {
                // The cooldown is started in GameMain, then the buttons are redrawn from its new
                // value.
                GameMain.singleton.SendDrabeViaSms();
                ResfreshBtn();
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        public void OnClickSmsLogin()
        {
            if (string.IsNullOrEmpty(txtMobile.text))
            {
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(25);
                return;
            }
            if (string.IsNullOrEmpty(txtCode.text))
            {
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(30);
                return;
            }
            if (mobileCode == null)
                return;

            mobile = string.Format("{0}{1}", mobileCode.code, txtMobile.text);
            string ret = string.Empty;
            string code = string.Empty;

            // The area name and code are sent along with the full number.
            DrabeViaUser user = Singleton<DrabeViaTool>.singleton.SmsLogin(mobile, txtCode.text, mobileCode.name, mobileCode.code, ref ret, ref code);
            // A non-empty message counts as failure even when a user came back.
            if (!string.IsNullOrEmpty(ret) || user == null)
            {
                Singleton<MessageBoxMgr>.singleton.ShowSimpleMsgbox(string.Empty, ret);
                return;
            }
            // The number is stored under the SMS keys that CreateImp reads back.
            Singleton<DrabeViaTool>.singleton.SaveSmsNumber(txtMobile.text, mobileCode.id);
            Singleton<DrabeViaTool>.singleton.SaveLoginData(user.token, user.uid);
            Close();
        }

        /// <summary>
        /// 点击关闭
        /// </summary>
        public void OnClickClose()
        {
            Close();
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
                if (obj != null && int.TryParse(obj.ToString(), out id))
                {
                    mobileAreaId = id;
                    ShowAreaCode();
                }
            }
            else if(sevent == "DrabeViaSmsLogin")
            {
                int time = 0;
                // The payload is only checked to be numeric; the display takes the time from
                // GameMain, not from the event.
                if (obj!=null && int.TryParse(obj.ToString(),out time))
                {
                    ResfreshBtn();
                }
            }
        }

        /// <summary>
        /// 点击按钮验证是否可以点击
        /// </summary>
        public bool EnableClickSms
        { get { return GameMain.singleton.drabevia_sms_send_time <= 0; } }
    }
}
