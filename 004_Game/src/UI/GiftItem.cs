/*
 * Two list widgets for gifts. GiftItem shows a gift's name, count and icon from gift_table and
 * gift_s_table, and raises OnGiftClick with the gift id. GiftPopUI shows a gift together with the
 * player it is for, and counts repeats of the same gift through AddGiftNum.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.Collections;

namespace Game.UI
{
    public class GiftItem : UIItemWidget
    {
        public Text Name;
        public Text Num;
        public RawImage Icon;

        /// <summary>
        /// Null until SetData finds a gift_table row; OnClick does nothing while it is null.
        /// </summary>
        Gift_TableItem gift_data;

        #region 外部访问接口
        public delegate void OnBtnClick(int id);
        public event OnBtnClick OnGiftClick;

        /// <summary>
        /// Exposes the gift_table row, which GiftGiveUI reads for the charm value in its tip.
        /// </summary>
        public Gift_TableItem res
        {
            get
            {
                return gift_data;
            }
        }
        #endregion

        #region 数据显示设置
        public void SetData(int gift_id, int gift_num)
        {
            gift_data = TableMgr.singleton.gift_table.GetItemByID(gift_id);
            // An unknown id leaves the name, count and icon untouched.
            if (gift_data == null)
            {
                return;
            }

            // The display name comes from a second table with the same id; without a row there the
            // name text is left as is.
            var data = TableMgr.singleton.gift_s_table.GetItemByID(gift_id);
            if (data != null)
            {
                Name.text = data.name;
            }

            Num.text = gift_num.ToString();
            resources.LoadImage(Icon, gift_data.path);
        }

        public void SetNumber(int num)
        {
            Num.text = num.ToString();
        }

        /// <summary>
        /// 购买礼物
        /// </summary>
        public void OnClick()
        {
            if(gift_data == null)
            {
                return;
            }
            if (OnGiftClick != null)
            {
                OnGiftClick(gift_data.id);
            }
        }

        #endregion
    }



    public class GiftPopUI : UIItemWidget
    {
        //礼物名，数量,礼物图标，申请者玩家名，申请玩家图标
        public Text Name;
        public Text Num;
        public Text PlayerName;
        public Text PlayerPos;

        public RawImage Icon;
        public RawImage PlayerIcon;

        //申请数据 与 玩家数据
        BattlePlayerInfo ply_info;

        /// <summary>
        /// -1 until SetData is called.
        /// </summary>
        int gift_id = -1;
        /// <summary>
        /// Starts at 1 for the first gift; AddGiftNum raises it, e.g. two calls show 3.
        /// </summary>
        int gift_num = 1;

        #region 数据设置
        public void SetData(BattlePlayerInfo info, int _gift_id)
        {
            ply_info = info;
            // Player and gift id are stored before the table lookup, so GetGiftId and GetPlyGuid
            // still work when the gift row is missing.
            gift_id = _gift_id;

            var gift_data = TableMgr.singleton.gift_table.GetItemByID(gift_id);
            if (gift_data == null)
            {
                return;
            }

            var data = TableMgr.singleton.gift_s_table.GetItemByID(gift_id);
            if (data != null)
            {
                Name.text = data.name;
            }

            Num.text = gift_num.ToString();
            PlayerPos.text = info.pos.ToString();
            PlayerName.text = info.info.name;

            resources.LoadImage(Icon, gift_data.path);
            Resource360StoreHelper.GetIconTexure(PlayerIcon, info.info.icon_id, info.info.customIcon);
        }

        /// <summary>
        /// 礼物id
        /// </summary>
        /// <returns></returns>
        public int GetGiftId()
        {
            return gift_id;
        }

        /// <summary>
        /// 玩家guid
        /// </summary>
        /// <returns></returns>
        public Guid GetPlyGuid()
        {
            // Requires SetData to have run with a non-null info.
            return ply_info.info.guid;
        }

        /// <summary>
        /// 增加礼物数量
        /// </summary>
        public void AddGiftNum()
        {
            gift_num++;
            Num.text = gift_num.ToString();
        }
        #endregion
    }
}
