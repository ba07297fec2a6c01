/*
 * Hide moves obj back under parent and deactivates it; both fields must be set.
 */
using UnityEngine;
using Game.Messages;
using Game.Data;

namespace Game.UI
{
    public struct RoomInfoHideParm
    {
        public Transform parent;
        public GameObject obj;
        public void Hide()
        {
            obj.transform.parent = parent;
            obj.SetActive(false);
        }
    }
}
