/*
 * Renders one entry in the area list and records the player's choice. Init shows either a gated
 * layout, enabled by the player's complain value against isPrison, or a level layout. It then
 * highlights the entry if it is the current area: the stored areaid after a manual choice,
 * otherwise what GetAreaLegalAreaId computes. OnClickItem stores the choice, notifies the server
 * and other windows, and closes AreaUI.
 */
using Game.UI;
using Game;
using UnityEngine.UI;
using  UnityEngine;
public class AreaItem : UIItemWidget
{
    [SerializeField]
    Text txtName;
    [SerializeField]
    Text txtStage;
    [SerializeField]
    GameObject enableObj;
    [SerializeField]
    GameObject disObj;
    [SerializeField]
    GameObject lockobj;
    [SerializeField]
    Text lockTxtName;
    [SerializeField]
    GameObject levelStage;
    ServerListSysData curItem;

    public void Init(ServerListSysData area_s)
    {
        curItem = area_s;
        txtName.text = area_s.name;
        // An isPrison value other than -1 marks a gated entry: only the lock object shows, and its
        // button works once complain reaches that value.
        if(area_s.isPrison!=-1)
        {
            txtStage.gameObject.SetActive(false);
            lockobj.SetActive(true);
            enableObj.SetActive(false);
            disObj.SetActive(false);
            if(Player.Me.data.baseInfo.complain>=area_s.isPrison)
            {
                lockobj.GetComponent<Button>().interactable=true;
            }
            else
            {
                lockobj.GetComponent<Button>().interactable=false;
            }
            
        }
        else
        {
            txtStage.gameObject.SetActive(true);
            lockobj.SetActive(false);
            // needLevel must be positive to count as reached, so 0 or -1 falls to the locked
            // branch.
            if(Player.Me.data.baseInfo.level>=area_s.needLevel&&area_s.needLevel>0)
            {
                lockobj.SetActive(false);
                txtStage.text = Singleton<ClientString>.singleton.GetClientString(31020);
            }        
            else
            {
                txtStage.text = Singleton<ClientString>.singleton.GetClientString(31021,area_s.needLevel);
                lockobj.SetActive(true);
                lockTxtName.text = txtName.text;
                // With needLevel -1 there is no level to display, so the level part of the lock is
                // hidden.
                if(area_s.needLevel==-1)
                {
                    levelStage.SetActive(false);
                }   
                else
                {
                    levelStage.SetActive(true);
                }
            }
            int id = -1;
            if(!Player.Me.data.manual)
            {
                id = GetAreaLegalAreaId(Player.Me.data.baseInfo.level,Player.Me.data.baseInfo.complain);
            }
            else
            {
                id = Player.Me.data.areaid;
            }
            if(id==curItem.id)
            { 
                disObj.SetActive(false);
                enableObj.SetActive(true);
            }
            else
            {
                disObj.SetActive(true);
                enableObj.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Picks the highest defaultLevel not above nLevel, later entries winning ties. Example: nLevel
    /// 30 with 10, 25 and 40 returns the 25 entry; returns -1 if none qualifies.
    /// </summary>
    public static int GetAreaLegalAreaId(int nLevel,int ncomplain)
    {
        int id = -1;
        int defaultLevel = -1;
        foreach(var list in Player.Me.data.serverListData.Values)
        foreach(var one in list)
        {
            if(one.isPrison != -1 && ncomplain >=one.isPrison)
            {
                continue;
            }
            if(defaultLevel <=one.defaultLevel && nLevel >= one.defaultLevel)
            {
                defaultLevel = one.defaultLevel;
                id = one.id;
            }
        }
        return id;
    }
    public void OnClickItem()
    {
        Player.Me.data.areaid= curItem.id;
        // manual makes Init use areaid instead of recomputing the automatic choice.
        Player.Me.data.manual = true;
        Player.Me.SendR("SetArea",curItem.id);
        UIMgr.singleton.BoradCast("SelectAreaId",curItem.id);
        Window ui = UIMgr.singleton.Find("AreaUI");
        if(ui !=null)
        {
            ui.Close();
        }
        
    }
}
