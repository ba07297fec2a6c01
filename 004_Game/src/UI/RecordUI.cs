/*
 * Adds one line of text, looked up by ID and formatted with args, to a scrolling log, then scrolls
 * the view back to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Data;

namespace Game.UI
{
    public class RecordUI : UIItemWidget
    {
        public ScrollRect scroll;
        public Transform content;

        public void AddRecord(int text_id, params object[] args)
        {
            // IDs of zero or below are ignored, and so is a failed instantiation.
            if (text_id <= 0) return;
            //读取文本
            GameObject rtxt = resources.AddGameInstanceAsSubObject("UI/zhandou/RecordText", content);
            if (rtxt == null) return;
            RecordText txt = rtxt.GetComponent<RecordText>();
            if (txt == null) return;
            txt.AddRecord(Singleton<ClientString>.singleton.GetClientString(text_id, args));
            scroll.verticalNormalizedPosition = 1f;
        }
    }
}
