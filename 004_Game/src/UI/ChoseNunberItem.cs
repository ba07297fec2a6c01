/*
 * Renders one row of the mobile area-code list: RefreshView looks the id up in the mobileCode
 * table, shows its name and code, and RefreshState marks the row checked when its id matches the
 * current one. A click broadcasts the row id as SelectMobileAreaCode.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Game.UI
{
    public class ChoseNunberItem : UIItemWidget
    {
        [SerializeField]
        Text nameText;
        [SerializeField]
        Text codeText;
        [SerializeField]
        GameObject checkObj;
        [SerializeField]
        GameObject noCheckObj;
        private mobileCode_TableItem_s curItem;

        public void RefreshView(int id, int curid)
        {
            curItem = TableMgr.singleton.mobileCode.GetItemByID(id);
            if (curItem == null)
            
                return;
                nameText.text = curItem.name;
            codeText.text = curItem.code;

            RefreshState(curid);
        }

        public void RefreshState(int curid)
        {
            // The two marker objects are always set opposite, so exactly one of them is visible.
            checkObj.SetActive(curid == curItem.id);
            noCheckObj.SetActive(!(curid == curItem.id));
        }

        public void OnClickBtn()
        {
            Singleton<UIMgr>.singleton.BoradCast("SelectMobileAreaCode", curItem.id);
        }
    }
}
