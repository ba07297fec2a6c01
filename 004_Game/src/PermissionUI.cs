/*
 * Shows an enabled or disabled marker for the camera check and for PermissionTool.CheckVido, and
 * its button opens the permission settings and then closes the view.
 */
using UnityEngine;
using Game.UI;
using Game.Platform;

public class PermissionUI : View {

    [SerializeField]
    private GameObject cameEnobj;
    [SerializeField]
    private GameObject cameDisObj;
    [SerializeField]
    private GameObject vidEnobj;
    [SerializeField]
    private GameObject vidDisobj;

    bool hasCamePer = true;
    bool hasVidPer = true;

    protected override void CreateImp(object val)
    {
        // Both checks run only here, so the markers don't follow permission changes made while the
        // view is open.
        hasCamePer = PermissionTool.CheckCamera();
        hasVidPer = PermissionTool.CheckVido();

        cameEnobj.SetActive(hasCamePer);
        cameDisObj.SetActive(!hasCamePer);

        vidEnobj.SetActive(hasVidPer);
        vidDisobj.SetActive(!hasVidPer);
    }

    public void OnClickOpenSet()
    {
        PermissionTool.OnOpenPermissSet();
        Close();
    }
}
