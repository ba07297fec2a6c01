/*
 * Clickable icon that stores an integer ID through SetID and raises OnIconClick with that ID when
 * OnClick runs; the ID is -1 until it is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class WolfTalkIcon : MonoBehaviour
    {
        public delegate void OnBtnClick(int id);

        public RawImage Icon;
        public Text Pos;
        private int id = -1;

        public event OnBtnClick OnIconClick;

        public void SetID(int _id)
        {
            id = _id;
        }

        public void OnClick()
        {
            if (OnIconClick != null)
                OnIconClick(id);
        }

    }
}
