/*
 * View whose rootTrans is the parent that TipMgr creates tip items under.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Game.UI
{
    public class TipUI : View
    {
        public Transform rootTrans;

    }
}
