/*
 * Join-room dialog that reads a numeric room id and a password, sends them in a JoinRoom request,
 * and leaves the window open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class FindRoomUI : View
    {
        public Text name_txt;
        public Text code_txt;
        public InputField name_input;
        public InputField pwd_input;

        void Start()
        {

        }
        void Update()
        {

        }

        public void RoomNumEnd()
        {
            // Moves focus to the password field once the room number has been entered.
            pwd_input.ActivateInputField();
        }

        protected override void CreateImp(object val)
        {
            name_input.ActivateInputField();
        }

        public void OnConfirmClick()
        {
            int id;
            // A non-numeric id shows a message box and sends nothing.
            if (int.TryParse(name_input.text, out id) == false)
            {
                MessageBoxMgr.singleton.ShowSimpleMsgbox(6, false);
                return;
            }
            Player.Me.SendR("JoinRoom", id, pwd_input.text);

        }

        public void OnCancelClick()
        {
            UIMgr.singleton.Close(window);
        }
    }
}
