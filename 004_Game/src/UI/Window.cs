/*
 * Links one UI table entry to its View instance and its child windows. Create copies the name,
 * depth type and prefab path from the UIItem and takes an open order from UIMgr. Open instantiates
 * the prefab, finds its View and calls View.Create. Close tears down the children first, then the
 * view and its game object, and tells UIMgr to drop the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{

	public class Window
	{

		public string name{ get{ return mName; } }
		public DepthType depthType{ get{ return mDepthType;} }
		public UIItem res{ get{ return mRes; } } 
		public long openOrder{ get{ return mOpenOrder; } }
		public View view { get{ return mView; } }


		public Window parant{ get{ return mParant; } }
		public bool hasChild{ get{ return mChilds.Count > 0; } }
		public bool hasOpen{ get{ return mHasOpen; } }


		public bool isTop{ 
			get{
				return name == Singleton<UIMgr>.singleton.normalTopWindow.name;
			}
		}

		public System.Collections.Generic.IEnumerable<Window> childs{ get{ return mChilds; } }

		public object param{ get{ return mParam; }}

		private Window _AddChild(string _Prefab, Transform transParent, object val)
		{
			Window win = new Window ();
			win.mName = _Prefab;
			win.mResource = _Prefab;
			// Child windows get open order -1 and Normal depth and are kept in mChilds, not in
			// UIMgr's list; UpdateWindow reaches them through their parent.
			win.mOpenOrder = -1;
			win.mDepthType = DepthType.Normal;
			win.mParam = val;
			win.mParant = this;
			win.mTransParent = transParent;
			win.mgr = this.mgr;

			this.mChilds.Add (win);

			return win;
		}

		public Window AddChild(string _Prefab)
		{
			return this._AddChild (_Prefab, null, null);
		}

		public Window AddChild(string _Prefab, object val)
		{
			return this._AddChild (_Prefab, null, val);
		}

		public Window AddChild(string _Prefab, Transform transParent, object val)
		{
			return this._AddChild (_Prefab, transParent, val);
		}

		public void RemoveChild(Window win)
		{
			if (win != null) {
				win.Close ();
			}

			mChilds.Remove (win);
		}
		/// <summary>
		/// _res 表格中的数据。val 参数 (参数类型根据需求设计)
		/// </summary>
		/// <param name="_mgr">Mgr.</param>
		/// <param name="_res">Res.</param>
		/// <param name="val">Value.</param>
		public virtual bool Create(UIMgr _mgr, UIItem _res, object val)
		{
			mRes = _res;
			mgr = _mgr;
			mName = _res.name;
			mOpenOrder = mgr.ProductOrder ();
			mDepthType = (DepthType)_res.depthType;
			mResource = _res.resource;
			// Rows with changeSceneDestroy at or below zero are parented under GameMain's
			// transform; others are created with no parent.
			if (res.changeSceneDestroy <= 0) {
				mTransParent = GameMain.singleton.transform;
			}
			mParam = val;

			return true;
		}

		public void OnEvent(string sevent,System.Object obj)
		{
			if (mView != null) {
				mView.OnEvent (sevent, obj);
			}
		}

		string mName;
		UIItem mRes;
		long mOpenOrder;
		string mResource;
		List<Window> mChilds = new List<Window>();
		Window mParant;
		Transform mTransParent;
		DepthType mDepthType = DepthType.Normal;
		UIMgr mgr;
		View mView;
		object mParam;
		bool mHasOpen;

		public virtual View Open(object par)
		{
			mParam = par;

			return Open ();
		}

		public virtual View Open()
		{
			// Opening twice returns the existing view; a missing prefab, or one without a View,
			// returns null and leaves hasOpen false.
			if (mView != null)
				return mView;



			Transform trans = mTransParent == null ? null : mTransParent;
			GameObject obj = ResourceMgr.singleton.AddGameInstanceAsSubObject (mResource, trans);
			if (obj == null) {
				return mView;
			}

			mView = obj.GetComponent (typeof(View)) as View;
			if (mView == null) {
				MyLog.Log.Invoke ("Open [{0}] error! param:{1} ",name, mParam);
				return mView;
			}

			mView.Create (this, mParam);
			// Flags UIMgr so that sorting orders are recomputed to include the new canvas.
			mgr.Refresh ();
			mHasOpen = true;

			return mView;

		}

		public void Update(FrameTimer ft)
		{
			if (view) {
				view.UpdateView (ft);
			}
		}

		public virtual void Close()
		{
			this.Destroy ();
		}

		private void Destroy()
		{
			mHasOpen = false;
			if (mgr != null) {
				// The manager is told first, then children are torn down through their own private
				// Destroy before this window's view.
				mgr._RemoveWindow (this);
			}

			foreach (var win in childs) {
				win.Destroy ();
			}
			mChilds.Clear ();

			if (mView != null) {
				mView.Destroy ();

				if (ResourceMgr.singleton != null) 
				{
					// The view's Destroy has already set hasDestroy before its object is deleted,
					// so View.OnDestroy won't call Close again.
					ResourceMgr.singleton.DeleteInstance (mView.gameObject,false);
				}
				mView = null;
			}
		}
	}
}
