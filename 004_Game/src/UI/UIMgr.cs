/*
 * Keeps every open Window in mWindows, sorted by the open order each Window takes from
 * ProductOrder. Open looks a name up in the UI table, reuses a single-instance window, closes
 * windows of the same group, then creates and opens a new Window. Refresh only sets a flag.
 * UpdateRefresh, run from Update, then reassigns canvas sorting orders and picks the top normal
 * window. Window teardown calls _RemoveWindow, which hands the list removal to MainLogic.AddRun.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	public class UIMgr : Singleton<UIMgr>
	{
		public Window normalTopWindow{ get{ return mNormalTopWindow; } }

		public List<Window> mWindows = new List<Window>();

		string mPreOpenUIName = string.Empty;
		System.Object mPreOpenUIParam = new object ();

		long MaxOpenOrder;
		bool mNeedRefresh;

		Window mNormalTopWindow;

		public Window Find(string name)
		{
			foreach (Window win in mWindows) {
				if (win.name == name)
					return win;
			}

			return null;
		}

		public  T FindView<T>() where T :View
		{
			foreach (Window win in mWindows) {
				T view = win.view as T;
				if (view != null)
					return view;
			}

			return default(T);
		}


		public T FindView<T>(string name) where T :View
		{
			foreach (Window win in mWindows) {
				if (win.name == name)
					return win.view as T;
			}

			return default(T);
		}

		public System.Collections.Generic.IEnumerable<Window> Finds(string name)
		{
			foreach (Window win in mWindows) {
				if (win.name == name)
				{
					yield return win;
				}
			}
		}
		/// <summary>
		/// 关闭其他UI
		/// </summary>
		public void GoToHomeLandMain()
		{
			List<Window> closedWindow = new List<Window> ();
			foreach (Window win in mWindows) {
				if (!win.name.Equals ("HomelandMain"))
				{
					closedWindow.Add (win);
				}
			}
			foreach (Window win in closedWindow)
			{
				win.Close ();
			}
		}
		
		public void ProcessGroup(int group)
		{
			// A negative group means no grouping; otherwise every open window sharing the group is
			// closed, so opening a group 2 UI closes any other group 2 windows.
			if (group < 0) {
				return;
			}
			List<Window> pops = null;
			foreach (Window win in mWindows) {
				if (win.res.group == group) {
					if (pops == null) {
						pops = new List<Window> ();
					}
					pops.Add (win);
				}
			}

			if (pops == null) {
				return;
			}

			foreach (Window win in pops) {
				this.Close (win);
			}
		}

		public long ProductOrder()
		{
			// Returns the current value, then increments, so orders run 0, 1, 2 and later windows
			// sort after earlier ones.
			return MaxOpenOrder ++;
		}

		public View Open(string name, object val = null)
		{
			var resInfo = TableMgr.singleton.ui [name];
			if (resInfo == null) {
				MyLog.LogError.Invoke ("Open not find name[{0}],val:{1}",name,val);
				return null;
			}

			// When canOpenMulty is at or below zero, a window with the same name is reused and its
			// view returned without reopening.
			if (resInfo.canOpenMulty <= 0) 
			{
				var temp = Find (name);
				if (temp != null) {
					return temp.view;
				}
			}


			//host group
			ProcessGroup (resInfo.group);
			Window win = new Window ();
			win.Create (this, resInfo, val);
			win.Open ();

			mWindows.Add (win);

			// Kept sorted by ascending openOrder, so UpdateRefresh gives later-opened windows
			// higher sorting orders.
			mWindows.Sort((Window a, Window b)=>{
				return (int)(a.openOrder - b.openOrder);
			});

			Refresh ();

			return win.view;

		}


		public View OpenViewByName(UIItem viewItem)
		{

			// Opens straight from a given table row, skipping the single-instance check and the
			// group closing that Open does.
			Window win = new Window ();
			win.Create (this, viewItem, null);
			win.Open ();

			mWindows.Add (win);

			mWindows.Sort ((Window a, Window b) => {
				return (int)(a.openOrder - b.openOrder);
			});

			Refresh ();

			return win.view;
		}

		void SetNormalTopWindow(Window wind)
		{
			if (mNormalTopWindow == wind)
				return;

			if (wind == null) {
				if (mNormalTopWindow == null || mNormalTopWindow.view == null)
					return;

				mNormalTopWindow.view.LoseTopView ();
				mNormalTopWindow = null;
				return;
			}
			
			// Only Normal windows can become top; the old top gets LoseTopView before the new one
			// gets BecomeTopView.
			if (wind.depthType != DepthType.Normal)
				return;
			
			if (mNormalTopWindow != null && mNormalTopWindow.view != null) 
				mNormalTopWindow.view.LoseTopView ();

			mNormalTopWindow = wind;
			if (mNormalTopWindow!=null && mNormalTopWindow.view != null)
				mNormalTopWindow.view.BecomeTopView ();
		}
		public void Refresh()
		{
			mNeedRefresh = true;
		}

		private void UpdateWindow(Window win, ref int depth)
		{
			View view = win.view;
			if (view != null && view.panel != null) {
				// Each window takes the next sorting order, then its children follow depth-first,
				// so a child draws above its parent.
				view.panel.sortingOrder = depth ++;
			}

			foreach (Window child in win.childs) {
				UpdateWindow (child, ref depth);
			}
				
		}

		public void UpdateRefresh()
		{
			if (!mNeedRefresh)
				return;

			// Normal windows count up from 100 and Top windows from 5000; all others use their
			// table fixDepth. The top window is the last Normal one whose depth moved: with A (has
			// a panel) then B (no panel), A takes 100 and leaves the counter at 101, B leaves it
			// at 101, so A stays top.
			int userWinDepth = 100;
			int topWinDepth = 5000;

			Window topWin = null;
			int topDepth = -1;

			foreach (Window win in mWindows) {
				if (win.depthType == DepthType.Normal) {
					this.UpdateWindow (win, ref userWinDepth);
					if (userWinDepth > topDepth) {
						topWin = win;
						topDepth = userWinDepth;
					}
				} else if (win.depthType == DepthType.Top) {
					this.UpdateWindow (win, ref topWinDepth);
				} else {
					View view = win.view;
					if (view && view.panel != null) {
						view.panel.sortingOrder = win.res.fixDepth;
					}
				}
			}

			SetNormalTopWindow (topWin);

			mNeedRefresh = false;
		}

		public void Update(FrameTimer ft)
		{
			UpdateRefresh ();

			// Updates windows from the newest opened down to the oldest.
			for (int i = mWindows.Count - 1; i >= 0; i--) {
				var win = mWindows [i];
				win.Update (ft);
			}
		}

		public void Close(Window win)
		{
			if (win != null) {

                win.Close();
                MainLogic.singleton.AddRun(() => {
                    this.mWindows.Remove(win);
                });
            }
		}

		public void Close(string name)
		{
			var win = Find (name);
			if (win != null){
				win.Close ();
			}
		}

		public void _RemoveWindow(Window win)
		{
			Refresh ();

			if (MainLogic.singleton != null) {
				MainLogic.singleton.AddRun (delegate {
					mWindows.Remove (win);
				});
			}
		}

		public void BoradCast(string methodName, System.Object parameter = null)
		{
			for (int i = mWindows.Count - 1; i >= 0; i--) {
				var win = mWindows [i];
				win.OnEvent (methodName, parameter);
			}
		}

		public void SetPreOpenUIName(string name, System.Object param = null)
		{
			mPreOpenUIName = name;
			mPreOpenUIParam = param;
		}
		public void OpenPreOpenUI()
		{
			if (string.IsNullOrEmpty (mPreOpenUIName)) {
				return;
			}
			this.Open (mPreOpenUIName, mPreOpenUIParam);
			// Only the name is cleared, so the pending UI opens once; the stored parameter stays
			// until the next SetPreOpenUIName.
			mPreOpenUIName = string.Empty;
		}
	}
}
