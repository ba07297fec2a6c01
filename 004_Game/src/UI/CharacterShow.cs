/*
 * Builds a guide page with one card per table row: title, description and icon. Existing children
 * of parentPanel are reused by index and new cards are cloned as needed. The page's own height is
 * set from growSize and the row count, and ClearItem removes the extras.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace Game.UI
{
    public class CharacterShow : StudyView
    {
        /// <summary>
        /// Only x and y are read: x is the height for the first row and y the height added for each
        /// further row.
        /// </summary>
        public Vector2 growSize;

        protected override void CreateImp(object val)
        {
        }
        public override void Init()
        {
            List<Transform> parentTras = new List<Transform>();
            foreach (Transform item in parentPanel.transform)
            {
                parentTras.Add(item);
            }

            // With no table, the error is logged and ClearItem runs with a row count of 0.
            if (gulidItem == null)
            {
                MyLog.LogError("characterGulidItem为空！");
                ClearItem(parentTras);
                return;
            }

            // The height is growSize.x plus growSize.y for each row after the first. For example,
            // (300, 150) with 4 rows gives 300 + 450 = 750.
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(transform.GetComponent<RectTransform>().sizeDelta.x, growSize.x - growSize.y + growSize.y * gulidItem.itemCount);
            int i = 0;
            foreach (var item in gulidItem.getEnumerator())
            {
                if (i == 0)
                {
                    // The first row's name becomes the page heading.
                    CharacterTypeTxt.text = item.name;
                }
                GameObject schoolCard;
                if (parentTras.Count > i)
                {
                    schoolCard = parentTras[i].gameObject;
                }
                else
                {
                    schoolCard = CreatCardItem();
                }
                Text titleTxt = schoolCard.transform.FindChild("TitleTxt").GetComponent<Text>();
                Text decTxt = schoolCard.transform.FindChild("DecTxt").GetComponent<Text>();
                RawImage icon = schoolCard.transform.FindChild("Icon").GetComponent<RawImage>();
                titleTxt.text = item.text1;
                // Table text stores line breaks as a literal backslash and n, and they become real
                // newlines here.
                decTxt.text = item.text2.Replace("\\n", "\n");
                resources.LoadImage(icon, item.icon);
                i++;
            }

            ClearItem(parentTras);
        }
    }
}
