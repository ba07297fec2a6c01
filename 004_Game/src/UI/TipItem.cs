/*
 * One floating tip line. It keeps its own height for stacking, and after disTime seconds asks
 * TipMgr to remove it; ResetTime restarts that timer.
 */
using Invoker;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class TipItem : UIItemWidget
    {
        public float disTime = 2;
        public float height;
        public Text text;
        Image image;
        private IInvoke invoker = null;

        void Awake()
        {
            image = GetComponent<Image>();
            if(image==null)
                return;
            // Height is read from the Image rect so TipMgr can stack items; without an Image the
            // serialized value stays.
            height = image.rectTransform.rect.height;
        }
       
        public void InitUI(string txt)
        {
            if (text != null)
            {
                text.text = txt;
            }
            invoker = GameMain.singleton.invoker.Invoke(disTime, () =>
            {
                // The timer can outlive the object, and Unity's overloaded null check catches a
                // destroyed item.
                if (this == null || transform == null)
                    return;
                TipMgr.singleton.RemoveItem(this);
            });
        }

        public void SetPos(float posY)
        {
            if (this == null || transform == null)
                return;
            Vector3 position = transform.localPosition;
            transform.localPosition = new Vector3(position.x, posY, position.z);
        }

        public void ResetTime()
        {
            // Cancels the pending removal so that only one timer is live.
            if (invoker != null)
            {
                invoker.Cancel();
            }         
            invoker = GameMain.singleton.invoker.Invoke(disTime, () =>
            {
                if (this == null)
                    return;
                TipMgr.singleton.RemoveItem(this);
            });
             
        }
    }
}
