/*
 * Ties this object's lifetime to a bone Transform: Attach stores the bone, and each Update
 * destroys this GameObject once that bone is gone.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

namespace Game
{
    //skinMeshRenderer.bone
    public class AttachSkinnedObject : MonoBehaviour
    {
        private Transform attackBone;

        public AttachSkinnedObject() { }

        public void Attach(Transform _bone)
        {
            this.attackBone = _bone;
        }

        void _Delete()
        {
            if (this.attackBone)
            {
                this.attackBone = null;
            }
        }

        void Update()
        {
            // Unity's bool test is false for null or destroyed Transforms, so an object never
            // attached is also destroyed on its first Update.
            if (this.attackBone)
            {
            }
            else
            {
                Destroy(base.gameObject);
            }
        }

        public void OnDestroy()
        {
            _Delete();
        }
    }

}
