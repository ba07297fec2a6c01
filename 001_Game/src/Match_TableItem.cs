/*
 * Defines match rows that link a roomid to a matchroomid at a given order. Init turns them into
 * one array per roomid, holding the matchroomids sorted by ascending order, for GetMatchDic to
 * return.
 */
using System.Collections.Generic;

namespace Game
{
    public class Match_TableItem : _TableItem
    {
        public int id;
        public int roomid;
        public int matchroomid;
        public int order;

		public Match_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
            fields.addField(this, "id", "id");
            fields.addField(this, "roomid", "roomid");
            fields.addField(this, "matchroomid", "matchroomid");
            fields.addField(this, "order", "order");
		}
	}

    public class Match_Table : _Table<Match_TableItem>
    {
        /// <summary>
        /// int :roomid
        /// int[]:有序列表，按order排序
        /// </summary>
        private Dictionary<int, int[]> mDicArr = new Dictionary<int, int[]>();

        public Match_Table()
            : base(new Dictionary<int, Match_TableItem>())
        {
        }

        /// <summary>
        /// The argument is used as the roomid key. Returns null when that roomid has no rows.
        /// </summary>
        public int[] GetMatchDic(int areaid)
        {
            int[] array;
            mDicArr.TryGetValue(areaid, out array);
            return array;
        }

        public override void Init(TableInitType type)
        {
            base.Init(type);
            // Temporary grouping used only in Init: each roomid maps to its rows keyed and sorted
            // by order.
            Dictionary<int, SortedDictionary<int, Match_TableItem>> tempMap = new Dictionary<int, SortedDictionary<int, Match_TableItem>>(); ;
            //有序分类
            foreach (Match_TableItem item in items)
            {
                SortedDictionary<int, Match_TableItem> tempList = null;
                if (!tempMap.TryGetValue(item.roomid, out tempList))
                {
                    tempList = new SortedDictionary<int, Match_TableItem>();
                    tempMap.Add(item.roomid, tempList);
                }

                // SortedDictionary.Add throws if one roomid has two rows with the same order.
                tempList.Add(item.order, item);
            }

            //用数组替换
            foreach (KeyValuePair<int, SortedDictionary<int, Match_TableItem>> ele in tempMap)
            {
                // Example: roomid 3 has rows with order 2 → matchroomid 40 and order 1 →
                // matchroomid 30. The result is [30, 40].
                int[] tempArray = new int[ele.Value.Count];
                int index = 0;
                foreach (KeyValuePair<int, Match_TableItem> tempItem in ele.Value)
                {
                    tempArray[index] = tempItem.Value.matchroomid;
                    index++;
                }
                mDicArr.Add(ele.Key, tempArray);
            }
        }
    }
}
