/*
 * Shows the card image of the role whose id is passed as the window's create argument; an unknown
 * id leaves the image unset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class PlayerRoleUI : View
    {
        public RawImage role_icon;

        public PlayerRoleUI()
        {
        }

        void Start()
        {
        }
        void Update()
        {
        }

        protected override void CreateImp(object val)
        {
            // The argument must be a boxed int or the cast throws.
            Player_TableItem ply_res = TableMgr.singleton._Player_Table.GetItemByID((int)val);
            if (ply_res == null)
            {
                return;
            }
            resources.LoadImage(role_icon, ply_res.card);
        }

    }
}
