/*
 * Fills a summary card for one past match. CreateImp does nothing, so battleRecord must be
 * assigned before Init is called. Init looks up the room by id to get the mode name and role
 * counts, then shows the date, the number of days, a win or lose badge and the player's own head
 * icon. Clicking the card opens BattleLogInfo with the same record.
 */
using Game.Data;
using UnityEngine;
using Game.UI;
using UnityEngine.UI;
using UnityEngine.Events;
using static Game.MyLog;
using Game.Tables;
namespace Game.UI
{
    public class BattleLog : View
    {
        public BattleRecords battleRecord;
        public Text[] zhiyeCount;
        public Text battletype;
        public Text battletime;
        public Text endMessage;
        public GameObject win;
        public GameObject lose;
        public RawImage headIcon;
        protected override void CreateImp(object val)
        {
            
        }

        public void Init()
        {
            if (battleRecord == null)
            {
                LogError.Invoke("战斗概况为空！");
                return;
            }
            // If the room is not found, Init returns and leaves the card blank.
            ServerListSysData data = Player.Me.GetRoomById(battleRecord.room_id);

            if (data == null)
            {
                return;
            }
            battletype.text = TableMgr.s_singleton._String[data.mode_name].m_value;
            battletime.text = battleRecord.date_time.ToString("yyyy-MM-dd HH:mm:ss");
            // The number of days shown is the count of data_list entries.
            endMessage.text = "比赛第" + battleRecord.data_list.Count + "天，结束"; 
            // The player counts as a winner when the winning group equals the group, in the player
            // table, of the role held by the player's own seat (my_number).
            bool iswin = battleRecord.win_group == TableMgr.s_singleton._Player_Table[battleRecord.player_dic[battleRecord.my_number].ply_id].group;
            win.SetActive(iswin);
            lose.SetActive(!iswin);
            resources.LoadImage(headIcon, TableMgr.s_singleton._Player_Table[battleRecord.player_dic[battleRecord.my_number].ply_id].head);
            transform.GetComponent<Button>().onClick.AddListener(() => { Singleton<UIMgr>.singleton.Open("BattleLogInfo", battleRecord); });
            int[] playerlist = data.players;
            int j = 0;
            // Index i maps to role id i + 1, and j counts the filled labels, so roles with a count
            // of zero leave no gap. Example: players = {2, 0, 1} fills zhiyeCount[0] with role 1
            // "X2" and zhiyeCount[1] with role 3 "X1".
            for (int i = 0; i < playerlist.Length; i++)
            {
                if (playerlist[i]>0)
                {
                    string tempStr = TableMgr.s_singleton._String[TableMgr.s_singleton._Player_Table[i + 1].nameid].m_value;
                    zhiyeCount[j].text = tempStr + "X" + playerlist[i]+"\t";
                    // Each label's width is fitted to its text.
                    zhiyeCount[j].GetComponent<RectTransform>().sizeDelta = new Vector2(zhiyeCount[j].preferredWidth, zhiyeCount[j].GetComponent<RectTransform>().sizeDelta.y);
                    j++;
                }
            }
        }
    }
}
