/*
 * Fills a panel with one target's texture and position label, makes one of three status icons
 * visible, and sets the background height from a count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class VoteIconsUI : MonoBehaviour
    {
        public VoteIcon target_icon;
        public Text count;
        public GameObject out_icon;
        public GameObject draw_icon;
        public GameObject police_icon;
        public GameObject giveup_icon;
        public Transform content;
        public RectTransform back_img;

        public void Init(int id)
        {

        }

        public void AddTargetIcon(string _pos, Texture _icon)
        {
            // Overwrites the single target_icon on every call instead of adding a new one.
            target_icon.Icon.texture = _icon;
            target_icon.Pos.text = _pos;
        }

        //正常出局
        public void ShowOutIcon()
        {
            // Each Show method turns one of the three icons on and the other two off, so only one
            // is visible at a time; giveup_icon is not changed here.
            out_icon.SetActive(true);
            draw_icon.SetActive(false);
            police_icon.SetActive(false);
        }

        //根据出局玩家的平分情况
        public void ShowDrawIcon()
        {
            out_icon.SetActive(false);
            draw_icon.SetActive(true);
            police_icon.SetActive(false);
        }

        //出局玩家中有警长
        public void ShowPoliceIcon()
        {
            out_icon.SetActive(false);
            draw_icon.SetActive(false);
            police_icon.SetActive(true);
        }

        //根据出局玩家的数量设置图片长度
        public void SetImgHeight(int count)
        {
            // Example: 10 gives a height of 380 and 6 gives 350; 4 or fewer leaves the height as
            // it is.
            if(count > 8)
            {
                back_img.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 380);
            }
            else if(count > 4)
            {
                back_img.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 350);
            }
        }
    }
}
