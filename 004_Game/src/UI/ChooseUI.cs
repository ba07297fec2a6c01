/*
 * Action prompt whose layout comes entirely from one FightUI_TableItem row. Init plays the row's
 * sound and sets logo, hint text, backdrop and title, then ShowBtns picks a middle-only,
 * left/right or no-button layout and dims it if the row asks. The owner subscribes to the button
 * events before the player clicks. Each handler raises its event first, then Close clears the row
 * and the button subscriptions, hides the panel and raises OnClose. SetIcon fills in the chosen
 * target later, and NeedTarget and OkClose read the row's flags while it is open.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Data;

namespace Game.UI
{
    public class ChooseUI : UIItemWidget
    {
        public RawImage logo;
        public RawImage icon;
        public GameObject head_icon;
        public GameObject background;
        public Button left_btn;
        public Button right_btn;
        public GameObject middle_btn;
        public Text left_text;
        public Text right_text;
        public Text middle_text;
        public Text target_text;
        public Text no_target_text;
        public Text title_text;

        public RawImage left_img;
        public RawImage right_img;
        public RawImage middle_img;

        /// <summary>
        /// Null while closed; NeedTarget and OkClose then return false.
        /// </summary>
        public FightUI_TableItem ui_res;

        public delegate void OnBtnClick();
        public event OnBtnClick OnLeftBtnClick;
        public event OnBtnClick OnRightBtnClick;
        public event OnBtnClick OnMiddleBtnClick;
        /// <summary>
        /// Close does not clear OnClose, so its subscribers persist across prompts, unlike the
        /// three button events.
        /// </summary>
        public event OnBtnClick OnClose;

        void Start()
        {
        }

        void Update()
        {
        }

        public void Init(FightUI_TableItem res, bool dead)
        {
            ui_res = res;
            if (ui_res == null)
            {
                return;
            }

            Singleton<AudioManager>.singleton.PlayAudio(ui_res.soundid);

            if(string.IsNullOrEmpty(ui_res.pic))
            {
                logo.gameObject.SetActive(false);
            }
            else
            {
                resources.LoadImage(logo, ui_res.pic);
                logo.gameObject.SetActive(true);
            }

            // With a text id and no head icon, the hint shows at once; with icon == 1 the text
            // waits for SetIcon to format it with the target seat.
            if (ui_res.textid > 0 && ui_res.icon != 1)
            {
                no_target_text.gameObject.SetActive(true);
                target_text.gameObject.SetActive(false);

                no_target_text.text = Singleton<ClientString>.singleton.GetClientString(ui_res.textid);
            }
            else
            {
                target_text.gameObject.SetActive(false);
                no_target_text.gameObject.SetActive(false);
            }

            if(ui_res.cover == 1)
            {
                background.gameObject.SetActive(true);
            }
            else
            {
                background.gameObject.SetActive(false);
            }

            if(ui_res.titleid > 0)
            {
                title_text.text = Singleton<ClientString>.singleton.GetClientString(ui_res.titleid);
            }
            else
            {
                title_text.text = string.Empty;
            }

            // A dead viewer gets the head icon and buttons only when dead_show is 1; otherwise
            // those are left untouched.
            if (dead)
            {
                if (ui_res.dead_show != 1)
                    return;
            }

            head_icon.gameObject.SetActive(ui_res.icon == 1);
            ShowBtns();
        }

        public void EnableRightButton(bool enable)
        {
            if (right_btn)
            {
                right_btn.interactable = enable;
            }
        }

        void ShowBtns()
        {
            // cancel takes precedence over choose, so a row with both shows only the middle
            // button.
            if (ui_res.cancel == 1)
            {
                middle_btn.SetActive(true);
                left_btn.gameObject.SetActive(false);
                right_btn.gameObject.SetActive(false);
            }
            else if (ui_res.choose == 1)
            {
                middle_btn.SetActive(false);
                left_btn.gameObject.SetActive(true);
                right_btn.gameObject.SetActive(true);
            }
            else
            {
                middle_btn.SetActive(false);
                left_btn.gameObject.SetActive(false);
                right_btn.gameObject.SetActive(false);
            }

            // Rows with confirm == 1 start with the right button disabled until EnableRightButton
            // turns it on.
            if(ui_res.confirm == 1)
            {
                right_btn.interactable = false;
            }
            else
            {
                right_btn.interactable = true;
            }

            // All three labels are set, even for buttons that are hidden.
            left_text.text = Singleton<ClientString>.singleton.GetClientString(ui_res.left_text);
            right_text.text = Singleton<ClientString>.singleton.GetClientString(ui_res.right_text);
            middle_text.text = Singleton<ClientString>.singleton.GetClientString(ui_res.middle_text);

            // An empty image path keeps the button's previous image.
            if (!string.IsNullOrEmpty(ui_res.left_img))
            {
                resources.LoadImage(left_img, ui_res.left_img);
            }

            if (!string.IsNullOrEmpty(ui_res.right_img))
            {
                resources.LoadImage(right_img, ui_res.right_img);
            }

            if (!string.IsNullOrEmpty(ui_res.middle_img))
            {
                resources.LoadImage(middle_img, ui_res.middle_img);
            }

            // alpha == 1 draws images and labels at half opacity; any other value restores full
            // opacity, so a dimmed prompt doesn't carry over to the next one.
            if(ui_res.alpha == 1)
            {
                var alpha = new Color(1, 1, 1, 0.5f);
                left_img.color = alpha;
                right_img.color = alpha;
                middle_img.color = alpha;

                left_text.color = alpha;
                right_text.color = alpha;
                middle_text.color = alpha;
            }
            else
            {
                var alpha = new Color(1, 1, 1, 1f);
                left_img.color = alpha;
                right_img.color = alpha;
                middle_img.color = alpha;

                left_text.color = alpha;
                right_text.color = alpha;
                middle_text.color = alpha;
            }
        }

        /// <summary>
        /// Needs a row already set by Init, since it reads ui_res. The target text, for example for
        /// seat 3, is formatted into the row's text only for a positive seat; otherwise only the
        /// portrait changes.
        /// </summary>
        public void SetIcon(PlayerInfo info, int pos)
        {
            Resource360StoreHelper.GetIconTexure(icon, info.icon_id, info.customIcon);
            if (ui_res.textid > 0 && pos > 0)
            {
                target_text.text = Singleton<ClientString>.singleton.GetClientString(ui_res.textid, pos);
                target_text.gameObject.SetActive(true);
                no_target_text.gameObject.SetActive(false);
            }
        }

        public bool NeedTarget()
        {
            if (ui_res == null)
            {
                return false;
            }
            return (ui_res.target == 1);
        }

        public bool OkClose()
        {
            if(ui_res == null)
            {
                return false;
            }
            return (ui_res.ok_close == 1);
        }

        public void OnLBtnClick()
        {
            if(OnLeftBtnClick != null)
            {
                OnLeftBtnClick();
            }
            Close();
        }
        /// <summary>
        /// If ok_close is not 1, the prompt stays open with every button hidden and keeps its row
        /// and subscriptions until Close is called.
        /// </summary>
        public void OnRBtnClick()
        {
            if (OnRightBtnClick != null)
            {
                OnRightBtnClick();
            }

            if (ui_res.ok_close == 1)
            {
                Close();
            }
            else
            {
                middle_btn.SetActive(false);
                left_btn.gameObject.SetActive(false);
                right_btn.gameObject.SetActive(false);
            }

            
        }
        public void OnMBtnClick()
        {
            if (OnMiddleBtnClick != null)
            {
                OnMiddleBtnClick();
            }
            Close();
        }

        /// <summary>
        /// Clears ui_res and the button subscriptions before raising OnClose, so an OnClose handler
        /// can call Init again with a new row.
        /// </summary>
        public void Close()
        {
            ui_res = null;
            OnLeftBtnClick = null;
            OnRightBtnClick = null;
            OnMiddleBtnClick = null;

            middle_btn.SetActive(false);
            left_btn.gameObject.SetActive(false);
            right_btn.gameObject.SetActive(false);
            head_icon.gameObject.SetActive(false);

            target_text.gameObject.SetActive(false);
            no_target_text.gameObject.SetActive(false);
            gameObject.SetActive(false);

            if (OnClose != null)
            {
                OnClose();
            }
        }
    }
}
