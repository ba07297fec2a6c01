/*
 * Lets the player give gifts to the player passed to CreateImp. It asks the server for the local
 * player's gift stock and builds one GiftItem per gift_table row showing the owned count. When a
 * row is clicked it sends GivePlayerGift; on a true reply the local count is decremented, the row
 * updated and a tip shown outside battle scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Collections;
using Game.Battles.Scenes;
using Game.Battles;
using Game.Data;

namespace Game.UI
{
    public class GiftGiveUI : View
    {
        /// <summary>
        /// Maps gift id to owned count, as returned by GetPlayerGift; null until that reply
        /// arrives.
        /// </summary>
        Dictionary<int, int> mGifts;
        PlayerInfo ply_info;

        public Transform content;
        public ScrollRect scroll;
        public List<SelectImage> big_btn_list = new List<SelectImage>();
        Dictionary<int, GiftItem> mGiftItemDic = new Dictionary<int, GiftItem>();


        protected override void CreateImp(object val)
        {
            // Direct cast: an argument of any other type throws here.
            ply_info = (PlayerInfo)val;
            GetGiftData();
        }

        void GetGiftData()
        {
            Player.Me.SendR("GetPlayerGift").OnResult = ret =>
            {
                // A reply that is not a Dictionary<int, int> leaves mGifts null and builds no
                // rows.
                mGifts = ret as Dictionary<int, int>;
                if (mGifts == null)
                {
                    return;
                }
                ShowGifts();
            };
        }

        void ClearContent()
        {
            mGiftItemDic.Clear();
        }

        void ShowGifts()
        {
            ClearContent();
          
            //按 购买顺序进行排序
            foreach(var item in TableMgr.singleton.gift_table.getEnumerator())
            {
                GameObject go = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/liwumengyan/giftItem", content);
                if (go == null)
                {
                    continue;
                }
               
                GiftItem item2 = go.GetComponent<GiftItem>();
                if (item2 == null)
                {
                    continue;
                }
                int gift_num;
                if(!mGifts.TryGetValue(item.id,out gift_num))
                {
                    // Gifts the player does not own appear with 0.
                    gift_num = 0;
                }
                item2.SetData(item.id, gift_num);
                // Each row reports clicks back to OnGiftClick, and mGiftItemDic lets the reply
                // handler find the row again by gift id.
                item2.OnGiftClick += OnGiftClick;

                mGiftItemDic[item.id] = item2;
            }
            
        }

        public void OnBtnListClick(int type)
        {
            for (int i = 0; i < big_btn_list.Count; i++)
            {
                // type is one-based, e.g. type 1 selects big_btn_list[0].
                if (i == type - 1)
                {
                    big_btn_list[i].SetSelect(true);

                }
                else
                {
                    big_btn_list[i].SetSelect(false);
                }
            }
        }

        //购买礼品
        public void OnGiftClick(int id)
        {
            if(!mGifts.ContainsKey(id))
            {
                return;
            }
            // Gifts with no stock send nothing; the check uses the local count, not a fresh one
            // from the server.
            if(mGifts[id] <= 0)
            {
                return;
            }
            Player.Me.SendR("GivePlayerGift", ply_info.guid, id).OnResult = (ret) =>
            {
                // Only a true reply changes the local count.
                if (!(bool)ret)
                {
                    return;
                }
                mGifts[id]--;
                GiftItem item;
                if (mGiftItemDic.TryGetValue(id, out item))
                {
                    item.SetNumber(mGifts[id]);
                }

                if (!(Singleton<SceneMgr>.singleton.curScene is BattleScene))//战斗场景 在 GiftRankUI中添加消息显示
                {
                    // Client string 50078 gets the recipient's name, the row's gift name text and
                    // the gift's charm value.
                    Singleton<TipMgr>.singleton.ShowItem(Singleton<ClientString>.singleton.GetClientString(50078, ply_info.name,item.Name.text,item.res.charm));
                }
            };
        }
    }
}
