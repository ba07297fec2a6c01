/*
 * Builds a text-only guide page whose cards grow with their descriptions. Each card's description
 * is sized to its preferred height, the card gets that height plus padding, and the page height
 * becomes size plus the sum of card heights and spacing. Existing children of parentPanel are
 * reused from index 1 onward, so the first child is never used as a card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;


namespace Game.UI
{
    public class OtherStudyShow : StudyView
    {
        public int size = 200;
        public int spacing = 10;
        public int padding = 100;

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

            float height = 0;
            if (gulidItem == null)
            {
                MyLog.LogError("otherStudyGulidItem为空！");
            }
            else
            {
                // Card slots are offset by one: row i reuses child i + 1 while such a child
                // exists, and otherwise a new card is cloned.
                int i = 0;
                foreach (var item in gulidItem.getEnumerator())
                {
                    if (i == 0)
                    {
                        CharacterTypeTxt.text = item.name;
                    }
                    GameObject schoolCard;
                    if (parentTras.Count - 1 > i)
                    {
                        schoolCard = parentTras[i + 1].gameObject;
                    }
                    else
                    {
                        schoolCard = CreatCardItem();
                    }
                    Text titleTxt = schoolCard.transform.FindChild("TitleTxt").GetComponent<Text>();
                    Text decTxt = schoolCard.transform.FindChild("DecTxt").GetComponent<Text>();

                    titleTxt.text = item.text1;
                    // A title of "-1" in the table hides the title text.
                    if (item.text1 == "-1")
                    {
                        titleTxt.gameObject.SetActive(false);
                    }
                    decTxt.text = item.text2.Replace("\\n", "\n");

                    // The description's preferred height is read after its text is set, so the box
                    // fits the new text.
                    decTxt.GetComponent<RectTransform>().sizeDelta = new Vector2(decTxt.GetComponent<RectTransform>().sizeDelta.x, decTxt.preferredHeight);
                    schoolCard.GetComponent<RectTransform>().sizeDelta = new Vector2(schoolCard.GetComponent<RectTransform>().sizeDelta.x, padding + decTxt.GetComponent<RectTransform>().sizeDelta.y);


                    // Each card adds its height plus spacing. For example, padding 100,
                    // descriptions of 60 and 40, and spacing 10 give 170 + 150 = 320, and with
                    // size 200 the page becomes 520 high.
                    height += schoolCard.GetComponent<RectTransform>().sizeDelta.y + spacing;
                    i++;
                }
            }
            // ClearItem receives the child list gathered before the loop, so newly cloned cards
            // are not part of it.
            ClearItem(parentTras);
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(transform.GetComponent<RectTransform>().sizeDelta.x, size + height);
        }

    }
}
