/*
 * Result view opened with a bool: true shows the win panel plus level progress text, false shows
 * the lose panel. For a win it reads the current and next rows from the level table. It then
 * either announces the next level, with a new title when the name ID differs, or shows how much is
 * still needed to reach the current row's victory value.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Game.UI
{
    public class WinloseUI : Game.UI.View
    {
        public GameObject win;
        public GameObject lose;
        public Text uplv;
        public Text level;
        public Text title;
        public GameObject golden;

        public GameObject back;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
        }

        protected override void CreateImp(object val)
        {
            // val must be a boxed bool; null or any other type makes the cast throw.
            if ((bool)val == true)
            {
                win.SetActive(true);
                lose.SetActive(false);
                ShowWinInfo();


            }
            else
            {
                win.SetActive(false);
                lose.SetActive(true);
            }
        }

        void ShowWinInfo()
        {
            Rolelevel_TableItem lv = TableMgr.singleton._Rolelevel_Table.GetItemByID(Player.Me.baseInfo.level);
            if (lv == null)
            {
                return;
            }
            Rolelevel_TableItem nextData = TableMgr.singleton._Rolelevel_Table.GetItemByID(
					Player.Me.baseInfo.level + 1);
            // At the top level there is no next row, so no extra text is shown.
            if (nextData == null)
            {
                return;
            }
            // Adds one to exp before comparing. Example: exp 4 with lv.victory 6 gives nextexp 5,
            // so string 30032 shows 1 remaining together with the next level's id.
            int nextexp = Player.Me.baseInfo.exp + 1;
            if (nextexp >= lv.victory)
            {
                level.text = Singleton<ClientString>.singleton.GetClientString(30033, nextData.id);
                level.gameObject.SetActive(true);
                if (lv.nameid != nextData.nameid)
                {
                    title.text = Singleton<ClientString>.singleton.GetClientString(30034, nextData.nameid);
                    title.transform.parent.gameObject.SetActive(true);
                }

            }
            else
            {
                uplv.text = Singleton<ClientString>.singleton.GetClientString(30032, lv.victory - nextexp, nextData.id);
                uplv.gameObject.SetActive(true);
            }
        }
    }
}
