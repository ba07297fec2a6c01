using UnityEngine;
using UnityEngine.UI;
using Game.UI;
using Game;
using Game.Platform;
using LuaInterface;
using Game.Commands;
using PtcG2C;
using Game.NetObject;
using Game.CMD;
using Config.DataScales;
using Game.Data;
using Config;

namespace Game.UI
{
    /// <summary>
    /// 礼包界面
    /// </summary>
    public class GiftUI : View
    {
        [SerializeField]
        Transform rootTrans;
        [SerializeField]
        Button btnGet;//领取按钮

        protected override void CreateImp(object val)
        {
            base.CreateImp(val);

            Init();
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        void Init()
        {
            RefreshButton();
            LoadItem();
        }

        /// <summary>
        /// 刷新领取按钮状态
        /// </summary>
        void RefreshButton()
        {
            // 今天已经领了最后一天
            btnGet.interactable = false;
            if (Player.Me.data.giftPack.getDayCount > TableMgr.singleton.values.get_gift_pack_day_count ||
                (Player.Me.data.giftPack.getDayCount == TableMgr.singleton.values.get_gift_pack_day_count
                && Player.Me.data.giftPack.nextGiftPack < 0))
            {
                return;
            }
            if(TableMgr.singleton.giftpack_table.data_arr.Length == 0)
            {
                MyLog.LogError("TableMgr.singleton.giftpack_table.data_arr.Length == 0");
                return;
            }
            int packid  = Player.Me.data.giftPack.nextGiftPack;
            GiftPacks_TableItem giftPacks = TableMgr.singleton.giftpack_table.GetPacks(packid);
            if (giftPacks == null)
                return;

            int sec = TimeMgr.singleton.second - Player.Me.data.giftPack.lastGetTime;
            if(sec > giftPacks.time)
                btnGet.interactable = true;
        }

        /// <summary>
        /// 加载奖品物品
        /// </summary>
        void LoadItem()
        {
            int packid = Player.Me.data.giftPack.nextGiftPack;
            if(packid < 0)
                packid = TableMgr.singleton.giftpack_table.data_arr[0].id;
            GiftPacks_TableItem giftPacks = TableMgr.singleton.giftpack_table.GetPacks(packid);
            if (giftPacks == null)
            {
                MyLog.LogError("GiftUI GetPacks not fount id={0}", packid);
                return;
            }

            // 显示礼包内容
            Packs_TableItem packs = TableMgr.singleton.packs_table.GetItemByID(giftPacks.packid);
            if(packs == null)
            {
                MyLog.LogError("GiftUI packs_table not fount id={0}", giftPacks.packid);
                return;
            }

            foreach (Packs_TableItem.Item item in packs.items)
            {
                Gift_TableItem giftItem = TableMgr.singleton.gift_table.GetItemByID(item.props);
                if(giftItem == null)
                    continue;

                GameObject obj = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/liwumengyan/giftItem", rootTrans);
                if(obj == null)
                    continue;

                GiftItem target = obj.GetComponent<GiftItem>();
                if(target == null)
                    continue;

                target.SetData(item.props, item.number);
            }
        }

        #region 事件处理

        /// <summary>
        /// 点击领取
        /// </summary>
        public void OnClickGet()
        {
            btnGet.interactable = false;
            if (Player.Me.data.giftPack.getDayCount > TableMgr.singleton.values.get_gift_pack_day_count ||
                (Player.Me.data.giftPack.getDayCount == TableMgr.singleton.values.get_gift_pack_day_count
                && Player.Me.data.giftPack.nextGiftPack < 0))
            {
                Close();
                MyLog.LogError("Player.Me.data.giftPack.getDayCount={0}", Player.Me.data.giftPack.getDayCount);
                return;
            }
            int packid = Player.Me.data.giftPack.nextGiftPack;
            GiftPacks_TableItem giftPacks = TableMgr.singleton.giftpack_table.GetPacks(packid);
            if (giftPacks == null)
            {
                MyLog.LogError("GiftUI GetPacks not fount id={0}", packid);
                return;
            }

            int sec = TimeMgr.singleton.second - Player.Me.data.giftPack.lastGetTime;
            if(sec < giftPacks.time)
                return;

            Player.Me.SendR("OpenGiftPacks")
                .OnResult = delegate (object ret)
                 {
                     Game.Data.GiftPackData data = ret as Game.Data.GiftPackData;
                     if (data == null)
                     {
                         MyLog.LogError("OpenGiftPacks return null");
                         return;
                     }

                     Player.Me.data.giftPack = data;
                     Close();

                     Packs_TableItem packs = TableMgr.singleton.packs_table.GetItemByID(giftPacks.packid);
                     if (packs == null)
                     {
                         MyLog.LogError("GiftUI packs_table not fount id={0}", packid);
                         return;
                     }

                     foreach (Packs_TableItem.Item item in packs.items)
                     {
                         if (item.type != 1)//只显示道具
                             continue;

                         Gift_s_TableItem giftItem = TableMgr.singleton.gift_s_table.GetItemByID(item.props);
                         if (giftItem == null)
                             continue;

                         Singleton<TipMgr>.singleton.ShowItem(Singleton<ClientString>.singleton.GetClientString(50077, giftItem.name, item.number));
                     }
                 };
        }
        #endregion
    }
}
