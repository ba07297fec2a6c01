/*
 * Waiting screen for quick matching. CreateImp takes a QuicklyLoadingData, looks up the room,
 * totals the player counts for each role and writes a description with the total and each role's
 * count. ReJoinBattle and the exit button send their requests through Player.Me, and DestroyImp
 * calls MatchingUI.CloseMsg whenever the window is destroyed.
 */
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Create argument for QuicklyLoadingUI: whether the exit button shows, which room to describe,
    /// and the current count passed on to ShowUI.
    /// </summary>
    public class QuicklyLoadingData
    {
        public bool showBtn { get; set; }
        public int roomid { get; set; }

        public int hasPersonCount { get; set; }
    }

    public class QuicklyLoadingUI : View
    {

        public GameObject ExitBtn;
        
        [SerializeField]
        private Text txtDesc;

        private ServerListSysData roomTable;
        /// <summary>
        /// Sum of roomTable.players; it stays 0 when the room id is unknown.
        /// </summary>
        private int allPersonCount = 0;

        QuicklyLoadingData uiData = null;

        public QuicklyLoadingUI()
        {
        }

        protected override void CreateImp(object val)
        {
            uiData = val as QuicklyLoadingData;
            // Without data the window stays open, with the exit button at its scene default and no
            // description.
            if (uiData == null)
            {
                MyLog.LogError("QuicklyLoadingUI CreateImp parse==null");
                return;
            }

            roomTable = Player.Me.GetRoomById(uiData.roomid);

            ExitBtn.SetActive(uiData.showBtn);

            if (roomTable !=null)
            {
                // Each entry is a player count for one role; for example, {2, 1, 0, 3} totals 6.
                foreach (var item in roomTable.players)
                {
                    allPersonCount += item;
                }
            }

            ShowUI(uiData.hasPersonCount);
            ShowDes();
        }


        void ShowUI(int hasCount)
        {
        }

        //重新匹配
        public void ReJoinBattle()
        {
            MyLog.LogError("QuicklyLoadingUI ReJoinBattle");
            if (uiData == null)
            {
                MyLog.LogError("ReJoinBattle uiData == null");
                Close();
                return;
            }
            MyLog.Log("QuicklyLoadingUI ReJoinBattle roomid={0}", uiData.roomid);

            Player.Me.SendR("JoinBattle", uiData.roomid);
        }



        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);
            switch (sevent)
            {
                case "QuicklyCountUI":
                    if (obj != null)
                    {
                        int count;
                        // A non-numeric payload still calls ShowUI with 0, because TryParse leaves
                        // count at 0 on failure.
                        int.TryParse(obj.ToString(), out count);
                        ShowUI(count);
                    }
                    break;
                default:
                    break;
            }
        }

        void ShowDes()
        {
            if (roomTable != null)
            {
                // The header gets the total. Each role with a nonzero count then adds its name and
                // count followed by a comma, and the trailing comma is trimmed; counts {2, 1} for
                // roles named A and B give the header followed by A2,B1.
                StringBuilder sb = new StringBuilder(Singleton<ClientString>.singleton.GetClientString(30027, roomTable == null? 0:allPersonCount));
                for (int i = 0; i < roomTable.players.Length; ++i)
                {
                    int toRolePlayerCount = roomTable.players[i];
                    if (toRolePlayerCount == 0)
                    {
                        continue;
                    }
                    // Role ids are the index plus one, the same mapping NightOptUI uses.
                    var ply_res = TableMgr.singleton._Player_Table.GetItemByID(i + 1);
                    if (ply_res==null)
                    {
                        continue;
                    }

                    sb.Append(
                        Singleton<ClientString>.singleton.GetClientString(ply_res.nameid));
                    sb.Append(toRolePlayerCount);
                    sb.Append(",");                  
                }

                string desOrg = sb.ToString();
                // TrimEnd would remove every trailing comma, but the loop only ever leaves one.
                if (desOrg.EndsWith(","))
                {
                    desOrg = desOrg.TrimEnd(new char[] { ',' });
                }
                txtDesc.text = desOrg;
            }
        }

        void FixedUpdate()
        {
        }

        public void OnExitClick()
        {
            Exit();
        }
        void Exit()
        {
            Player.Me.SendR("ExitQuicklyBattle");
            Close();
        }

        bool isRoomHost()
        {
            var findui = Singleton<UIMgr>.singleton.Find("MatchingUI");
            if (findui != null)
            {
                var mView = findui.view as MatchingUI;
                if (mView != null)
                {
                   return mView.PlayerIsOwner();
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the base cleanup first, then calls MatchingUI.CloseMsg on every destroy, including
        /// after an exit or a failed create.
        /// </summary>
        protected override void DestroyImp()
        {
            base.DestroyImp();
            MatchingUI.CloseMsg();
        }
    }
}
