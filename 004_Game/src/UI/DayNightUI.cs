/*
 * Phase banner. For each DayNight_Type, Show either loads a logo image with its backdrop or writes
 * a client-string caption, or both, then makes the widget visible; Close hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class DayNightUI : UIItemWidget
    {
        public RawImage Logo;
        public Text Text;

        /// <summary>
        /// Backdrop that is shown only together with the logo.
        /// </summary>
        public GameObject Back;

        public DayNightUI()
        {
        }

        void Start()
        {
        }
        void Update()
        {
        }
        public void Show(DayNight_Type type)
        {
            switch (type)
            {
                // Transition phases show only a caption, with the logo and backdrop hidden.
                case DayNight_Type.DayNight_ToNight:
                    Logo.gameObject.SetActive(false);
                    Back.gameObject.SetActive(false);
                    Text.text = Singleton<ClientString>.singleton.GetClientString(12015);
                    Text.gameObject.SetActive(true);

                    break;
                // Night shows both logo and caption; the talk, win and lose phases below show only
                // the logo.
                case DayNight_Type.DayNight_InNight:
                    resources.LoadImage(Logo, "Image/MatchIcon/stage02");
                    Logo.gameObject.SetActive(true);
                    Back.gameObject.SetActive(true);
                    Text.text = Singleton<ClientString>.singleton.GetClientString(12001);
                    Text.gameObject.SetActive(true);
                    break;
                case DayNight_Type.DayNight_ToDay:
                    Logo.gameObject.SetActive(false);
                    Back.gameObject.SetActive(false);
                    Text.text = Singleton<ClientString>.singleton.GetClientString(12016);
                    Text.gameObject.SetActive(true);
                    break;
                case DayNight_Type.DayNight_StartTalk:
                    resources.LoadImage(Logo, "Image/MatchIcon/stage11");
                    Logo.gameObject.SetActive(true);
                    Back.gameObject.SetActive(true);
                    Text.gameObject.SetActive(false);
                    break;
                case DayNight_Type.DayNight_Win:
                    resources.LoadImage(Logo, "Image/MatchIcon/stage17");
                    Logo.gameObject.SetActive(true);
                    Back.gameObject.SetActive(true);
                    Text.gameObject.SetActive(false);
                    break;
                case DayNight_Type.DayNight_Lose:
                    resources.LoadImage(Logo, "Image/MatchIcon/stage18");
                    Logo.gameObject.SetActive(true);
                    Back.gameObject.SetActive(true);
                    Text.gameObject.SetActive(false);
                    break;
                // An unlisted type keeps the previous logo and text as they were but still shows
                // the widget.
                default:
                    break;
            }
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

    }
}
