/*
 * Reference-counted cache of AssetBundleRes objects keyed by bundle name. Create reuses a cached
 * entry and adds a reference, or builds a new one. Release drops a reference, then destroys and
 * evicts the entry once it reports no use. Clear destroys every entry regardless of its count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class AssetBundleMgr
    {
        private Dictionary<string, AssetBundleRes> mAssetBundles = new Dictionary<string, AssetBundleRes>();

        /// <summary>
        /// A repeat Create for the same name returns the cached entry and ignores the bundle
        /// argument, so each Create pairs with one Release.
        /// </summary>
        public AssetBundleRes Create(AssetBundleItem _item, AssetBundle bundle = null)
        {
            AssetBundleRes info;
            mAssetBundles.TryGetValue(_item.data.name, out info);
            if (info != null)
            {
                info.AddRef();
                return info;
            }
            info = AssetBundleRes.Create(_item, bundle);
            mAssetBundles[_item.data.name] = info;
           
            return info;
        }

        public AssetBundleRes Find(AssetBundleItem _item)
        {
            AssetBundleRes info;
            mAssetBundles.TryGetValue(_item.data.name, out info);
            if (info != null)
            {
                return info;
            }
            return null;
        }

        public void Release(AssetBundleRes info)
        {
            info.SubRef();
            if (info.noUse)
            {
                info.Destroy();
                // Removes by the entry's own bundle name, the same key Create stored it under.
                mAssetBundles.Remove(info.resItem.data.name);
            }
        }

        public void Clear()
        {
            foreach (var item in mAssetBundles.Values)
            {
                item.Destroy();
            }
            mAssetBundles.Clear();
        }

    }
}
