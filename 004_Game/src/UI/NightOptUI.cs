/*
 * Builds the list of night actions for a room. For each role slot with at least one player, it
 * looks up the role row by slot index plus one and adds an OptItem under list showing that role's
 * icon and night text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class NightOptUI : UIItemWidget
    {
        public Transform list;

        public NightOptUI()
        {
        }

        public void Init(ServerListSysData room_res)
        {
            if(room_res == null)
            {
                return;
            }

            // players holds a count for each role, with index 0 being role id 1; for example,
            // players[2] = 2 adds one item for role 3, not two. Existing children of list are not
            // removed, so each call appends.
            for (int i = 0; i < room_res.players.Length; ++i)
            {
                if (room_res.players[i] <= 0)
                {
                    continue;
                }
                Player_TableItem ply_res = TableMgr.singleton._Player_Table.GetItemByID(i + 1);
                if (ply_res == null)
                {
                    continue;
                }

                // Roles with a negative night_txt are skipped; zero still gets an item.
                if (ply_res.night_txt < 0)
                {
                    continue;
                }

                GameObject opt = resources.AddGameInstanceAsSubObject("UI/zhandou/OptItem", list);
                if (opt == null)
                    continue;

                OptItem item = opt.GetComponent<OptItem>();
                if (item == null)
                    continue;

                item.Init(ply_res);
            }
        }
    }

    public class OptItem : UIItemWidget
    {
        public Text text;
        public RawImage icon;

        public OptItem()
        {
        }

        public void Init(Player_TableItem ply_res)
        {
            if (ply_res == null)
                return;

            resources.LoadImage(icon, ply_res.icon);
            text.text = Singleton<ClientString>.singleton.GetClientString(ply_res.night_txt);
        }
    }
}
