/*
 * Base MonoBehaviour for UI widgets, owning a ResourceSet through which its resources and
 * instances are loaded and freed. Destroy and Unity's OnDestroy both destroy the set and raise
 * hasDestroy, which View reads to tell an orderly close from a direct object destroy.
 */
using System;
using UnityEngine;

namespace Game.UI
{
	public class UIItemWidget : MonoBehaviour
	{
		private ResourceSet mResources;
		private bool mHasDestroy;

		public bool hasDestroy{ get{ return mHasDestroy; } }


		/// <summary>
		/// Created lazily, so any wrapper below allocates the set on its first call, and a widget
		/// that never loads anything keeps it null.
		/// </summary>
		public virtual ResourceSet resources{ 
			get{ 
				if (mResources == null) {
					mResources = new ResourceSet ();
				}

				return mResources; 
			} 
		}


		protected virtual void OnDestroy ()
		{
			if (mResources != null) {
				mResources.Destroy ();
			}

			// Set after the set is freed; View.OnDestroy checks it to skip its own close path.
			mHasDestroy = true;
		}

		public virtual void Destroy()
		{
			if (mResources != null) {
				mResources.Destroy ();
			}

			mHasDestroy = true;
		}



		public void ClearInstanceAndResource ()
		{
			if (mResources != null) {
				mResources.ClearAllInstanceAndResource ();
			}
		}

		public void DeleteResource (ResourceSet.ResourceInfo resObj)
		{
			resources.DeleteResource (resObj);
		}

		public bool DeleteInstance(UnityEngine.Object instObj, bool immedia = false)
		{
			return resources.DeleteInstance (instObj,immedia);
		}

		public ResourceSet.ResourceInfo AddResourceEx (string res)
		{
			return resources.AddResourceEx (res);
		}

		public UnityEngine.Object AddResource (string res)
		{
			return resources.AddResource (res);
		}

		public void AddResourceAsync (string res, ResourceSet.OnLoadResEnd onLoadEnd)
		{
			resources.AddResourceAsync (res, onLoadEnd);
		}

		public UnityEngine.Object AddInstance (string widgetName)
		{
			return resources.AddInstance (widgetName);
		}

		public BaseLoadInfo AddInstanceAsync (string widgetName, ResourceSet.OnObjectLoadEnd onLoadEnd)
		{
			return resources.AddInstanceAsync (widgetName, onLoadEnd);
		}

		public UnityEngine.GameObject CreateGameObject (string name, UnityEngine.Transform parent)
		{
			// Same call as AddGameInstance: it instantiates the named object under parent through
			// this widget's set.
			return resources.AddGameInstanceAsSubObject (name, parent);
		}

		public UnityEngine.GameObject AddGameInstance (string name, UnityEngine.Transform parent)
		{
			return resources.AddGameInstanceAsSubObject (name, parent);
		}

		public BaseLoadInfo AddGameInstanceAsync (string name, UnityEngine.Transform parent, ResourceSet.OnGameObjectLoadEnd onLoadEnd)
		{
			return resources.AddGameInstanceAsSubObjectAsync (name, parent, onLoadEnd);
		}

		public void DestroyTrans(UnityEngine.Transform tran, bool immedia = false)
		{
			if (null == tran) {
				return;
			}

			// Children are walked from the last index down, so earlier indices stay valid even if
			// a deletion detaches its child at once.
			for (int tranI = tran.childCount - 1; tranI >= 0; tranI--) {
				DeleteInstance (tran.GetChild (tranI).gameObject,immedia);
			}
		}

	}
}
