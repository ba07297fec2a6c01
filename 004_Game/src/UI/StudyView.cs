/*
 * Serves as the base for guide pages filled from a _Table of Guild_TableItem rows. Subclasses
 * override Init to lay out one card per row under parentPanel, cloning cardItem through
 * CreatCardItem, and then call ClearItem to remove leftover children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace Game.UI
{
    public class StudyView : View
    {
        public GameObject parentPanel;
        public GameObject cardItem;
        public Text CharacterTypeTxt;
        public _Table<Guild_TableItem> gulidItem;
        protected override void CreateImp(object val)
        {
        }
        public virtual void Init()
        {
        }

        public GameObject CreatCardItem()
        {
            // The clone takes the template's world position and rotation and is reparented
            // afterwards. The local scale is then copied again, so the card keeps the template's
            // size.
            GameObject go = GameObject.Instantiate(cardItem, cardItem.transform.position, cardItem.transform.rotation) as GameObject;
            go.SetActive(true);
            go.transform.SetParent(parentPanel.transform);
            go.layer = parentPanel.layer;
            go.transform.localScale = cardItem.transform.localScale;
            return go;
        }

        public void ClearItem(List<Transform> parentTras)
        {
            // With no table, endCount is 0.
            int endCount = gulidItem == null ? 0 : gulidItem.itemCount;
            // Trimming happens only when the child count minus one exceeds the row count. For
            // example, 6 children and 3 rows destroy indices 3 to 5, while 4 children and 3 rows
            // destroy nothing.
            if (parentTras.Count - 1 > endCount)
            {
                for (int i = endCount; i < parentTras.Count; i++)
                {
                    Destroy(parentPanel.transform.GetChild(i).gameObject);
                }
            }
        }
    }
}
