//弹框操作类
namespace Game.UI
{
    /// <summary>
    /// Wraps one message box. Its status goes from None to Start on Open, and to End on a button
    /// result or on End(). Results reach MessageBoxEvent through OnResultImp, which subclasses can
    /// override along with the text getters.
    /// </summary>
    public class MessgeBoxRequest
    {
        public enum eStatus
        {
            eStatusNone = 0,
            eStatusStart = 1,
            eStatusEnd = 2,
        }
        public enum eEvent
        {
            eEventOK = 0,       //确认
            eEventCancel = 1,   //取消
            eEventTimeOut = 2,  //超时
        }
        public delegate void MessageBoxHandle(eEvent _Event);
        public event MessageBoxHandle MessageBoxEvent;

        int m_res_id;
        bool m_has_cancel;
        eStatus m_Status = eStatus.eStatusNone;
        string m_msg;
        string m_title;

        public MessageBox m_Msgbox;

        public MessgeBoxRequest(int MessgeboxResID, bool NeedCancel = false)
        {
            m_res_id = MessgeboxResID;
            m_has_cancel = NeedCancel;
        }

        public MessgeBoxRequest(int MessgeboxResID, string MessageboxTitle, string MessageboxMsg, bool NeedCancel)
        {
            m_res_id = MessgeboxResID;
            m_title = MessageboxTitle;
            m_msg = MessageboxMsg;
            m_has_cancel = NeedCancel;
        }

        object[] mTitleParams;
        /// <summary>
        /// Returns this so title and text parameters can be chained before Open.
        /// </summary>
        public MessgeBoxRequest TitleParams(params object[] args)
        {
            mTitleParams = args;
            return this;
        }
        object[] mPirseParams;
        public MessgeBoxRequest ReplaceParams(params object[] args)
        {
            mPirseParams = args;
            return this;
        }

        public void Open()
        {
            // Title and text come from the overridable getters, with the stored format parameters
            // passed alongside.
            m_Msgbox = MessageBox.Create(m_res_id, GetTitle(), GetContext(), mTitleParams, mPirseParams, GetHasCancel());
            if (m_Msgbox != null)
            {
                m_Msgbox.onOk += () => 
                {
                    OnResult(eEvent.eEventOK);
                };
                m_Msgbox.onCancel += () =>
                {
                    OnResult(eEvent.eEventCancel);
                };
            }
            // Status becomes Start even when Create returns no box.
            m_Status = eStatus.eStatusStart;
        }

        public void Close()
        {
            // Closing twice is harmless, as the reference is dropped after the first call.
            if (m_Msgbox == null)
                return;

            UIMgr.singleton.Close(m_Msgbox.window);
            m_Msgbox = null;
        }

        public bool IsEnable()
        {
            // Enabled only when a box exists and Open has run.
            if (!m_Msgbox)
                return false;

            if (m_Status == eStatus.eStatusNone)
                return false;

            return true;
        }

        public void End()
        {
            m_Status = eStatus.eStatusEnd;
            Close();
        }

        public virtual bool IsCanStart()
        {
            return m_Status == eStatus.eStatusNone;
        }

        public bool HasStart()
        {
            return m_Status == eStatus.eStatusStart;
        }

        public bool HasEnd()
        {
            return m_Status == eStatus.eStatusEnd;
        }

        public void OnResult(eEvent _Event)
        {
            // Status is set to End before the handlers run, so they already see HasEnd as true.
            m_Status = eStatus.eStatusEnd;
            OnResultImp(_Event);
        }

        public int GetResID()
        {
            return m_res_id;
        }

        public bool GetHasCancel()
        {
            return m_has_cancel;
        }

        public virtual void OnResultImp(eEvent _Event)
        {
            if (MessageBoxEvent == null)
                return;
            MessageBoxEvent(_Event);
        }

        public virtual string GetContext()
        {
            // An explicit message wins; otherwise the text comes from the message table row with
            // m_res_id, or is empty when there is no such row.
            if (m_msg != null)
                return m_msg;

            Msgbox_TableItem kItem = TableMgr.singleton._Msgbox.GetItemByID(m_res_id);
            if (kItem == null)
                return string.Empty;

            return kItem.m_msg;
        }

        public virtual string GetTitle()
        {
            return m_title;
        }
    }
}
