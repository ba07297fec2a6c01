/*
 * Knows where downloaded resource bundles live and which resource each holds. Bundles of a big
 * version sit under bundleRootPath/<big version>/<resource version>/; Init takes the bundle list
 * (AllFileList.xml) of the version in use. ResourceLoad gives a resource from the built-in
 * Resources; AsyncLoadSceneHelper loads a downloaded scene's bundles through assetBundleMgr.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game
{
    public class AssetBundleItem
    {
        public AssetBundleData data;
        public List<AssetBundleItem> depends = new List<AssetBundleItem>();
    }

    public class ResourceItem
    {
        public string assetFullName;
        public bool isDonwload;
        public AssetBundleItem bundle;
    }

    // A loaded bundle shared by the loads that need it; unloaded when the last one lets it go.
    public class AssetBundleRes
    {
        int mRef;
        AssetBundle mBundle;

        public AssetBundleItem resItem { get; private set; }

        public bool noUse { get { return mRef <= 0; } }

        public static AssetBundleRes Create(AssetBundleItem item, AssetBundle bundle)
        {
            return new AssetBundleRes() { resItem = item, mBundle = bundle, mRef = 1 };
        }

        public void AddRef()
        {
            ++mRef;
        }

        public void SubRef()
        {
            --mRef;
        }

        public void Destroy()
        {
            if (mBundle)
                Object.Destroy(mBundle);
            mBundle = null;
        }
    }

    public class _ResourceMgr : Singleton<_ResourceMgr>
    {
        string mBigVersionName;
        Dictionary<string, ResourceItem> mItems = new Dictionary<string, ResourceItem>();
        AssetBundleMgr mAssetBundleMgr = new AssetBundleMgr();

        public _ResourceMgr(string bigVersionName)
        {
            mBigVersionName = bigVersionName;
        }

        public AssetBundleMgr assetBundleMgr { get { return mAssetBundleMgr; } }

        public string bundleRootPath { get { return Application.persistentDataPath + "/bundles/"; } }

        public void SetBigVersionName(string bigVersionName)
        {
            mBigVersionName = bigVersionName;
        }

        public string ProductBundlePathByVersion(string version)
        {
            return bundleRootPath + mBigVersionName + "/" + version + "/";
        }

        public string ProductBundlePathByAssetBundle(AssetBundleData data)
        {
            return ProductBundlePathByVersion(data.ver) + data.name + AssetBundleDatas.cBundleExtension;
        }

        public static string GetPlatformName()
        {
            return Application.platform == RuntimePlatform.Android ? "Android" : "Windows";
        }

        // Each asset of the list is known by its path without extension.
        public void Init(AssetBundleDatas info)
        {
            mItems.Clear();
            Dictionary<int, AssetBundleItem> bundles = new Dictionary<int, AssetBundleItem>();
            foreach (var data in info.bundles)
                bundles[data.id] = new AssetBundleItem() { data = data };
            foreach (var bundle in bundles.Values)
            {
                foreach (int id in bundle.data.depends)
                    bundle.depends.Add(bundles[id]);
                foreach (string asset in bundle.data.Assets)
                    mItems[Path.ChangeExtension(asset, null)] = new ResourceItem() { assetFullName = asset, isDonwload = bundle.data.download, bundle = bundle };
            }
        }

        public ResourceItem FindResourceItem(string path)
        {
            ResourceItem item;
            mItems.TryGetValue(path, out item);
            return item;
        }

        public BaseLoadInfo ResourceLoad(string path)
        {
            Object obj = Resources.Load(path);
            if (obj == null)
            {
                MyLog.LogWarning("resource not find:{0}", path);
                return null;
            }
            return new BaseLoadInfo() { resObject = obj, loadState = BaseLoadInfo.LoadState.Loaded };
        }
    }
}
