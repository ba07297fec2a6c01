/*
 * Drives one row of the streamer list. init fills the labels from an AnchorInfo, requests the icon
 * over the network and sets the state text, and the row's buttons call support, enterGame and
 * ShowAnchorInfo. support asks the owning AnchorUI whether the local player is a listed streamer.
 * If not, it asks for confirmation, sends SupportAnchor, and has AnchorUI switch every row to its
 * post-support layout through OnFinishBinding. Start makes the same switch for rows created when
 * the player has already supported someone.
 */
using System;
using UnityEngine;
using Game.UI;
using UnityEngine.UI;
using Game.Tables;

namespace Game
{
public class AnchorItemUI : View
{
    public RawImage image;
    public Text anchor_name;
    public Text anchor_id;
    public Text anchor_count;
    public Text support_text;
    public Text enter_game_text;
    public Button enter_game;
    public GameObject binding;
    public GameObject anchor_state;
    public const int anchor_width = 256;
    public const int anchor_height = 256;
    public static string url_root { get { return GameConfig.singleton.config.AnchorIconUrl; } }
    /// <summary>
    /// Taken from info.playerID. It is the payload for both the support request and the player info
    /// request.
    /// </summary>
    Guid anchorPlayerID;
    AnchorInfo _anchorInfo;
	// Use this for initialization
    public void init(AnchorInfo info)
    {
        this.support_text.text = Singleton<ClientString>.singleton.GetClientString((int)eClientString.text_32006);
        this.enter_game_text.text = Singleton<ClientString>.singleton.GetClientString((int)eClientString.text_32007);

        _anchorInfo = info;
        // Passes the icon name, url_root and the 256x256 size to the helper that fills the
        // RawImage.
        Resource360StoreHelper.GetTextureNet(image, info.anchorIcon , url_root, anchor_width, anchor_height);
        this.anchor_name.text = info.anchorName;
        this.anchor_name.text = info.anchorName;
        this.anchor_id.text = Singleton<ClientString>.singleton.GetClientString((int)eClientString.text_32000) + info.anchorID;
        this.anchor_count.text = Singleton<ClientString>.singleton.GetClientString((int)eClientString.text_32001) + info.gameName;
        this.anchorPlayerID = info.playerID;

        // Only the Confirming state also enables the Animator. The other states set text only, and
        // any other value leaves the state text untouched.
        if (info.state == (int)eAnchorState.Confirming)
        {
            this.anchor_state.GetComponent<Text>().text = Singleton<ClientString>.singleton.GetClientString((int)eClientString.text_32002);
            this.anchor_state.GetComponent<Animator>().enabled = true;
        }
        else if (info.state == (int)eAnchorState.Signing)
        {
            this.anchor_state.GetComponent<Text>().text = Singleton<ClientString>.singleton.GetClientString((int)eClientString.text_32003);
        }
        else if (info.state == (int)eAnchorState.Live)
        {
            this.anchor_state.GetComponent<Text>().text = Singleton<ClientString>.singleton.GetClientString((int)eClientString.text_32004);
        }
        else if (info.state == (int)eAnchorState.Free)
        {
            this.anchor_state.GetComponent<Text>().text = Singleton<ClientString>.singleton.GetClientString((int)eClientString.text_32005);
        }
    }
    public void CheckIsAnchor()
    {
    }
    public void support()
    {
        // checkIsAnchor is true when the local player's guid appears in the screen's streamer
        // list.
        if(Singleton<UIMgr>.singleton.FindView<AnchorUI>().checkIsAnchor())
        {
            //不能给自己支持
            MessgeBoxRequest _mbr = new MessgeBoxRequest((int)MessageBoxType.btn_text_43, true);
            Singleton<MessageBoxMgr>.singleton.Open(_mbr);
        }
        else
        {
            MessgeBoxRequest _mbr = new MessgeBoxRequest((int)MessageBoxType.btn_text_42, true);
            
            // Only the OK button sends the request. Any other button event does nothing.
            _mbr.MessageBoxEvent += (MessgeBoxRequest.eEvent _event) =>
            {
                if (_event == MessgeBoxRequest.eEvent.eEventOK)
                {
                    Player.Me.Send("SupportAnchor", anchorPlayerID);
                    // After sending, every row in the list switches layout, not just this one.
                    Singleton<UIMgr>.singleton.FindView<AnchorUI>().ChangeItemList();
                }
            };
            Singleton<MessageBoxMgr>.singleton.Open(_mbr);
        }
    }
    public void OnFinishBinding()
    {
        binding.SetActive(false);
        this.enter_game.gameObject.SetActive(true);

        // The enter button stays interactable only for a streamer in the Confirming state.
        if (_anchorInfo.state != (int)eAnchorState.Confirming)
        {
            this.enter_game.interactable = false;
        }
    }
    public void enterGame()
    {
        // The room key is sent as a string.
        Player.Me.SendR("JoinRoom", _anchorInfo.roomID, _anchorInfo.roomKey.ToString());
    }
    public void ShowAnchorInfo()
    {
        Player.Me.SendToWorld("GetChatPlayerInfo", anchorPlayerID);
    }
    void Start()
    {
        // HaveSupport is set in AnchorUI.CreateImp before the rows are instantiated, so it is
        // already decided when Start runs.
        if (Singleton<UIMgr>.singleton.FindView<AnchorUI>().HaveSupport )
        {
            OnFinishBinding();
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}

}
