/*
 * Loads the account whitelist rows and copies each account string into accDic, so membership can
 * be checked with one set lookup.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	public class Accountwhitelist_Table : _Table<Accountwhitelist_TableItem>
	{
        public HashSet<string> accDic = new HashSet<string>();
		public Accountwhitelist_Table()
			:base(new Dictionary<int,Accountwhitelist_TableItem>())
		{
		}

		protected override bool FillData()
		{
			base.FillData ();
            foreach (Accountwhitelist_TableItem item in this.items)
            {
                if (!accDic.Contains(item.account))
                {
                    accDic.Add(item.account);
                }
            }
			return true;
		}
	}
}
