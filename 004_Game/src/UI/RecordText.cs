/*
 * One line of a game log: AddRecord sets the text and stamps it with the hour, minute and second
 * from TimeMgr, each zero-padded, so 9:05:03 shows as 09:05:03.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class RecordText : UIItemWidget
    {
        public Text time;
        public Text record;

        public RecordText()
        {
        }

        public void AddRecord(string text)
        {
            record.text = text;
            var sb = new System.Text.StringBuilder();
            sb.Append(TimeMgr.singleton.Now.Hour.ToString("D2"));
            sb.Append(":");
            sb.Append(TimeMgr.singleton.Now.Minute.ToString("D2"));
            sb.Append(":");
            sb.Append(TimeMgr.singleton.Now.Second.ToString("D2"));
            time.text = sb.ToString();
        }
    }
}
