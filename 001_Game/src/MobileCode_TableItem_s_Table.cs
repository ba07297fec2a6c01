/*
 * Indexes the mobile code rows by name. The string indexer does a dictionary lookup and returns
 * null for unknown names.
 */
using System.Collections.Generic;

namespace Game
{
	public class MobileCode_TableItem_s_Table : _Table<mobileCode_TableItem_s>
	{
		private Dictionary<string, mobileCode_TableItem_s> mDic = new Dictionary<string,mobileCode_TableItem_s>();

		public MobileCode_TableItem_s_Table()
			:base(new Dictionary<int,mobileCode_TableItem_s>())
		{
		}

		public mobileCode_TableItem_s this[string name]
		{
			get
			{
				mobileCode_TableItem_s item;
				if(mDic.TryGetValue( name, out item))
				{
					return item;
				}
				return null;
			}
		}
		public override void Init(TableInitType type)
		{
			base.Init(type);
			foreach(mobileCode_TableItem_s item in items)
			{
				// Dictionary.Add throws on a duplicate or null name, so every name must be unique
				// and present.
				mDic.Add(item.name ,item);
			}
		}
	}
}
