/*
 * Shows notices or events in a two-tab panel. CreateImp stores the list and opens the Notice tab.
 * Each tab button recolors the tabs and calls RefreshView with its type, which destroys the old
 * entries and builds one entry per matching announcement. Each entry's body is sized to fit its
 * text, and the entry itself grows when the body is taller than 200.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Data;
using static Game.MyLog;
namespace Game.UI
{
    public class AnnouncementUI: View
    {
        public Transform parentPanel;
        public GameObject prefabItem;
        public Image btnAnnoun;
        public Image btnWond;
        public Color enableColor;
        public Color disAbleColor;

        private List<Announcement> announcements;
		// Use this for initialization
        protected override void CreateImp(object val)
        {
            // A val that is not a list gives null here. RefreshView then logs and leaves the panel
            // empty.
            announcements = val as List<Game.Data.Announcement>;
            ShowWond(false);
            RefreshView(AnnouncementType.General);
        }
        void ClearParent(Transform parent)
        {
            // Children are gathered into a list first, and only then destroyed, so the transform
            // is not changed while it is being enumerated.
            List<Transform> list = new List<Transform>();
            foreach (Transform tf in parent)
            {
                list.Add(tf);
            }
            for (int i = 0; i < list.Count; i++)
            {
                Destroy(list[i].gameObject);
            }
        }

        public void RefreshView(AnnouncementType atp)
        {
            ClearParent(parentPanel);
            if (announcements == null)
            {
                Log.Invoke("没有公告！");
                return;
            }
            foreach (Announcement announ in announcements)
            {
                if (announ.anType == atp)
                {
                    // Uses the shared resources helper, not the private CreatItemAtParent in this
                    // class.
                    GameObject t_item = resources.CreatItemAtParent(prefabItem, parentPanel);
                    // The clone is activated explicitly, so it shows even when the template object
                    // is inactive.
                    t_item.SetActive(true);
                    Text title = t_item.transform.FindChild("timu").GetComponent<Text>();
                    title.text = announ.title;

                    TextPic content = t_item.transform.FindChild("neirong").GetComponent<TextPic>();
                    content.text = announ.content;
                    // Sets the body height to the text's preferred height and keeps the width.
                    content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, content.preferredHeight);
                    // Example: a 260-high body grows the entry by (260 - 200) + 35 = 95. A body of
                    // 200 or less leaves the entry size unchanged.
                    if (content.GetComponent<RectTransform>().sizeDelta.y > 200)
                    {
                        t_item.GetComponent<RectTransform>().sizeDelta = new Vector2(t_item.GetComponent<RectTransform>().sizeDelta.x, t_item.GetComponent<RectTransform>().sizeDelta.y + ((content.GetComponent<RectTransform>().sizeDelta.y - 200) + 35));
                    }
                    // The "news" marker is shown only for announcements whose showIcon is set.
                    t_item.transform.FindChild("news").gameObject.SetActive(announ.showIcon);
                }
            }

        }

        /// <summary>
        /// Clones the prefab at its own world position and rotation, then places it under the
        /// parent with the parent's layer and the prefab's local scale.
        /// </summary>
        private GameObject CreatItemAtParent(GameObject prefab, Transform parent)
        {
            GameObject t_item = (GameObject)GameObject.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            t_item.transform.SetParent(parent.transform);
            t_item.layer = parent.gameObject.layer;
            t_item.transform.localScale = prefab.transform.localScale;
            return t_item;

        }

        public void OnAnnouncementClick()
        {
            ShowWond(false);
            RefreshView(AnnouncementType.General);
        }
        public void OnWondEventClick()
        {
            ShowWond(true);
            RefreshView(AnnouncementType.Wonderful);
        }
        
        public void OnCloseClick()
        {
            Singleton<UIMgr>.singleton.Close(window);
        }

        /// <summary>
        /// With show set to true, the events tab is highlighted and the notice tab dimmed; with
        /// false, the reverse.
        /// </summary>
        void ShowWond(bool show)
        {
            this.btnWond.color = show ? enableColor : disAbleColor;
            this.btnAnnoun.color = show ? disAbleColor : enableColor;
        }
    }
}
