/*
 * Groups Area_s rows by titleOrder in a SortedDictionary, so iterating sortDic gives the groups in
 * ascending titleOrder and each list in row enumeration order.
 */
using System.Collections.Generic;

namespace Game
{
	public class Area_s_Table : _Table<Area_s_Item>
	{
        public SortedDictionary<int, List<Area_s_Item>> sortDic = new SortedDictionary<int, List<Area_s_Item>>();

		public Area_s_Table()
			:base(new Dictionary<int,Area_s_Item>())
		{
		}


        public override void Init(TableInitType type)
        {
            base.Init(type);
            List<Area_s_Item> list = null;
            foreach (Area_s_Item item in items)
            {
                if (!sortDic.TryGetValue(item.titleOrder,out list))
                {
                    list = new List<Area_s_Item>();
                    sortDic[item.titleOrder] = list;
                }

                list.Add(item);
            }
        }
	}
}
