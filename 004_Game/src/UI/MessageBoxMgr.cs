/*
 * Shows modal message boxes one at a time. MessageBox is the view: it fills its title, text and
 * button labels from a Msgbox table row or from custom strings, and runs onOk or onCancel at most
 * once each. MessageBoxMgr keeps a list of MessgeBoxRequest objects; Open shows a request at once
 * when the list is empty and otherwise queues it. Queued requests only move forward when Update
 * runs: it ends requests that are no longer enabled, opens the first one ready to start, and
 * removes those that have ended. NoMoneyMessageBox is a request that raises its own OK event and
 * takes its text straight from the table.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Battles.Scenes;
using System.Collections.Generic;
using static Game.MyLog;

///界面弹框管理
namespace Game.UI
{
    public class MessageBox : View
    {
        [SerializeField]
        Text mTitle;
        [SerializeField]
        Text mMsg;
        [SerializeField]
        Text mCancelText;
        [SerializeField]
        Text mOKText1;
        [SerializeField]
        Text mOKText2;
        [SerializeField]
        Transform hasCancelTrans;
        [SerializeField]
        Transform noHasCancelTrans;
        /// <summary>
        /// Set once OK or Cancel has been pressed, so DestroyImp does not run onCancel again; a box
        /// destroyed without any click counts as a cancel.
        /// </summary>
        bool HasOpraterEvent = false;

        /// <summary>
        /// Table ID of the row being shown, or 0 for custom text; CloseMsg compares against it.
        /// </summary>
        public int msgId = 0;

        public event DelegateT onOk;
        public event DelegateT onCancel;
        
        /// <summary>
        /// Display settings passed through UIMgr.Open to CreateImp. An ID of 0 means mCustomTitle
        /// and mCustomContext are shown; any other ID uses the table row, with the params arrays
        /// formatted into it when they are not null.
        /// </summary>
        public class Param
        {
            public int mMsgID;
            public string mCustomTitle;
            public string mCustomContext;
            public bool mHasCancel = false;
            public bool btnPosType = true;
            public object[] mTitleParams = ArrayPool<object>.zero;
            public object[] mContextParams = ArrayPool<object>.zero;

            public Param(int msg_id)
            {
                mMsgID = msg_id;
            }

            public void SetTitleParams(params object[] _params)
            {
                mTitleParams = _params;
            }

            public void SetContextParams(params object[] _params)
            {
                mContextParams = _params;
            }
        }

        /// <summary>
        /// Opens a MessageBox view directly through UIMgr without going through MessageBoxMgr's
        /// queue; the result is null if the opened view is not a MessageBox.
        /// </summary>
        public static MessageBox Create(int msg_id, string title, string context, object[] tipar, object[] conpar, bool hasCancel = false)
        {
            Param p = new Param(msg_id);
            p.mCustomTitle = title;
            p.mCustomContext = context;
            p.mHasCancel = hasCancel;
            p.mTitleParams = tipar;
            p.mContextParams = conpar;
            return Singleton<UIMgr>.singleton.Open("MessageBox", p) as MessageBox;
        }
        protected override void CreateImp(object val)
        {
            Show(val as Param);
        }
        protected override void DestroyImp()
        {
            base.DestroyImp();
            // Closing without a click is treated as a cancel, so code waiting on onCancel still
            // gets called.
            if(HasOpraterEvent == false)
            {
                if(onCancel != null)
                {
                    onCancel();
                    onCancel = null;
                }
                HasOpraterEvent = true;
            }
        }
        public void OnOKClick()
        {
            if(onOk != null)
            {
                onOk();
                // Clearing onOk after the call keeps a second click from running it again.
                onOk = null;
            }
            HasOpraterEvent = true;
            Close();
        }
        public void OnCancelClick()
        {
            if(onCancel != null)
            {
                onCancel();
                onCancel = null;
            }
            HasOpraterEvent = true;
            Close();
        }
        public void Show(Param param)
        {
            msgId = param.mMsgID;
            // ID 0 uses the custom strings; in that case the button labels are left as they were.
            if(param.mMsgID == 0)
            {
                mTitle.text = param.mCustomTitle;
                mMsg.text = param.mCustomContext;
            }
            else
            {
                Msgbox_TableItem item = TableMgr.singleton._Msgbox.GetItemByID(param.mMsgID);
                // An unknown ID returns early, leaving the texts and both button groups as they
                // were.
                if (item == null)
                    return;

                // Example: a row title "Room {0}" with mTitleParams {12} shows "Room 12"; null
                // params show the row text unformatted.
                mTitle.text = param.mTitleParams == null ? item.m_title : string.Format(item.m_title, param.mTitleParams);
                mMsg.text = param.mContextParams == null ? item.m_msg : string.Format(item.m_msg, param.mContextParams);
                mCancelText.text = item.m_ccstring;
                mOKText1.text = item.m_okstring;
                mOKText2.text = item.m_okstring;
            }
            // Only one of the two button layouts is active, with or without Cancel.
            hasCancelTrans.gameObject.SetActive(param.mHasCancel);
            noHasCancelTrans.gameObject.SetActive(!param.mHasCancel);
        }
    }

    public class MessageBoxMgr : Singleton<MessageBoxMgr>
    {
        GameObject m_MsgboxBind = null;
        /// <summary>
        /// The request opened most recently; Update resets it to null before it looks for the next
        /// request to open.
        /// </summary>
        MessgeBoxRequest m_CurMessageBox = null;

        /// <summary>
        /// Requests in arrival order; each stays in the list from Open or AddToOpen until Update
        /// finds it has ended and removes it.
        /// </summary>
        List<MessgeBoxRequest> m_MessgeBoxs = new List<MessgeBoxRequest>();

        public void Update()
        {
            // First pass: if any started request is still enabled, a box is on screen and nothing
            // else happens this frame. Started requests that are no longer enabled are ended along
            // the way.
            if (m_MessgeBoxs.Count <= 0)
                return;
            MessgeBoxRequest req;
            for (int i = 0; i < m_MessgeBoxs.Count; ++i)
            {
                req = m_MessgeBoxs[i];
                if (req != null && req.HasStart())
                {
                    if (req.IsEnable() == false)
                    {
                        req.End();
                        continue;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            // Second pass: open the first request that is ready to start; at most one opens per
            // Update.
            m_CurMessageBox = null;
            for (int i = 0; i < m_MessgeBoxs.Count; ++i)
            {
                req = m_MessgeBoxs[i];
                if (req != null && req.IsCanStart())
                {
                    m_CurMessageBox = req;
                    req.Open();
                    break;
                }
            }
            // Third pass: drop null entries, and close and remove ended requests.
            for (int i = 0; i < m_MessgeBoxs.Count; ++i)
            {
                req = m_MessgeBoxs[i];
                if (req == null)
                {
                    m_MessgeBoxs.RemoveAt(i);
                    continue;
                }
                else if (req.HasEnd())//关闭
                {
                    req.Close();
                    m_MessgeBoxs.RemoveAt(i);
                    // Stepping back keeps the index on the element that moved down after the
                    // removal.
                    --i;
                    continue;
                }
            }
        }

        void Clear()
        {
            m_MessgeBoxs.Clear();
        }

        /// <summary>
        /// With an empty list the request opens at once and becomes current; otherwise it waits in
        /// the list for Update. Null is ignored.
        /// </summary>
        public void Open(MessgeBoxRequest pMessgeBox)
        {
            if (pMessgeBox == null)
                return;
            if (m_MessgeBoxs.Count > 0)
            {
                //加入显示队列
                AddToOpen(pMessgeBox);
            }
            else//直接显示
            {
                //显示该界面
                m_CurMessageBox = pMessgeBox;
                m_MessgeBoxs.Add(pMessgeBox);
                pMessgeBox.Open();
            }
        }

        //加入显示队列
        public void AddToOpen(MessgeBoxRequest pMessgeBox)
        {
            // Only queues the request, even when the list is empty, so the box appears on a later
            // Update.
            m_MessgeBoxs.Add(pMessgeBox);
        }

        //加到操作中
        public void AddSimpleMsgbox(int msgid, bool needCancel = false)
        {
            // The table lookup only checks the ID: the request is built from the ID alone, and
            // unknown IDs are dropped silently.
            Msgbox_TableItem item = TableMgr.singleton._Msgbox.GetItemByID(msgid);
            if (item == null)
                return;

            MessgeBoxRequest req = new MessgeBoxRequest(msgid, needCancel);
            AddToOpen(req);
        }
        public void AddSimpleMsgbox(string title, string msg, bool needCancel = false)
        {
            MessgeBoxRequest req = new MessgeBoxRequest(0, title, msg, needCancel);
            AddToOpen(req);
        }

        //显示提示框
        public MessgeBoxRequest ShowSimpleMsgbox(int msgid, bool needCancel = false)
        {
            // Returns null for an unknown ID so callers can tell that nothing was shown.
            Msgbox_TableItem item = TableMgr.singleton._Msgbox.GetItemByID(msgid);
            if (item == null)
                return null;

            MessgeBoxRequest req = new MessgeBoxRequest(msgid, needCancel);
            Open(req);
            return req;
        }

        //根据提示框数据传参替换
        public MessgeBoxRequest ShowReplaceMsgBox(int msgid, bool needCancel, params object[] pars)
        {
            Msgbox_TableItem item = TableMgr.singleton._Msgbox.GetItemByID(msgid);
            if (item == null)
                return null;
            string _msg;
            if(pars == null)
            {
                _msg = item.m_msg;
            }
            else
            {
                // Example: m_msg "Need {0} gold" with pars {50} gives "Need 50 gold". The result
                // is then shown through the custom-text overload, so the request is created with 0
                // as its ID.
                _msg = string.Format(item.m_msg, pars);
            }

            return ShowSimpleMsgbox(item.m_title, _msg, needCancel);
        }

        //显示自定义信息提示消息
        public MessgeBoxRequest ShowSimpleMsgbox(string title, string msg, bool needCancel = false)
        {
            MessgeBoxRequest req = new MessgeBoxRequest(0, title, msg, needCancel);
            Open(req);
            return req;
        }

        public MessgeBoxRequest ShowSimpleMsgbox(string msg, bool needCancel = false)
        {
            // Same as the titled overload, but with an empty title.
            MessgeBoxRequest req = new MessgeBoxRequest(0, string.Empty, msg, needCancel);
            Open(req);
            return req;
        }

        public MessgeBoxRequest GetCurMessageBox()
        {
            return m_CurMessageBox;
        }

        /// <summary>
        /// Closes the open MessageBox view only if it is showing table row id; a box with other
        /// content stays open. This acts on the view, not on the request list.
        /// </summary>
        public void CloseMsg(int id)
        {
            var t = Singleton<UIMgr>.singleton.Find("MessageBox");
            if (t != null)
            {
                MessageBox msg = t.view as MessageBox;
                if (msg != null)
                {
                    if (msg.msgId == id)
                        msg.Close();
                }
            }
        }
    }

    class NoMoneyMessageBox : MessgeBoxRequest
    {
        public delegate void ClickOk();

        public event ClickOk eventClickOk;

        int mMomey;

        public NoMoneyMessageBox(int MessgeboxResID, bool NeedCancel ,int money)
            : base(MessgeboxResID, NeedCancel)
        {
            mMomey = money;
        }

        /// <summary>
        /// OK raises eventClickOk; any other result does nothing here.
        /// </summary>
        public override void OnResultImp(eEvent _Event)
        {
            if (_Event == eEvent.eEventOK)
            {
                if (eventClickOk != null)
                    eventClickOk();
            }
        }

        public override string GetContext()
        {
            // Returns the row's m_msg as it is, without formatting; an unknown resource ID gives
            // an empty string.
            Msgbox_TableItem info = TableMgr.singleton._Msgbox.GetItemByID(GetResID());
            if (info == null)
                return string.Empty;
            return info.m_msg;
        }
    }

}
