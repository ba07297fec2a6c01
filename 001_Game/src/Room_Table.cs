/*
 * Keeps a second lookup of room rows covering the IDs that run upward from 1 without a gap. Init
 * lets the base load first, then copies rows 1, 2, 3 and so on into mDic until one is missing, so
 * SafetyCount and GetSafetyRoom cover only that run.
 */
using System.Collections.Generic;

namespace Game
{
    public class Room_Table : _Table<Room_TableItem>
    {
        public Dictionary<int, Room_TableItem> mDic = new Dictionary<int, Room_TableItem>();

        public Room_Table()
            : base(new Dictionary<int, Room_TableItem>())
        {
        }

        public int SafetyCount
        {
            get { return mDic.Count; }
        }

        /// <summary>
        /// Returns null for an ID outside that run.
        /// </summary>
        public Room_TableItem GetSafetyRoom(int id)
        {
            Room_TableItem item;
            if (mDic.TryGetValue(id,out item))
                return item;
            return null;
        }

        public override void Init(TableInitType type)
        {
            base.Init(type);
            for (int i = 1; i <= itemCount; i++)
            {
                Room_TableItem item = GetItemByID(i);
                if (item == null)
                {
                    MyLog.LogError("room not find id={0} ", i);
                    // Stops at the first missing ID: with rows 1, 2 and 4 and itemCount 3, only 1
                    // and 2 are copied.
                    break;
                }
                mDic[i] = item;
            }
        }


    }
}
