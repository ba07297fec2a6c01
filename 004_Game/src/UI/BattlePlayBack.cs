/*
 * Renders a replay of one match as a stack of text panels. CreateImp receives the BattleRecords
 * and calls RefreshView, which clears the three containers, looks up the room by room_id, and
 * stops if either the record or the room is missing. It then lays out the seat roster: icons split
 * across two panels, or a single text line when either panel is unset. For each round in data_list
 * it appends a night panel, then a police-election panel on the first round when the room has
 * police enabled, then a day panel. Panel text comes from numbered string-table entries whose {0}
 * placeholder is replaced with seat numbers or counts.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.Data;
using Game.Battles.Scenes;
using Game.Battles.Datas;

namespace Game.UI
{
    public class BattlePlayBack : View
    {
        /// <summary>
        /// Set from the value passed to CreateImp. A value of another type becomes null, and
        /// RefreshView then logs and leaves the panels empty.
        /// </summary>
        public BattleRecords battleRecord;

        public Transform leftPlayersPanel;
        public Transform rightPlayersPanel;
        public GameObject playerItem;

        public Transform parentLogPanel;
        public GameObject playBackItem;

        protected override void CreateImp(object val)
        {
            battleRecord = val as BattleRecords;
            RefreshView();
        }

        void Start()
        {
        }



        void RefreshView()
        {
            ClearParent(leftPlayersPanel);
            ClearParent(rightPlayersPanel);
            ClearParent(parentLogPanel);
            // The containers are cleared before the null checks, so a missing record or room
            // leaves an empty view rather than the previous replay.
            if (battleRecord == null)
            {
                MyLog.LogError.Invoke("战斗概况为空！");
                return;
            }

            // The room settings supply the police flag that decides whether election lines are
            // written.
            ServerListSysData historyData = Player.Me.GetRoomById(battleRecord.room_id);

            if (historyData == null)
            {
                return;
            }

            // The grid layout needs both panels. If either is missing, the roster is written as
            // one text panel instead.
            if (leftPlayersPanel != null && rightPlayersPanel != null)
            {
                foreach (var item in battleRecord.player_dic)
                {
                    GameObject player = null;
                    // Seats 1 to 6 go to the left panel and higher seats to the right; for
                    // example, seat 7 lands on the right.
                    if (item.Key <= 6)
                    {
                        player = resources.CreatItemAtParent(playerItem, leftPlayersPanel);
                    }
                    else
                    {
                        player = resources.CreatItemAtParent(playerItem, rightPlayersPanel);
                    }
                    player.SetActive(true);
                    PlayerIcon icon = player.GetComponent<PlayerIcon>();
                    icon.SetPlayerIcon(item.Value);
                    player.transform.FindChild("zuoweihao").GetComponent<Text>().text = item.Key.ToString();
                    RawImage zhiyeIcon = player.transform.FindChild("zhiyeIcon").GetComponent<RawImage>();
                    // The role icon is read from the player table row for the seat's ply_id.
                    resources.LoadImage(zhiyeIcon, TableMgr.s_singleton._Player_Table[item.Value.ply_id].icon);
                }
            }
            else
            {
                StringBuilder players = new StringBuilder();
                foreach (var item in battleRecord.player_dic)
                {
                    // Seats whose ply_id has no table row are left out of the text roster.
                    Player_TableItem role = TableMgr.singleton._Player_Table.GetItemByID(item.Value.ply_id);
                    if (role == null)
                    {
                        continue;
                    }

                    // Each entry is the seat label formatted by string 10052, followed by the role
                    // name, with two spaces before the next seat.
                    players.Append(Singleton<ClientString>.singleton.GetClientString(10052, item.Key.ToString()));
                    players.Append(Singleton<ClientString>.singleton.GetClientString(role.nameid));
                    players.Append("  ");
                }

                GameObject player = resources.CreatItemAtParent(playBackItem, parentLogPanel);
                player.SetActive(true);
                Text title = player.transform.FindChild("Title").GetComponent<Text>();
                title.text = Singleton<ClientString>.singleton.GetClientString(11018);
                player.transform.FindChild("Des").GetComponent<Text>().text = players.ToString();
            }


            // Each pass turns one round of data into a night panel, an optional police panel, and
            // a day panel.
            for (int i = 0; i < battleRecord.data_list.Count; i++)
            {
                BattleData data = battleRecord.data_list[i];

                StringBuilder logs = new StringBuilder();

                // Night lines begin with either the kill target or a no-kill line. Save beats
                // poison, so a round with save_number 3 and drug_number 5 shows only the save.
                // Guard and check lines appear only for seats above 0, and is_good chooses the
                // check wording.
                if (data.kill_number > 0)
                {
                    logs.Append(TableMgr.s_singleton._String[11005].m_value.Replace("{0}", data.kill_number + string.Empty) + "\n");
                }
                else
                {
                    logs.Append(TableMgr.s_singleton._String[11006].m_value + "\n");
                }


                if (data.save_number > 0)
                {
                    logs.Append(TableMgr.s_singleton._String[11007].m_value.Replace("{0}", data.save_number + string.Empty) + "\n");
                }
                else if (data.drug_number > 0)
                {
                    logs.Append(TableMgr.s_singleton._String[11008].m_value.Replace("{0}", data.drug_number + string.Empty) + "\n");
                }


                if (data.guard_number > 0)
                {
                    logs.Append(TableMgr.s_singleton._String[11010].m_value.Replace("{0}", data.guard_number + string.Empty) + "\n");
                }

                if (data.check_number > 0)
                {
                    if (data.is_good)
                    {
                        logs.Append(TableMgr.s_singleton._String[11012].m_value.Replace("{0}", data.check_number + string.Empty) + "\n");
                    }
                    else
                    {
                        logs.Append(TableMgr.s_singleton._String[11013].m_value.Replace("{0}", data.check_number + string.Empty) + "\n");
                    }
                }

                GameObject item = resources.CreatItemAtParent(playBackItem, parentLogPanel);
                item.SetActive(true);
                Text titleState = item.transform.FindChild("Title").GetComponent<Text>();
                // Night panels are numbered by i starting from 0, while the day panel below uses i
                // + 1.
                titleState.text = TableMgr.s_singleton._String[11004].m_value.Replace("{0}", i + string.Empty);
                item.transform.FindChild("Des").GetComponent<Text>().text = logs.ToString();


                // A fresh builder collects the police and day text, so the night lines are not
                // repeated.
                logs = new StringBuilder();

                // On the first round the night title is replaced by string 11001. When the room
                // has police on, a separate election panel is inserted between the night panel and
                // the day panel.
                if (i == 0)
                {
                    titleState.text = TableMgr.s_singleton._String[11001].m_value;
                    if ((historyData.police) == 1)
                    {
                        if (data.apply_numbers.Count > 0)
                        {
                            string strApply = string.Empty;
                            // Seat labels are joined with an ideographic comma; for example,
                            // applicants 2, 5 and 6 become three labels with two separators.
                            for (int j = 0; j < data.apply_numbers.Count; j++)
                            {
                                if (j > 0)
                                {
                                    strApply += "、";
                                }
                                strApply += Singleton<ClientString>.singleton.GetClientString(10052, data.apply_numbers[j].ToString());
                            }
                            logs.Append(TableMgr.s_singleton._String[11015].m_value.Replace("{0}", strApply));
                            logs.Append("\n");
                        }

                        if (data.giveup_apply_numbers.Count > 0)
                        {
                            string strApply = string.Empty;
                            for (int j = 0; j < data.giveup_apply_numbers.Count; j++)
                            {
                                if (j > 0)
                                {
                                    strApply += "、";
                                }

                                strApply += Singleton<ClientString>.singleton.GetClientString(10052,data.giveup_apply_numbers[j].ToString());
                            }
                            logs.Append(TableMgr.s_singleton._String[11017].m_value.Replace("{0}", strApply));
                            logs.Append("\n");
                        }

                        // A positive police_number names the elected seat; otherwise the no-police
                        // line is written.
                        if (data.police_number > 0)
                        {
                            logs.Append(TableMgr.s_singleton._String[11019].m_value.Replace("{0}", data.police_number + string.Empty) + "\n");
                        }
                        else
                        {
                            logs.Append(TableMgr.s_singleton._String[11020].m_value + "\n");
                        }

                        GameObject applyItem = resources.CreatItemAtParent(playBackItem, parentLogPanel);
                        applyItem.SetActive(true);
                        applyItem.transform.FindChild("Title").GetComponent<Text>().text = TableMgr.s_singleton._String[11002].m_value;
                        applyItem.transform.FindChild("Des").GetComponent<Text>().text = logs.ToString();
                        // Reset so that the day panel starts empty after the election text has
                        // been used.
                        logs = new StringBuilder();
                    }
                }



                // Day lines start with the deaths of the round, or with a no-death line when the
                // list is empty.
                if (data.dead_numbers.Count > 0)
                {
                    string strDead = string.Empty;
                    for (int j = 0; j < data.dead_numbers.Count; j++)
                    {
                        if (j > 0)
                        {
                            strDead += "、";
                        }
                        strDead += Singleton<ClientString>.singleton.GetClientString(10052, data.dead_numbers[j].ToString());
                    }
                    logs.Append(TableMgr.s_singleton._String[11021].m_value.Replace("{0}", strDead));
                }
                else
                {
                    logs.Append(TableMgr.s_singleton._String[11022].m_value);
                }
                logs.Append("\n");

                // The skill-kill line needs both the user's seat and the target's seat to be above
                // 0.
                if (data.skill_player_number > 0 && data.skill_kill_number > 0)
                {
                    logs.Append(Singleton<ClientString>.singleton.GetClientString(11024,data.skill_player_number.ToString(), data.skill_kill_number.ToString()) + "\n");
                }


                // Only one exit line is written. Self-kill comes first, then vote-out, then a
                // plain round-end line that is skipped on the last round.
                if (data.kill_self_number > 0)
                {
                    logs.Append(TableMgr.s_singleton._String[11030].m_value.Replace("{0}", data.kill_self_number + string.Empty) + "\n");
                }
                else if (data.out_number > 0)
                {
                    logs.Append(TableMgr.s_singleton._String[11026].m_value.Replace("{0}", data.out_number + string.Empty) + "\n");
                }
                else if (i < battleRecord.data_list.Count - 1)
                {
                    logs.Append(TableMgr.s_singleton._String[11027].m_value + "\n");
                }

                // Police handover: a positive seat names the new holder, -1 writes string 11029,
                // and 0 or any other value adds nothing.
                if ((historyData.police) == 1)
                {
                    if (data.change_police_number > 0)
                    {
                        logs.Append(TableMgr.s_singleton._String[11028].m_value.Replace("{0}", data.change_police_number + string.Empty) + "\n");
                    }
                    else if (data.change_police_number == -1)
                    {
                        logs.Append(Singleton<ClientString>.singleton.GetClientString(11029) + "\n");
                    }
                }


                // The winner line goes only under the last round. win_group 1 and 2 pick different
                // strings, and any other value adds none.
                if (i >= battleRecord.data_list.Count - 1)
                {
                    if (battleRecord.win_group == 1)
                    {
                        logs.Append(Singleton<ClientString>.singleton.GetClientString(11032) + "\n");
                    }
                    else if (battleRecord.win_group == 2)
                    {
                        logs.Append(Singleton<ClientString>.singleton.GetClientString(11031) + "\n");
                    }

                }

                GameObject result = resources.CreatItemAtParent(playBackItem, parentLogPanel);
                result.SetActive(true);
                // The day title uses i + 1, so round index 0 shows as day 1.
                result.transform.FindChild("Title").GetComponent<Text>().text = TableMgr.s_singleton._String[11003].m_value.Replace("{0}", (i + 1) + string.Empty);
                result.transform.FindChild("Des").GetComponent<Text>().text = logs.ToString();
            }
        }

        /// <summary>
        /// Returns at once on a null container, since the roster panels may be unset in this view.
        /// </summary>
        void ClearParent(Transform parent)
        {
            if (parent == null)
            {
                return;
            }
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
