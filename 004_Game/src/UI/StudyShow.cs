/*
 * Renders a table of guide entries as one child item per group under a parent panel. Init splits
 * the assigned table into runs of consecutive entries that share the same nameid. It reuses the
 * existing children of parentPanel in order, clones characterItem for any extra groups, and hands
 * each group to that child's StudyView component. studyGulidItem must be set before Init is
 * called, and closeBack is invoked by the close button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace Game.UI
{
    public class StudyShow : View 
    {

        public GameObject parentPanel;
        public GameObject characterItem;

        public Action closeBack;
        public _Table<Guild_TableItem> studyGulidItem;
        protected override void CreateImp(object val)
        {
            
               	
        }

        public void Init()
        {
          if(studyGulidItem == null)
            {
                MyLog.LogError("characterGulidItem为空！");
                return;
            }
          List<_Table<Guild_TableItem>> studys = new List<_Table<Guild_TableItem>>();
            int sentenceId = 0;
            
            foreach (Guild_TableItem item in studyGulidItem.getEnumerator())
            {
                // A new group starts only when nameid differs from the previous entry, so ids
                // 1,1,2,1 yield three groups: [1,1], [2] and [1].
                if(sentenceId != item.nameid)
                {
                    _Table<Guild_TableItem> studyGuilds = new _Table<Guild_TableItem>();
                    studyGuilds.AddData(item);
                    studys.Add(studyGuilds);
                }
                else
                {
                    studys[studys.Count - 1].AddData(item);
                }
                sentenceId = item.nameid;
            }
          List<Transform> characterItemList = new List<Transform>();
          foreach (Transform trans in parentPanel.transform)
            {
              characterItemList.Add(trans);
            }
          // Children beyond the number of groups are left as they are.
          for (int i = 0; i < studys.Count; i++)
          {
              GameObject characterObj ;
              if (characterItemList.Count > i)
              {
                  characterObj = characterItemList[i].gameObject;
              }
              else
              {
                  characterObj = CreatCharacterItem();
              }
              StudyView characterShow = characterObj.GetComponent<CharacterShow>();

              // Falls back to OtherStudyShow when the item has no CharacterShow component.
              if (characterShow == null)
              {
                  characterShow = characterObj.GetComponent<OtherStudyShow>();
              }

              characterShow.gulidItem = studys[i];
              characterShow.Init();
        }
        }

        public GameObject CreatCharacterItem()
        {
            GameObject obj = GameObject.Instantiate(characterItem, characterItem.transform.position, characterItem.transform.rotation) as GameObject;
            obj.SetActive(true);
            // Parents the clone under parentPanel and copies its layer and local scale from the
            // template.
            obj.transform.parent = parentPanel.transform;

            obj.layer = parentPanel.layer;
            obj.transform.localScale = characterItem.transform.localScale;
            return obj;
        }

        public void OnCloseClick()
        {
            closeBack();
        }
    }
}
