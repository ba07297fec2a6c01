/*
 * Stands in for Unity's Object, Component and Behaviour. An object that was destroyed equals null
 * and is false, as in Unity. Destroy only marks the object: it goes at the end of the frame
 * (EngineLoop.Frame), so a loop over children may destroy each of them in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static readonly List<Object> sPendingDestroy = new List<Object>();
        internal bool mDestroyed;
        string mName;

        public virtual string name { get { return mName; } set { mName = value; } }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is Object ob ? this == ob : o == null && mDestroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.mDestroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is Component c)
            {
                GameObject go = Prefab.Clone(c.gameObject);
                return (T)(Object)go.mComponents[c.gameObject.mComponents.IndexOf(c)];
            }
            return (T)(Object)Prefab.Clone(original as GameObject);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T o = Instantiate(original);
            Transform t = o is GameObject go ? go.transform : ((Component)(Object)o).transform;
            t.position = position;
            t.rotation = rotation;
            return o;
        }

        public static void Destroy(Object obj)
        {
            if (obj)
                lock (sPendingDestroy) sPendingDestroy.Add(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        // Destroys what Destroy marked; EngineLoop calls it at the end of each frame.
        internal static void DestroyPending()
        {
            Object[] list;
            lock (sPendingDestroy)
            {
                list = sPendingDestroy.ToArray();
                sPendingDestroy.Clear();
            }
            foreach (Object o in list)
            {
                if (!o) continue;
                // A Transform reaching here is only marked destroyed, so it then equals null while
                // it stays on its GameObject; Unity refuses to destroy a Transform, logs an error
                // and leaves it in place.
                if (o is GameObject go) go.DestroyNow();
                else if (o is Component c && !(c is Transform)) c.DestroyNow();
                else o.mDestroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.mDontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.sLive.ToArray().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.mComponents.OfType<T>()).FirstOrDefault();
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return mGameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return mGameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return mGameObject.GetComponentsInChildren<T>();
        }

        internal virtual void DestroyNow()
        {
            mGameObject.mComponents.Remove(this);
            mDestroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (this is MonoBehaviour mb && mb.mAwake && gameObject.activeInHierarchy)
                    mb.Call(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return mEnabled && gameObject.activeInHierarchy; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
