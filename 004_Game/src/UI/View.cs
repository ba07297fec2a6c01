/*
 * Base class for a UI view tied to one Window. Window.Open calls Create, which runs the subclass's
 * CreateImp and then finds the Canvas. Window teardown calls Destroy, which frees resources, runs
 * DestroyImp and fires OnClose once.
 */
using System;
using UnityEngine;

namespace Game.UI
{
	public class View : UIItemWidget
	{
		//强制关闭UI
		public event DelegateT<View> OnClose;
		public const string EventSetPos = "SetPos";
		public const string EventSetPosX = "SetPosX";
		public const string EventSetPosY = "SetPosY";
		bool hasClose = false;
		Window mWindow;
		Canvas mPannel;

		public Window window{ get{ return mWindow; } }
		public Canvas panel{ get{ return mPannel; } }

		private void _Close()
		{
			// hasClose makes OnClose fire at most once, even though both Close and Destroy reach
			// here.
			if (!hasClose) {
				hasClose = true;
				if (OnClose != null) {
					OnClose (this);
				}
			}

		}

		public virtual void Close()
		{
			this._Close ();

			if (mWindow != null) {
				mWindow.Close ();
			}
		}

		public bool Create(Window win, object val)
		{
			this.mWindow = win;
			this.CreateImp (val);
			// The canvas is looked up after CreateImp, so panel is still null inside CreateImp.
			mPannel = GetComponentInChildren<Canvas> ();

			return true;
		}

		public void Show(bool bShow)
		{
			this.gameObject.SetActive (bShow);
		}

		public virtual void UpdateView(FrameTimer ft)
		{}
		public virtual void BecomeTopView()
		{}

		public virtual void LoseTopView()
		{}

		public virtual void OnEvent(string sevent,System.Object obj)
		{}

		public override void Destroy()
		{
			try {
				base.Destroy();

				this.DestroyImp ();
				this._Close();
			} catch (System.Exception e) {
				if (window != null) {
					MyLog.LogWarning.Invoke ("[{0}] Destroy error!msg:{1}", window.name, e);
				}
			}
		}

		protected virtual void CreateImp(object val)
		{}

		protected virtual void DestroyImp()
		{}

		protected override void OnDestroy ()
		{
			// A view destroyed without going through Destroy logs a warning and runs Close, so its
			// Window still tears down.
			if (!hasDestroy) {
				if (window != null) {
					MyLog.LogWarning.Invoke("please close {0} view",window.name);
				}
				this.Close ();
			}

			base.OnDestroy ();
		}


		protected virtual void PlayAnimation (Animation ani, string name, bool forward = true)
		{
			if (ani == null) {
				return;
			}

			AnimationState ts = ani [name];
			if (forward) {
				ts.time = 0.0f;
				ts.speed = 1.0f;
			} else {
				// Backward play starts at the clip's end with speed -1 so it runs in reverse.
				ts.time = ts.length;
				ts.speed = -1.0f;
			}
			ani.Play (name);
		}

	}
}
