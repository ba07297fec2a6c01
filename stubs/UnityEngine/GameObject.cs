/*
 * Stands in for Unity's GameObject: a name, an active flag, a Transform and a list of components.
 * A new GameObject is live (in the scene); the prefabs Resources.Load builds are not, until
 * Instantiate clones them. Components added to a live, active object get Awake and OnEnable at
 * once; those of an inactive one when it becomes active.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static readonly List<GameObject> sLive = new List<GameObject>();
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mLive, mDontDestroy;
        internal Dictionary<string, int> mCounts = new Dictionary<string, int>();
        internal List<string[]> mParts = new List<string[]>();
        bool mActiveSelf = true;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            Attach(new RectTransform());
            if (live) GoLive();
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)mComponents[0]; } }
        public int layer { get; set; }
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (mLive && c is MonoBehaviour mb) mb.GoLive(activeInHierarchy);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.mGameObject = this;
            mComponents.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return mComponents.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return mComponents.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>()
        {
            return activeInHierarchy ? GetComponentsInChildren<T>().FirstOrDefault() : default(T);
        }

        // As Unity: the object it is called on is always searched, a child by its own active state
        // unless includeInactive.
        internal T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return mComponents.OfType<T>().Concat(transform.mChildren.ToArray().Where(t => includeInactive || t.gameObject.activeSelf)
                .SelectMany(t => t.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            if (mLive && was != activeInHierarchy) ActiveChanged(!was);
        }

        void ActiveChanged(bool active)
        {
            foreach (MonoBehaviour mb in mComponents.OfType<MonoBehaviour>().ToArray())
                mb.ActiveChanged(active);
            foreach (Transform t in transform.mChildren.ToArray())
                if (t.gameObject.mActiveSelf) t.gameObject.ActiveChanged(active);
        }

        // Puts a built tree into the scene: registers it and wakes its components.
        internal void GoLive()
        {
            mLive = true;
            sLive.Add(this);
            foreach (MonoBehaviour mb in mComponents.OfType<MonoBehaviour>().ToArray())
                mb.GoLive(activeInHierarchy);
            foreach (Transform t in transform.mChildren.ToArray())
                t.gameObject.GoLive();
        }

        internal void DestroyNow()
        {
            if (mDestroyed) return;
            mDestroyed = true;
            foreach (Component c in mComponents.Skip(1).ToArray())
                c.DestroyNow();
            foreach (Transform t in transform.mChildren.ToArray())
                t.gameObject.DestroyNow();
            transform.SetParent(null);
            transform.mDestroyed = true;
            sLive.Remove(this);
        }

        // What UnitySendMessage does: calls the method on each script of the object.
        public void SendMessage(string methodName, object value)
        {
            bool found = false;
            foreach (MonoBehaviour mb in mComponents.OfType<MonoBehaviour>().ToArray())
                found |= mb.Call(methodName, value);
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Finds an active live object by name.
        public static GameObject Find(string name)
        {
            return sLive.ToArray().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}
