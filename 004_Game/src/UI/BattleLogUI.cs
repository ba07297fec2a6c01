/*
 * Fills a scrolling list with one BattleLog item per finished match. RefreshView runs from Start
 * and asks the server for GetBattleRecords. In the reply callback it clears the list parent, then
 * instantiates one item per record, starting from the last one enqueued, and hands each item its
 * BattleRecords before calling Init. RefreshView2 follows the same build path but draws from
 * SpawnData, a fixed in-code queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Game.MyLog;
using Game.Battles.Datas;
using Game.Data;
using Game.Battles.Scenes;

namespace Game.UI
{
    public class BattleLogUI : View
    {
        public Transform parent;
        public GameObject battleLogItem;
        /// <summary>
        /// Placeholder for an empty history. RefreshView hides it once at least one record arrives
        /// and never shows it again itself.
        /// </summary>
        public GameObject no_data;

        protected override void CreateImp(object val)
        {

        }

        void Start()
        {
            RefreshView();
        }


        BattleData SpwanBattleData(int kill_number, int save_number, int drug_number, int guard_number, int check_number,
            bool is_good, int police_number, List<int> apply_numbers, List<int> dead_numbers, int change_police_number, int out_number,int kill_self_number)
        {
            BattleData data = new BattleData();
            return data;
        }

        /// <summary>
        /// Builds a fixed queue of two BattleRecords for RefreshView2. Both records point at the
        /// same player dictionary and the same three-entry data list. They differ only in room id,
        /// winning group and my_number.
        /// </summary>
        Queue<BattleRecords> SpawnData()
        {
            Queue<BattleRecords> queue = new Queue<BattleRecords>();

            // Keys are seat numbers 1 to 7. Each value carries the icon, name, role id and dead
            // flag shown for that seat.
            Dictionary<int, BattleRecordPlayer> playerDic = new Dictionary<int, BattleRecordPlayer>();

            List<BattleData> data_list = new List<BattleData>();

            BattleRecordPlayer player1 = new BattleRecordPlayer();
            player1.dead = false;
            player1.icon_id = 2;
            player1.name = "一号选手";
            player1.ply_id = 2;
            playerDic.Add(1, player1);

            BattleRecordPlayer player2 = new BattleRecordPlayer();
            player2.dead = false;
            player2.icon_id = 5;
            player2.name = "二号选手";
            player2.ply_id = 1;
            playerDic.Add(2, player2);

            BattleRecordPlayer player3 = new BattleRecordPlayer();
            player3.dead = true;
            player3.icon_id = 7;
            player3.name = "三号选手";
            player3.ply_id = 3;
            playerDic.Add(3, player3);

            BattleRecordPlayer player4 = new BattleRecordPlayer();
            player4.dead = true;
            player4.icon_id = 8;
            player4.name = "四号选手";
            player4.ply_id = 4;
            playerDic.Add(4, player4);

            BattleRecordPlayer player5 = new BattleRecordPlayer();
            player5.dead = false;
            player5.icon_id = 11;
            player5.name = "五号选手";
            player5.ply_id = 5;
            playerDic.Add(5, player5);

            BattleRecordPlayer player6 = new BattleRecordPlayer();
            player6.dead = true;
            player6.icon_id = 15;
            player6.name = "六号选手";
            player6.ply_id = 6;
            playerDic.Add(6, player6);

            BattleRecordPlayer player7 = new BattleRecordPlayer();
            player7.dead = true;
            player7.icon_id = 16;
            player7.name = "一号选手";
            player7.ply_id = 2;
            playerDic.Add(7, player7);
             
            // Seats 2, 5 and 6 form the apply list of the first round.
            List<int> applys = new List<int>();
            applys.Add(2);
            applys.Add(5);
            applys.Add(6);
            data_list.Add(SpwanBattleData(1,1,-1,4,2,true,5,applys, new List<int>(), -1, 3,-1));


            data_list.Add(SpwanBattleData(4, -1, 7, 2, 5, false, -1, new List<int>(), new List<int>() { 4, 7 }, 1, 6,7));

            data_list.Add(SpwanBattleData(4, -1, 7, 2, 5, false, -1, new List<int>(), new List<int>() { 4, 7 }, 1, 6,7));

            BattleRecords data = new BattleRecords();
            data.data_list = data_list;
            data.player_dic = playerDic;
            data.room_id = 2;
            data.date_time = System.DateTime.Now;
            data.win_group = 2;
            data.my_number = 5;
            queue.Enqueue(data);

            BattleRecords data2 = new BattleRecords();
            data2.data_list = data_list;
            data2.player_dic = playerDic;
            data2.room_id = 3;
            data2.date_time = System.DateTime.Now;
            data2.win_group = 1;
            data2.my_number = 6;
            queue.Enqueue(data2);

            return queue;
        }

        public void RefreshView2()
        {
            // Old items are destroyed first, so repeated refreshes do not pile up copies.
            ClearParent(parent);
            Queue<BattleRecords> log_data = SpawnData();
            if(log_data == null)
            {
                Log.Invoke("战绩为空！");
                return;
            }
            // Dequeuing drains the queue in insertion order, so the items appear in the order the
            // records were added.
            while (log_data.Count > 0)
            {
                GameObject item = resources.CreatItemAtParent(battleLogItem, parent);
                item.SetActive(true);

                BattleLog log = item.GetComponent<BattleLog>();
                log.battleRecord = log_data.Dequeue();

                log.Init();
            }
        }

        public void RefreshView()
        {
            // The list is rebuilt only inside OnResult, so the view keeps its previous items until
            // the reply arrives. A reply that is not a Queue<BattleRecords> is logged and leaves
            // the list cleared.
            Player.Me.SendR("GetBattleRecords").OnResult = delegate (object obj)
            {
                ClearParent(parent);
                Queue<BattleRecords> log_data = obj as Queue<BattleRecords>;
                if (log_data == null)
                {
                    Log.Invoke("战绩为空！");
                    return;
                }
                // Copying to an array keeps queue order, with the first enqueued record at index
                // 0. The reverse loop then creates the last enqueued record first; with three
                // records, indices 2, 1 and 0 are added in that order.
                var datas = log_data.ToArray();
                if (datas.Length > 0)
                {
                    no_data.SetActive(false);
                }
                for (int i = datas.Length - 1; i >= 0; i--)
                {
                    GameObject item = resources.CreatItemAtParent(battleLogItem, parent);
                    item.SetActive(true);

                    BattleLog log = item.GetComponent<BattleLog>();
                    log.battleRecord = datas[i];

                    log.Init();
                }
            };
        }

        /// <summary>
        /// Collects the children into a list, then destroys each one. Unity defers the actual
        /// removal until after the current frame's update, so until then the old items remain under
        /// parent alongside any new ones.
        /// </summary>
        void ClearParent(Transform parent)
        {
            List<Transform> child_list = new List<Transform>();
            foreach (var item in parent.transform)
            {
                child_list.Add((Transform)item);
            }
            for (int i = 0; i < child_list.Count; i++)
            {
                Object.Destroy(child_list[i].gameObject);
            }
        }

        /// <summary>
        /// Closes this view's window through the UI manager.
        /// </summary>
        public void OnCloseClick()
        {
            Singleton<UIMgr>.singleton.Close(window);
        }
    }
}
