/*
 * Base for battle characters: adds a battle group, a command set updated every frame, and helpers
 * that instantiate the character model and attach effect prefabs in the scene.
 */
using Game.Battles.Datas;
using Game.Commands;
using UnityEngine;

namespace Game.Battles.Objects
{
    public abstract class Character : BaseObject
    {
        public eBattleGroup battleGroup = eBattleGroup.Right;

        public Invoker invoker = new Invoker();

        public CommandSet commandSet = new CommandSet(null);

        protected Character()
        {
        }

        public enum eBattleGroup
        {
            Left = 0,
            Right = 1,
        }
        public enum eLiveState
        {
            Live,
            Deading,
            Dead
        }

        /// <summary>
        /// Lets code write if (character) to test for an object that exists and has not been
        /// destroyed; a plain null check still passes for a destroyed one.
        /// </summary>
        public static implicit operator bool(Character exists)
        {
            return (exists != null && !exists.hasDestroy);
        }
        protected bool CreateModel(string name, Vector3 pos, Quaternion rot)
        {
            var obj = scene.resourceSet.AddGameInstance(name, pos, rot);
            if (obj == null)
                return false;
            // Setting up to world up discards any tilt in rot and keeps the model upright; scene
            // must already be set by NotifyScene.
            obj.transform.up = Vector3.up;
            obj.transform.parent = scene.objRoot;
            rootTrans = obj.transform;
            return true;
        }

        public override bool Create(ObjectBattleAsyncData _data)
        {
            if (!base.Create(_data))
                return false;
            return true;
        }

        public virtual void FixedUpdate()
        {
        }

        public override void Update(FrameTimer ft)
        {
            base.Update(ft);
            commandSet.Update(ft);
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public GameObject AddEffect(string prefab_name, Transform parent_trans, bool isChild, float scale)
        {
            if (string.IsNullOrEmpty(prefab_name))
                return null;
            GameObject obj = ResourceMgr.singleton.AddGameInstanceAsSubObject(prefab_name, parent_trans);
            if (obj == null)
                return null;
            if (!isChild)
            {
                // When isChild is false the effect is moved under the scene root, so it no longer
                // follows parent_trans.
                obj.transform.parent = scene.root.transform;
            }
            // Scale multiplies the current local scale, e.g. (1,1,1) with scale 2 becomes (2,2,2).
            obj.transform.localScale *= scale;
            return obj;
        }
        public void RemoveEffect(GameObject obj)
        {
            if (ResourceMgr.singleton != null)
            {
                ResourceMgr.singleton.DeleteInstance(obj, false);
            }
        }
    }
}
