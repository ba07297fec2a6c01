/*
 * Swaps a button's child Image sprite and RawImage texture between their normal look and the
 * mSprite/mTexture look. Awake caches the normal ones and applies the alternate look to a
 * non-interactable button. SetSelect switches between the two looks and records the state.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Game.UI
{
    public class SelectImage : UIItemWidget
    {
        private bool selected = false;
        private Button bt;
        public Sprite mSprite;
        public Texture mTexture;
        private Texture normalTexture;
        private Sprite normalSprite;

        void Awake()
        {
            bt = this.gameObject.GetComponent<Button>();
            // Without a Button nothing is cached, so the normal sprite and texture stay unset.
            if (bt == null)
                return;

            Image tmp = this.gameObject.GetComponentInChildren<Image>();
            if (tmp != null)
            {
                normalSprite = tmp.sprite;

                if (!bt.interactable && mSprite != null)
                {
                    tmp.sprite = mSprite;
                }
            }

            RawImage tmp2 = this.gameObject.GetComponentInChildren<RawImage>();
            if (tmp2 != null)
            {
                normalTexture = tmp2.texture;

                if (!bt.interactable && mTexture != null)
                {
                    tmp2.texture = mTexture;
                }
            }
        }

        public void SetSelect(bool select)
        {
            // GetComponentInChildren also checks this object and returns the first match, which is
            // the same component Awake cached from.
            Image tmp = this.gameObject.GetComponentInChildren<Image>();
            if (tmp != null)
            {
                if (!select)
                {
                    tmp.sprite = normalSprite;
                }
                else
                    tmp.sprite = mSprite;
            }

            RawImage tmp2 = this.gameObject.GetComponentInChildren<RawImage>();
            if (tmp2 != null)
            {
                if (!select)
                {
                    tmp2.texture = normalTexture;
                }
                else
                    tmp2.texture = mTexture;
            }

            this.selected = select;
        }
    }
}
