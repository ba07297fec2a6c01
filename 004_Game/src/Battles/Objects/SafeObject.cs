/*
 * A value handle to a character that stores only its scene and ID and looks the character up again
 * on each Get, so it holds no reference to the object itself. A null character gives scene null
 * and ID -1, while default(SafeObject<T>) has ID 0.
 */
using System;

namespace Game.Battles.Objects
{
	public struct SafeObject<T>:IComparable<SafeObject<T>> where T:Character
	{
		private Scenes.SceneBase mScene;
		private int mID;

		public Scenes.SceneBase scene
		{
			get
			{
				return mScene;
			}
		}
		public int id
		{
			get
			{
				return mID;
			}
		}
		public static SafeObject<T> make(T o)
		{
			SafeObject<T> _so;
			if (o != null)
			{
				_so.mScene = o.scene;
				_so.mID = o.id;

			}
			else
			{
				_so.mScene = null;
				_so.mID = -1;
				
			}
			return _so;
		}
		public void Set(T o)
		{
			if (o != null)
			{
				this.mScene = o.scene;
				this.mID = o.id;
			}
			else
			{
				this.mScene = null;
				this.mID = -1;
			}
		}
		public T Get()
		{
			if (mScene != null)
				return mScene.FindCharacter(mID) as T;
			return null;
		}
		public void Clear()
		{
			mScene = null;
			mID = -1;
		}

		public override bool Equals(object obj)
		{
			SafeObject<T> so = (SafeObject<T>)obj;

			return (so.id == id) && (so.scene == scene);
			
		}

		public override int GetHashCode()
		{
			// Scene hash XOR ID, e.g. a null scene with ID 7 hashes to 7.
			return (scene != null ? scene.GetHashCode() : 0) ^ id;
		}

		public int CompareTo(SafeObject<T> other)
		{
			int res = id.CompareTo(other.id);
			if(res != 0)
			{
				return res;
			}
			if (scene == null || other.scene == null)
			{
				// When IDs match, a null scene sorts first: null against non-null gives 0 - 1 =
				// -1.
				return (scene == null ? 0 : 1) - (other.scene == null ? 0 : 1);
			}
			return scene.guid.CompareTo(other.scene.guid);
		}
	}
}
