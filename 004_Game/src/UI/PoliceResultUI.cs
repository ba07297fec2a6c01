/*
 * Result popup that shows either one seat's portrait and number, or only the message, and hides
 * itself on click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class PoliceResultUI : MonoBehaviour
    {
        public RawImage mid_icon;
        public Text mid_text;
        public GameObject player_icon;

        public Text out_text;

        public PoliceResultUI()
        {
        }

        public void AddMiddleIcon(int _pos, Texture _icon, int string_id)
        {
            mid_icon.texture = _icon;
            mid_text.text = _pos.ToString();

            // Unlike PlayerResultUI, the raw seat number goes to the template, followed by an
            // empty second argument.
            out_text.text = Singleton<ClientString>.singleton.GetClientString(string_id, _pos, string.Empty);
            
            player_icon.SetActive(true);
        }

        public void NoIcon(int string_id)
        {
            out_text.text = Singleton<ClientString>.singleton.GetClientString(string_id);

            // The previous texture and seat text stay on the hidden portrait.
            player_icon.SetActive(false);
        }

        public void OnClick()
        {
            this.gameObject.SetActive(false);
        }
    }
}
