/*
 * Loads resources and instances and keeps track of them, so that a screen, a scene or an object
 * can release all it loaded at once. Resources come through _ResourceMgr (a downloaded bundle or
 * the built-in Resources); instances are clones of loaded prefabs. ResourceMgr is the set shared
 * by the whole client; a scene load takes over what it holds (FatchAllResource) and clears it once
 * the new scene is in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The state of one load and the object it produced; async instance calls return it.
    /// </summary>
    public class BaseLoadInfo
    {
        public enum LoadState
        {
            Loding,
            Loaded,
            Failed,
        }

        /// <summary>
        /// Starts as Loding; the async instance calls in ResourceSet set it straight to Loaded or
        /// Failed.
        /// </summary>
        public LoadState loadState = LoadState.Loding;
        public Object resObject;

        public Object GetResObject()
        {
            return resObject;
        }
    }

    public class ResourceSet
    {
        public delegate void OnLoadResEnd(ResourceInfo info);
        public delegate void OnObjectLoadEnd(Object obj);
        public delegate void OnGameObjectLoadEnd(GameObject obj);

        /// <summary>
        /// Wraps the load info; resObject is read through from it on each access, not copied.
        /// </summary>
        public class ResourceInfo
        {
            public BaseLoadInfo internalLoadInfo;

            public Object resObject { get { return internalLoadInfo.resObject; } }

            public Object GetResObject()
            {
                return internalLoadInfo.resObject;
            }
        }

        /// <summary>
        /// Everything this set loaded, kept so the whole set can be released at once; clearing the
        /// list doesn't unload anything here.
        /// </summary>
        protected List<ResourceInfo> mResources = new List<ResourceInfo>();
        /// <summary>
        /// Clones made through this set; ClearAllInstanceAndResource destroys each one.
        /// </summary>
        protected List<Object> mInstances = new List<Object>();

        public ResourceInfo AddResourceEx(string res)
        {
            // When _ResourceMgr gives no load info, nothing is recorded and callers get null.
            BaseLoadInfo load = _ResourceMgr.singleton.ResourceLoad(res);
            if (load == null)
                return null;
            ResourceInfo info = new ResourceInfo() { internalLoadInfo = load };
            mResources.Add(info);
            return info;
        }

        public Object AddResource(string res)
        {
            ResourceInfo info = AddResourceEx(res);
            // Gives null when the load fails, and also when the loaded info holds no object.
            return info == null ? null : info.resObject;
        }

        // Resources load at once here; the end is still told through the callback.
        public ResourceInfo AddResourceAsync(string res, OnLoadResEnd onLoadEnd)
        {
            ResourceInfo info = AddResourceEx(res);
            // The callback runs before this method returns, and gets null if the load failed.
            if (onLoadEnd != null)
                onLoadEnd(info);
            return info;
        }

        public void DeleteResource(ResourceInfo info)
        {
            // Only stops tracking the info; nothing is unloaded here.
            mResources.Remove(info);
        }

        public Object AddInstance(string res)
        {
            return AddGameInstanceAsSubObject(res, null);
        }

        public BaseLoadInfo AddInstanceAsync(string res, OnObjectLoadEnd onLoadEnd)
        {
            GameObject go = AddGameInstanceAsSubObject(res, null);
            if (onLoadEnd != null)
                onLoadEnd(go);
            // The callback has already run by now. The state is Loaded when a clone exists and
            // Failed otherwise.
            return new BaseLoadInfo() { resObject = go, loadState = go ? BaseLoadInfo.LoadState.Loaded : BaseLoadInfo.LoadState.Failed };
        }

        public GameObject AddGameInstance(string res, Vector3 pos, Quaternion rot)
        {
            // The prefab stays recorded in mResources even when it isn't a GameObject; in that
            // case the cast gives null and no clone is made.
            GameObject prefab = AddResource(res) as GameObject;
            if (prefab == null)
                return null;
            // The clone is tracked so the set can destroy it later.
            GameObject go = Object.Instantiate(prefab, pos, rot) as GameObject;
            mInstances.Add(go);
            return go;
        }

        public GameObject AddGameInstanceAsSubObject(string res)
        {
            return AddGameInstanceAsSubObject(res, null);
        }

        public GameObject AddGameInstanceAsSubObject(string res, Transform parent)
        {
            GameObject go = AddGameInstance(res, Vector3.zero, Quaternion.identity);
            // SetParent keeps the world position, so the clone stays at the world origin rather
            // than at the parent's position.
            if (go != null && parent != null)
                go.transform.SetParent(parent);
            return go;
        }

        public BaseLoadInfo AddGameInstanceAsSubObjectAsync(string res, Transform parent, OnGameObjectLoadEnd onLoadEnd)
        {
            GameObject go = AddGameInstanceAsSubObject(res, parent);
            if (onLoadEnd != null)
                onLoadEnd(go);
            return new BaseLoadInfo() { resObject = go, loadState = go ? BaseLoadInfo.LoadState.Loaded : BaseLoadInfo.LoadState.Failed };
        }

        // A copy of a template object of the screen, placed under parent.
        public GameObject CreatItemAtParent(GameObject template, Transform parent)
        {
            GameObject go = Object.Instantiate(template) as GameObject;
            // Placed under parent and switched on, even if the template was inactive.
            go.transform.SetParent(parent);
            go.SetActive(true);
            mInstances.Add(go);
            return go;
        }

        public void LoadImage(RawImage img, string path)
        {
            // With no image or no path nothing is loaded or tracked.
            if (img == null || string.IsNullOrEmpty(path))
                return;
            ResourceInfo info = AddResourceEx(path);
            // A failed load leaves the texture unchanged; a resource that isn't a Texture sets it
            // to null.
            if (info != null)
                img.texture = info.resObject as Texture;
        }

        public bool DeleteInstance(Object obj, bool immediate = false)
        {
            // Objects this set didn't create give false and are left alive.
            if (!mInstances.Remove(obj))
                return false;
            // Unity destroys the object at the end of the frame, not at once.
            Object.Destroy(obj);
            return true;
        }

        public void ClearAllInstanceAndResource()
        {
            foreach (Object obj in mInstances)
            {
                // Skips clones that were already destroyed elsewhere, which Unity's object check
                // reads as false.
                if (obj)
                    Object.Destroy(obj);
            }
            mInstances.Clear();
            mResources.Clear();
        }

        public void ClearInstanceAndResource()
        {
            ClearAllInstanceAndResource();
        }

        public void Destroy()
        {
            ClearAllInstanceAndResource();
        }

        internal void Take(ResourceSet other)
        {
            // Moves rather than copies: other is emptied afterwards, so the two sets can't both
            // destroy the same clone.
            mResources.AddRange(other.mResources);
            mInstances.AddRange(other.mInstances);
            other.mResources.Clear();
            other.mInstances.Clear();
        }
    }

    /// <summary>
    /// The set shared by the whole client. The last one constructed becomes the singleton.
    /// </summary>
    public class ResourceMgr : ResourceSet, ISingleton
    {
        static ResourceMgr s_singleton;

        public ResourceMgr()
        {
            s_singleton = this;
        }

        public static ResourceMgr singleton { get { return s_singleton; } }

        /// <summary>
        /// Drops only the static reference; the objects it holds stay loaded.
        /// </summary>
        public void ClearSingleton()
        {
            s_singleton = null;
        }

        public GameObject AddGameInstance(string res)
        {
            return AddGameInstanceAsSubObject(res, null);
        }

        // Hands what this set holds over to a new set, which the caller clears when it is done.
        public ResourceSet FatchAllResource()
        {
            // Example: if this set held 3 clones and 5 resources, the returned set holds those 3
            // and 5 and ResourceMgr is left empty.
            ResourceSet set = new ResourceSet();
            set.Take(this);
            return set;
        }
    }
}
