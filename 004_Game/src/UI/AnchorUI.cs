/*
 * Builds the streamer list screen from an AnchorUIParam. It records whether the player has already
 * supported anyone, sorts the streamers by pos, creates one AnchorItemUI per streamer and shows
 * the description text. Rows call back into checkIsAnchor and ChangeItemList, so this view must
 * still be open when they act.
 */
using System;
using System.Collections.Generic;
using Game.Data;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class AnchorUI : View
    {
        [SerializeField]
        public Transform m_contentParent;
        public Text desc;
        public bool HaveSupport = false;
        private List<AnchorItemUI> itemList = new List<AnchorItemUI>();
        public List<AnchorInfo> anchorList = new List<AnchorInfo>();
        void Awake()
        {
        }
        // Use this for initialization
        protected override void CreateImp(object val)
        {
            itemList.Clear();
            // val must be an AnchorUIParam. Any other value gives null here, and the supportList
            // read below then throws.
            AnchorUIParam param = val as AnchorUIParam;
            if (param.supportList.Count > 0)
            {
                HaveSupport = true;
            }
            else
            {
                HaveSupport = false;
            }

            base.CreateImp(val);
            // anchorList is the same list object as param.anchorList, so the sort on the next line
            // reorders both. For example, pos values 3, 1, 2 produce rows in the order 1, 2, 3.
            this.anchorList = param.anchorList;
            param.anchorList.Sort((AnchorInfo x, AnchorInfo y) => { return x.pos.CompareTo(y.pos); });

            for (int i = 0; i < param.anchorList.Count; i++)
            {
                GameObject go = AddGameInstance("UI/liwumengyan/zhuboItem", m_contentParent);
                AnchorItemUI item = go.GetComponent<AnchorItemUI>();

                item.init(param.anchorList[i]);
                itemList.Add(item);
            }
            desc.text = param.text;

        }
        public bool checkIsAnchor()
        {
            foreach (AnchorInfo info in anchorList)
            {
                if (info.playerID == Player.Me.guid)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Every row switches to the post-support layout, with the enter button enabled only for
        /// Confirming streamers.
        /// </summary>
        public void ChangeItemList()
        {
            foreach (AnchorItemUI item in itemList)
            {
                item.OnFinishBinding();
            }
        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
