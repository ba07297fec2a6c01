/*
 * Base type for objects placed in a battle scene: it keeps the owning scene, the root transform, a
 * resource set and the ID copied from the creation data. A caller sets the scene with NotifyScene,
 * calls Create, then Update each frame. NotifyDestroy only raises willDestroy, while Destroy sets
 * hasDestroy.
 */
using Game.Battles.Datas;
using Game.Battles.Scenes;
using Game.Commands;
using Game.Messages;
using Game.NetObject;
using UnityEngine;

namespace Game.Battles.Objects
{
    public abstract class BaseObject
    {
        private Game.Battles.Scenes.SceneBase mScene;
        protected Transform mRootTrans;
        public ResourceSet resources = new ResourceSet();
        private int mID;
        private ObjectBattleAsyncData data;
        protected BaseObject()
        {
        }

        public virtual Transform rootTrans
        {
            get
            {
                return mRootTrans;
            }

            protected set
            {
                mRootTrans = value;
            }
        }

        public SceneBase scene
        {
            get
            {
                return mScene;
            }
        }

        public bool willDestroy { get; protected set; }
        public bool hasDestroy { get; protected set; }

        public void NotifyDestroy()
        {
            willDestroy = true;
        }

        public int id
        {
            get
            {
                return mID;
            }
        }

        public void NotifyScene(SceneBase _scene)
        {
            mScene = _scene;
        }

        /// <summary>
        /// 创建一个空物体
        /// </summary>
        /// <returns></returns>
        public virtual bool Create(ObjectBattleAsyncData _data)
        {
            // The data must be non-null, since its id is read at once; the base version always
            // returns true.
            data = _data;
            mID = data.id;
            return true;
        }

        public virtual void Update(FrameTimer ft)
        {
        }

        public virtual void Destroy()
        {
            hasDestroy = true;
        }
    }
}
