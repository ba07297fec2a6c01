/*
 * Defines a battle data row and its table. FillData indexes the rows first by playerid and then by
 * order, so a player's entry at a given order can be looked up directly.
 */
using System.Collections.Generic;

namespace Game
{
    public class BattleData_TableItem : _TableItem
    {
        public int id;
        public int playerid;
        public int ranking;
        public int order;
        public int textid;

        public BattleData_TableItem() { }

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "playerid", "playerid");
            fields.addField(this, "ranking", "ranking");
            fields.addField(this, "order", "order");
            fields.addField(this, "textid", "textid");
        }
    }

    public class BattleData_Table : _Table<BattleData_TableItem>
    {
        /// <summary>
        /// 按playerid分组的表项
        /// int key: playerid
        /// value：以order为键的表项字典（只包含order大于0的项）
        /// </summary>
        public Dictionary<int, Dictionary<int, BattleData_TableItem>> data_dic = new Dictionary<int, Dictionary<int, BattleData_TableItem>>();

        public BattleData_Table()
            : base(new Dictionary<int, BattleData_TableItem>())
        {
        }

        protected override bool FillData()
        {
            base.FillData();
            foreach (BattleData_TableItem item in this.getEnumerator())
            {
                // Rows with order 0 or less stay in the base table but are left out of data_dic.
                if (item.order <= 0)
                    continue;
                Dictionary<int, BattleData_TableItem> dic;
                if (data_dic.TryGetValue(item.playerid, out dic))
                {
                    // Dictionary.Add throws ArgumentException if two rows with the same playerid
                    // share an order, so each player's orders must be unique in the data.
                    dic.Add(item.order, item);
                }
                else
                {
                    // The first row seen for a playerid creates that player's inner dictionary.
                    dic = new Dictionary<int, BattleData_TableItem>();
                    dic.Add(item.order, item);
                    data_dic.Add(item.playerid, dic);
                }
            }
            return true;
        }
    }
}
