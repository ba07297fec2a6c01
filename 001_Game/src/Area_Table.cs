/*
 * Holds the area table and its lookups. Init copies rows whose ids run 0, 1, 2… without a gap into
 * mDic, which SafetyCount and GetSafetyArea read. GetLegalAreaId picks an area for a level and
 * complaint value. isLegalAreaId tests a given area against both.
 */
using System.Collections.Generic;

namespace Game
{
	public class AreaItem : _TableItem
	{
		public int id;
		public int needlevel;
		public int isprison;
		public int roomid;
        public int defaultlevel;


        public AreaItem() { }

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "id", "id");
			fields.addField(this, "needlevel", "needlevel");
			fields.addField(this, "isprison", "isprison");
			fields.addField(this, "roomid", "roomid");
            fields.addField(this, "defaultlevel", "defaultlevel");
		}
	}

    public class Area_Table : _Table<AreaItem>
    {
        /// <summary>
        /// Filled only by Init, so it can hold fewer rows than the base table.
        /// </summary>
        public Dictionary<int, AreaItem> mDic = new Dictionary<int, AreaItem>();

        public Area_Table()
            : base(new Dictionary<int, AreaItem>())
        {
        }

        public int SafetyCount { get { return mDic.Count; } }

        public AreaItem GetSafetyArea(int id)
        {
            AreaItem item;
            if(mDic.TryGetValue( id, out item))
            {
                return item;
            }
            return null;
        }

        public int GetLegalAreaId(int nLevel, int ncomplain)
        {
            int ret = -1;
            int preDefaultLevel = -1;
            // Keeps the allowed row with the highest defaultlevel not above nLevel; a later row
            // with an equal defaultlevel replaces an earlier one. Example: allowed rows at levels
            // 1, 5 and 10 with nLevel 7 give the id of the level-5 row. Returns -1 if none fits.
            foreach (AreaItem e in items)
            {
                // An isprison of -1 never excludes a row; otherwise the row is skipped once
                // ncomplain reaches it, e.g. isprison 3 drops it for ncomplain 3 or more.
                if (e.isprison != -1 && ncomplain >= e.isprison)
                {
                    continue;
                }
                //取在指定抓捕值以内的最高等级
                if (preDefaultLevel <= e.defaultlevel && nLevel >= e.defaultlevel)
                {
                    preDefaultLevel = e.defaultlevel;
                    ret = e.id;
                }
            }

            return ret;
        }

        public bool isLegalAreaId(int areaid , int nLevel, int ncomplain)
        {
            // Unknown ids fail. isprison and needlevel both act as upper bounds: it passes only
            // when ncomplain ≤ isprison and nLevel ≤ needlevel.
            AreaItem item = GetItemByID(areaid);
            if (item == null)
            {
                return false;
            }

            if (item.isprison < ncomplain)
            {
                return false;
            }

            if (item.needlevel < nLevel)
            {
                return false;
            }

            return true;
        }

        public override void Init(TableInitType type)
        {
            base.Init(type);
            // Stops at the first missing id after logging it, so rows past a gap never reach mDic.
            for (int i = 0; i < itemCount; i++)
            {
                AreaItem item = GetItemByID(i);
                if (item == null)
                {
                    MyLog.LogError("area not find id={0} ", i);
                    break;
                }
                
                mDic[i] = item;
            }
        }
    }
}
