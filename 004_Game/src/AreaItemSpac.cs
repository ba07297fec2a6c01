/*
 * List item widget whose Init call writes the given text into its name label.
 */
using Game.Data;
using Game.Platform;
using Game.UI;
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
