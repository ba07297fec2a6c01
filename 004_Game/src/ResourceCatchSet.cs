/*
 * Collects resource paths to preload, either plain or with a callback for the loaded object.
 * Effect and sound ids are resolved to paths through TableMgr. StartCatchAsync starts asynchronous
 * loads through ResourceMgr and steps, one frame at a time, until none is still loading, while
 * reporting progress. Loaded entries stay in mLoadedRes until ClearCatch deletes them.
 */
using Game.Tables;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class ResourceCatchSet
    {
        public delegate void LoadResourceFun(UnityEngine.Object resObj);
        Dictionary<string, LoadResourceFun> mDelegateCatchs = new Dictionary<string, LoadResourceFun>();

        HashSet<string> mCatchs = new HashSet<string>();
        public Dictionary<string, ResourceSet.ResourceInfo> mLoadedRes = new Dictionary<string, ResourceSet.ResourceInfo>();

        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

        public ResourceCatchSet()
        {
        }

        public void Catch(string profab)
        {
            if (string.IsNullOrEmpty(profab))
                return;

            if (!mCatchs.Contains(profab))
            {
                mCatchs.Add(profab);
            }
        }

        /// <summary>
        /// Only the first callback registered for a path is kept, and later ones are ignored.
        /// </summary>
        public void Catch(string profab, LoadResourceFun onLoad)
        {
            if (string.IsNullOrEmpty(profab))
                return;

            if (!mDelegateCatchs.ContainsKey(profab))
            {
                mDelegateCatchs.Add(profab, onLoad);
            }
        }

        /// <summary>
        /// Negative ids and ids missing from the table are ignored.
        /// </summary>
        public void CatchEffect(int eff_id)
        {
            if (eff_id < 0)
                return;

            var eff_item = TableMgr.singleton._Effect.GetItemByID(eff_id);
            if (eff_item == null)
                return;
            Catch(eff_item.effect);
        }

        public void CatchAudio(int id)
        {
            if (id < 0)
                return;

            var s_item = TableMgr.singleton._Sound.GetItemByID(id);
            if (s_item == null)
                return;
            Catch(s_item.sound);
        }

        public void ClearCatch()
        {
            foreach (var _item in mLoadedRes.Values)
            {
                ResourceMgr.singleton.DeleteResource(_item);
            }
            mLoadedRes.Clear();
        }

        /// <summary>
        /// Paths already in mLoadedRes are skipped, so calling it again only starts new loads. A
        /// path registered both with and without a callback is loaded once, by the callback loop,
        /// and the plain loop skips it.
        /// </summary>
        public IEnumerable StartCatchAsync(DelegateT<float> progressCalback)
        {
            foreach (var delegateCatch in mDelegateCatchs)
            {
                if (mLoadedRes.ContainsKey(delegateCatch.Key))
                    continue;

                var resInfo = ResourceMgr.singleton.AddResourceAsync(delegateCatch.Key, delegate(ResourceSet.ResourceInfo info)
                {
                    if (delegateCatch.Value != null)
                        delegateCatch.Value(info.resObject);
                });

                if (resInfo != null)
                    mLoadedRes.Add(delegateCatch.Key, resInfo);
            }

            foreach (var _item in mCatchs)
            {
                if (mLoadedRes.ContainsKey(_item))
                    continue;
                var resInfo = ResourceMgr.singleton.AddResourceAsync(_item, null);

                if (resInfo != null)
                    mLoadedRes.Add(_item, resInfo);
            }

            while (true)
            {
                int Length = mLoadedRes.Count;
                int curLoading = 0;
                foreach (var info in mLoadedRes.Values)
                {
                    if (info.internalLoadInfo != null && info.internalLoadInfo.loadState == BaseLoadInfo.LoadState.Loding)
                        curLoading++;
                }

                if (curLoading != 0)
                {
                    if (progressCalback != null)
                    {
                        // Progress is the fraction of entries no longer loading. For example, 4
                        // entries with 1 still loading gives (4 - 1) / 4 = 0.75.
                        progressCalback((Length - curLoading) * 1f / Length);
                    }
                    yield return waitForEndOfFrame;
                }
                else
                {
                    // With no entries, or with none loading, progress 1 is reported at once, and
                    // no division by zero happens.
                    if (progressCalback != null)
                        progressCalback(1);
                    break;
                }
            }
        }
    }

}
