using Game.CMD;
using Game.Data;
using Game.Platform;
using Game.UI;
using PtcC2S;
using UnityEngine;
using UnityEngine.UI;

public class AreaItemSpac: UIItemWidget
{
    [SerializeField]
    Text txtName;
    public void Init(string text)
    {
        txtName.text = text;
    }
}
