/*
 * Shows the card image for group 1 or 2 and closes its own window after five seconds, counted down
 * in Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class CheckUI : View
    {
        public RawImage role_icon;
        /// <summary>
        /// Seconds left before the window closes itself; counting stops once it reaches zero.
        /// </summary>
        float time = 5.0f;

        void Start()
        {
        }

        void Update()
        {
            if (time > 0)
            {
                time -= Time.deltaTime;
                if (time <= 0)
                {
                    Singleton<UIMgr>.singleton.Close(window);
                }
            }
        }

        protected override void CreateImp(object val)
        {
            // The create argument must be a boxed int or the cast throws; group values other than
            // 1 and 2 show no card image.
            int group = (int)val;
            if (group == 1)
            {
                resources.LoadImage(role_icon, "Image/RoleCard/haoren");
            } 
            else if(group == 2)
            {
                resources.LoadImage(role_icon, "Image/RoleCard/langren");
            }
        }
    }
}
