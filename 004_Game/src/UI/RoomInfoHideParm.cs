using UnityEngine;
using Game.Events;
using Game.Messages;
using Game.Data;
using Games;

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
