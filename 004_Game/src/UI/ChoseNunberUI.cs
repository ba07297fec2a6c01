/*
 * Lists every row of the mobileCode table as a selectable item and closes itself shortly after a
 * choice. CreateImp parses the current id from the open argument, Init builds one ChoseNunberItem
 * per table row, and the SelectMobileAreaCode broadcast sent by an item re-marks all rows and arms
 * a delayed close that UpdateView carries out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class ChoseNunberUI : View
    {
        [SerializeField]
        Transform codeParent;
        private int curId = 0;
        private List<ChoseNunberItem> list = new List<ChoseNunberItem>();
        private float latTime = 0;
        private  bool canClose = false;
        protected override void CreateImp(object val)
        {
            base.CreateImp(val);
            canClose = false;
            // The argument is parsed from its string form, so an int or a numeric string both
            // work; on failure nothing is built.
            if (val == null || !int.TryParse(val.ToString(), out curId))
            {
                MyLog.LogError("ChoseNunberUI CreateImp val==null");
                return;
            }
            Init();
        }

        private void Init()
        {
            list.Clear();
            IEnumerable<mobileCode_TableItem_s> items = TableMgr.singleton.mobileCode.items;
            foreach (var item in items)
            {
                GameObject obj = resources.AddGameInstanceAsSubObject("UI/Login/ChoseNumbetItem", codeParent);
                if (obj == null)
                {
                    // A failed instantiation stops building further rows; rows already added stay.
                    break;
                }
                ChoseNunberItem target = obj.GetComponent<ChoseNunberItem>();
                if (target == null)
                {
                    return;
                }
                target.RefreshView(item.id, curId);
                list.Add(target);
            }
        }

        public override void OnEvent(string sevent, object obj)
        {
            base.OnEvent(sevent, obj);
            if (sevent == "SelectMobileAreaCode")
            {
                int id = 0;
                if (obj == null || !int.TryParse(obj.ToString(), out id))
                    return;
                foreach (var item in list)
                {
                    item.RefreshState(id);
                }
                // The close waits at least 0.1 s after the selection, so the updated check marks
                // are on screen briefly before the view goes away.
                latTime = Time.time;
                canClose = true;
            }
        }

        private void CloseView()
        {
            if (canClose && (Time.time - latTime) >= 0.1f)
            {
                canClose = false;
                Close();
            }
        }

        public override void UpdateView(FrameTimer ft)
        {
            base.UpdateView(ft);
            CloseView();
        }

        public void OnClickClose()
        {
            Close();
        }
    }
}
