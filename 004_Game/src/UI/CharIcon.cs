/*
 * Fills one item icon with its image, an "x"-prefixed count and a name looked up in the string
 * table, and can show a disabled overlay on top.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class CharIcon : Game.UI.UIItemWidget
    {
        public RawImage Icon;
        public Text Count;
        public Text Name;//显示名称
        public GameObject Disable;//是否禁用

        public void SetCharIcon(string icon, int count, int name_id)
        {
            resources.LoadImage(Icon, icon);
            Count.text = "x" + count;
            // When the lookup gives null, Name keeps whatever text it had before.
            String_TableItem item = TableMgr.singleton._String[name_id];
            if(item != null)
            {
                Name.text = item.m_value;
            }
        }

        //禁用图片
        public void SetDisable(bool disable)
        {
            Disable.SetActive(disable);
        }
    }
}
