/*
 * Queues short tip texts and shows them one at a time as stacked items under TipUI. ShowItem drops
 * texts already queued or shown, and shortens the pacing interval as the queue grows. Update
 * dequeues one text per interval, and InstanceItem creates its TipItem and restacks all items.
 * Each TipItem's timer calls RemoveItem, which deletes the item and closes TipUI once none are
 * left.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
    public class TipMgr : Singleton<TipMgr>
    {
        /// <summary>
        /// 正在显示的项集。
        /// </summary>
        private List<TipItem> tipList = new List<TipItem>();
        /// <summary>
        /// pending to show的项队列。
        /// </summary>
        private Queue<string> queueList = new Queue<string>();
        /// <summary>
        /// 正在显示的文本清单，判断是否重复。
        /// </summary>
        private HashSet<string> hashDic = new HashSet<string>();

        /// <summary>
        /// Time of the last dequeue, compared against inveTime in Update.
        /// </summary>
        private float lastTime;
        //变速队列的刷新时间
        private float inveTime = 0.05f;
        private TipUI tipView;
        /// <summary>
        /// 在队列里加一条，准备显示。
        /// </summary>
        /// <param name="item"></param>
        public void ShowItem(string item)
        {
            if (hashDic.Contains(item))
                return;

            hashDic.Add(item);
            queueList.Enqueue(item);
            // More queued texts give faster pacing, e.g. 5 queued texts give 1/10 = 0.1 s between
            // items.
            inveTime = 1.0f / (queueList.Count * 2f);
        }

        public void InstanceItem(TipItem item)
        {
            if (tipView == null)
            {
                tipView = UIMgr.singleton.Open("TipUI")as TipUI;
            }
            // Empty text still starts the item's removal timer.
            item.InitUI(string.Empty);
            tipList.Add(item);
            //遍历显示表里所有项，往上挪。
            float posY = 0;
            // Walks from the newest item down: the newest sits at y 0, and each older one sits
            // above it by the summed heights of the newer ones, e.g. heights of 40 and 40 put the
            // older item at 40.
            for (int i = tipList.Count - 1; i >= 0; i--)
            {
                TipItem Widget = tipList[i];
                if (Widget && Widget.transform)
                {
                    Widget.SetPos(posY);
                    posY += Widget.height;
                }
            }
        }

        //添加项目到显示队列。
        private void InstanceItem(string item)
        {
            if (tipView == null)
            {
                tipView = UIMgr.singleton.Open("TipUI") as TipUI;
            }
            if (tipView == null)
                return;

            //实例化，并设置父节点与显示位置。
            GameObject cell = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/liwumengyan/tishiyu", tipView.rootTrans);
            if (cell == null)
                return;
            TipItem Widget = cell.GetComponent<TipItem>();
            if (Widget == null)
                return;

            Widget.InitUI(item); //把文本填充到Widget。
            if (tipList == null)
                return;
            if (Widget) tipList.Add(Widget); //加入显示表。
            //遍历显示列表的所有项（已加1条），把这些显示的文字往上推。
            float posY = 0;
            for (int i = tipList.Count - 1; i >= 0; i--)
            {
                TipItem cellItem = tipList[i];
                if (cellItem && cellItem.transform)
                {
                    cellItem.SetPos(posY);
                    posY += cellItem.height;
                }
            }
        }

        public void Update()
        {
            if (queueList.Count > 0)
            {
                if (Time.time - lastTime > inveTime)
                {
                    lastTime = Time.time;
                    InstanceItem(queueList.Dequeue());
                }
            }
        }
        public void RemoveItem(TipItem item)
        {
            // Frees the text so it can be shown again.
            if (item && item.text && hashDic != null)
            {
                hashDic.Remove(item.text.text);
            }
            if (tipList != null)
            {
                tipList.Remove(item);
                // With no items left, the duplicate set is cleared, which also forgets texts still
                // waiting in the queue. TipUI is closed as well, so the next item reopens it.
                if (tipList.Count == 0)
                {
                    if (hashDic != null)
                        hashDic.Clear();
                    if (tipView != null)
                    {
                        tipView.Close();
                        tipView = null;
                    }
                }
            }
            if (item && item.gameObject)
            {
                ResourceMgr.singleton.DeleteInstance(item.gameObject);
            }
        }
    }
}
