/*
 * Loads a Unity scene by resource path, first loading its asset bundles when the resource item is
 * a downloaded one. The caller enumerates LoadAsync as a coroutine. OnProLoad fires just before
 * the scene load starts and OnLoadEnd after it, with the bundles released in between.
 */
using System.IO;

namespace Game.Battles.Scenes
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class AsyncLoadSceneHelper
    {
        private string scenePath;
        List<AssetBundleRes> mAssessBundles;

        public AsyncLoadSceneHelper(string _sceneName)
        {
            scenePath = _sceneName;
        }

        public event DelegateT OnProLoad;

        public event DelegateT OnLoadEnd;

        public IEnumerable LoadAsync()
        {
            string SceneName = scenePath;
            // A path with no resource item is used as the scene name itself, and no bundles are
            // loaded.
            ResourceItem item = Singleton<_ResourceMgr>.singleton.FindResourceItem(scenePath);
            if (item != null)
            {
                mAssessBundles = new List<AssetBundleRes>();
                // The scene name is the asset's file name without extension, e.g.
                // "Scenes/Battle.unity" gives "Battle".
                SceneName = Path.GetFileNameWithoutExtension(item.assetFullName);
                if (item.isDonwload)
                {
                    foreach (var d in item.bundle.depends)
                    {
                        mAssessBundles.Add(Singleton<_ResourceMgr>.singleton.assetBundleMgr.Create(d));
                        MyLog.Log("Load Asset Bundle:{0}", d.data.name);
                    }
                    string path = "file:///" + Singleton<_ResourceMgr>.singleton.ProductBundlePathByAssetBundle(item.bundle.data);
                    MyLog.Log("www path:{0}", path);
                    WWW www = new WWW(path);
                    yield return www;
                    AssetBundle bundle = www.assetBundle;
                    www.Dispose();
                    MyLog.Log("www path assetBundle end");
                    mAssessBundles.Add(Singleton<_ResourceMgr>.singleton.assetBundleMgr.Create(item.bundle, bundle));
                }
            }
            if (OnProLoad != null)
                OnProLoad();

            yield return SceneManager.LoadSceneAsync(SceneName);

            // Bundles are kept until the scene load has finished and only then released.
            Release();
            if (OnLoadEnd != null)
                OnLoadEnd();
        }

        void Release()
        {
            // The null check makes a second call do nothing.
            if (mAssessBundles == null)
                return;
            foreach (var _a in mAssessBundles)
                Singleton<_ResourceMgr>.singleton.assetBundleMgr.Release(_a);
            mAssessBundles = null;
        }
    }
}
