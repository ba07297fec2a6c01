/*
 * Activates the assigned WeiXin object on Awake; with none assigned it does nothing.
 */
using UnityEngine;
using Game.UI;

namespace Game
{
    public class TestWeiXin : MonoBehaviour
    {
        public GameObject WeiXin;

        void Awake()
        {
            if (!WeiXin)
            {
                return;
            }
            WeiXin.SetActive(true);
        }
    }
}
