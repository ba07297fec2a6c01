/*
 * Copies the gift pack rows into data_arr by id, starting at 0, so GetPacks can index them by
 * position.
 */
using System.Collections.Generic;

namespace Game
{
	public class GiftPacks_Table : _Table<GiftPacks_TableItem>
	{
        public GiftPacks_TableItem[] data_arr = null;

		public GiftPacks_Table()
			:base(new Dictionary<int,GiftPacks_TableItem>())
		{
		}

        /// <summary>
        /// 根据index获取礼包
        /// </summary>
        public GiftPacks_TableItem GetPacks(int index)
        {
            // data_arr is null until FillData has run, so calling this earlier throws.
            // Out-of-range indexes return null.
            if (index >= data_arr.Length || index < 0)
            {
                return null;
            }
            return data_arr[index];
        }

        protected override bool FillData()
        {
            base.FillData();
            data_arr = new GiftPacks_TableItem[itemCount];
            for (int i = 0; i < itemCount; i++ )
            {
                GiftPacks_TableItem item = GetItemByID(i);
                if (item == null)
                {
                    // Stops at the first missing id. Every slot from there to itemCount-1 stays
                    // null, and GetPacks returns null for it.
                    break;
                }
                data_arr[i] = item;
            }
            return true;
        }
	}
}
