/*
 * Greys out a UI graphic by swapping in a grayscale material, and keeps that state in step with a
 * Button on the same object every frame, inverted when isOpposite is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
public class DisableImage : MonoBehaviour {
    /// <summary>
    /// Loads the grayscale material on first use and caches it; if loading fails it stays null, so
    /// the next access tries again.
    /// </summary>
    Material mat
    {
        get
        {
            if (!mMat)
            {
                BaseLoadInfo res = Singleton<_ResourceMgr>.singleton.ResourceLoad("Shader/UIGrayScaleMat");
                if (res != null)
                {
                    mMat = res.GetResObject() as Material;
                }
            }
            return mMat;
        }
    }
    private Material mMat;
    private bool lastGray;

    //取反
    public bool isOpposite = false;
    private Button bt;

    void Awake()
    {
        bt = GetComponent<Button>();
        if (bt)
        {
            SetGray(!bt.interactable);
        }
    }
    public void SetGray(bool bGray)
    {
        MaskableGraphic mg = GetComponent<MaskableGraphic>();
        if (mg)
        {
            if (bGray)
                mg.material = mat;
            else
            {
                mg.material = null;
            }
        }
        lastGray = bGray;
    }

    void Update()
    {
        if (bt)
        {
            bool isCheck = (isOpposite == true) ? bt.interactable : !bt.interactable;
            // Comparing with lastGray means SetGray, with its GetComponent call, only runs when
            // the state actually changes.
            if(lastGray != isCheck)
                SetGray(isCheck);
        }
    }
}
}
