/*
 * Result popup for one, two or no players. Each method sets out_text from a client string and
 * shows only the matching portrait slots, and a click hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class PlayerResultUI : MonoBehaviour
    {
        public RawImage mid_icon;
        public RawImage left_icon;
        public RawImage right_icon;
        public GameObject mid_player;
        public GameObject left_player;
        public GameObject right_player;
        public Text mid_text;
        public Text left_text;
        public Text right_text;
        public Text out_text;

        public PlayerResultUI()
        {
        }

        public void AddMiddleIcon(int _pos, Texture _icon, int string_id)
        {
            mid_icon.texture = _icon;
            // The seat is first formatted through string 10052, and that result is passed into
            // string_id, so the template receives a ready-made seat label.
            out_text.text = Singleton<ClientString>.singleton.GetClientString(string_id, Singleton<ClientString>.singleton.GetClientString(10052, _pos));

            mid_text.text = _pos.ToString();

            mid_player.SetActive(true);
            left_player.SetActive(false);
            right_player.SetActive(false);
        }

        public void AddTwoIcon(int _pos1, Texture _icon1, int _pos2, Texture _icon2, int string_id)
        {
            left_icon.texture = _icon1;
            left_text.text = _pos1.ToString();

            right_icon.texture = _icon2;
            right_text.text = _pos2.ToString();

            // Each of the two seats is formatted with the same string and the results are joined
            // by " , "; seats 2 and 5 give two labels separated by a comma before going into
            // string_id.
            out_text.text = Singleton<ClientString>.singleton.GetClientString(string_id, Singleton<ClientString>.singleton.GetClientString(10052, _pos1) + " , " +
                Singleton<ClientString>.singleton.GetClientString(10052, _pos2));

            mid_player.SetActive(false);
            left_player.SetActive(true);
            right_player.SetActive(true);
        }

        /// <summary>
        /// The previous textures and seat texts remain on the hidden slots.
        /// </summary>
        public void NoIcon(int string_id)
        {
            out_text.text = Singleton<ClientString>.singleton.GetClientString(string_id);

            mid_player.SetActive(false);
            left_player.SetActive(false);
            right_player.SetActive(false);
        }

        public void OnClick()
        {
            this.gameObject.SetActive(false);
        }
    }
}
