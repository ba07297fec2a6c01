/*
 * Guide screen with a main panel and five section panels. Each section button calls RefreshView
 * with a page number. RefreshView filters the shared guild table to entries on that page, hides
 * originPanel, shows the chosen panel and passes the entries to its StudyShow. That StudyShow's
 * close callback, CloseBack, restores originPanel and hides the last section shown.
 */
using UnityEngine;
using Game.Platform;
using Game;
namespace Game.UI
{
    public class StudyUI : View
    {


        public GameObject originPanel, characterPanel, flowPanel, judgePanel, rulePanel, commonPanel;

        /// <summary>
        /// Remembers the open section so CloseBack can hide it; it stays null until a section has
        /// been opened.
        /// </summary>
        private GameObject currentPanel;
        protected override void CreateImp(object val)
        {

        }


        public void RefreshView(int index, GameObject currentPanel)
        {
            _Table<Guild_TableItem> guids = TableMgr.singleton.guild_TableItem;
            _Table<Guild_TableItem> curStudyGulidItem = new _Table<Guild_TableItem>();

            foreach (Guild_TableItem item in guids.getEnumerator())
            {
                if(item.page == index)
                {
                    curStudyGulidItem.AddData(item);
                }
            }


            originPanel.SetActive(false);
            currentPanel.SetActive(true);
            StudyShow show = currentPanel.GetComponent<StudyShow>();
            show.studyGulidItem = curStudyGulidItem;
            show.Init();
            // closeBack can be assigned after Init because Init does not use it.
            show.closeBack = CloseBack;
            this.currentPanel = currentPanel;
        }

        public void OnCharacterClick()
        {
            RefreshView(1, characterPanel);
        }

        public void OnFlowClick()
        {
            RefreshView(2, flowPanel);
        }

        public void OnJudgeClick()
        {
            RefreshView(3, judgePanel);
        }

        public void OnRuleClick()
        {
            RefreshView(4, rulePanel);
        }

        public void OnCommonClick()
        {
            RefreshView(5, commonPanel);
        }

        public void OnCloseClick()
        {
            UIMgr.singleton.Close(window);
        }

        public void CloseBack()
        {
           
            originPanel.SetActive(true);
            currentPanel.SetActive(false);
        }
    }
}
