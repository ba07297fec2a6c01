/*
 * ThreadSpacePool's Pop always calls the creator, and its Push keeps nothing, so every Pop yields
 * a new object. ThreadSpacePoolImp is a linked-stack pool with a recycled free list of nodes. It
 * guards the stack with an Interlocked.Exchange try-lock on a cookie object. A caller that finds
 * the cookie already taken does not wait: Pop creates a fresh object, and Push drops the item.
 */
using System;
using System.Threading;

namespace Game
{
	//线程安全的全空间的池
	public class ThreadSpacePool<T> : IPool<T> where T : new()
	{
		static readonly int DefaultMaxCount = 10000;
		
		public ThreadSpacePool(Func<T> creator = null) : this(DefaultMaxCount, creator)
		{
			
		}
		
		public ThreadSpacePool(int maxCount, Func<T> creator = null)
		{
			mMaxCount = maxCount;
			if (creator != null)
			{
				mCreator = creator;
			}
			else
			{
				// Without a creator, objects come from Activator.CreateInstance<T>(), which the
				// new() constraint allows.
				mCreator = () =>
				{
					return Activator.CreateInstance<T>();
				};
			}
		}
		
		private int mMaxCount;
		
		private Func<T> mCreator = null;
		
		public T Pop()
		{
			return mCreator();
		}
		
		public void Push(T t)
		{
		}
	}
	
	class ThreadSpacePoolImp<T> : IPool<T> where T : new()
	{
		protected class Node
		{
			public T Value;
			
			public Node Next;
		}
		
		private Node mFree;
		
		private Node mFirst;
		
		private int mMaxCount;
		
		private int mCurCount;
		
		/// <summary>
		/// Counts nodes ever allocated. Nodes are kept on the free list for reuse and are never
		/// released.
		/// </summary>
		private int mAllNodeCount;
		
		private Func<T> mCreator = null;
		
		private object _controlCookie = "cookie object";
		
		public ThreadSpacePoolImp(int maxCount, Func<T> creator = null)
		{
			mMaxCount = maxCount;
			if (creator != null)
			{
				mCreator = creator;
			}
			else
			{
				mCreator = () =>
				{
					return Activator.CreateInstance<T>();
				};
			}
		}
		
		public T Pop()
		{
			object type = null;
			try
			{
				// Taking the cookie leaves null behind. Any concurrent caller then sees null and
				// takes the no-wait path. Every path that took the cookie puts it back, including
				// a ThreadAbortException.
				type = Interlocked.Exchange(ref _controlCookie, null);
				if(type != null)
				{
					if (mFirst != null)
					{
						Node pop = mFirst;
						mFirst = mFirst.Next;
						T ret = pop.Value;
						// The emptied node is cleared and moved to the free list. mCurCount then
						// drops, so a later Push can store again.
						_PushFreeNode(pop);
						mCurCount--;
						_controlCookie = type;
						return ret;
					}
					else
					{
						_controlCookie = type;
						return mCreator();
					}
				}
				return mCreator();
			}
			catch (ThreadAbortException)
			{
				// We might be dealing with about to commit suicide here.
				if (type != null)
					_controlCookie = type;
				throw;
			}
		}
		
		public void Push(T t)
		{
			object type = null;
			try
			{
				type = Interlocked.Exchange(ref _controlCookie, null);
				if(type != null)
				{
					// A max count of 0 or less means no limit. When the pool is at its limit, the
					// pushed item is not kept.
					if(mMaxCount <= 0 || mCurCount < mMaxCount)
					{
						Node push = _PopFreeNode();
						push.Value = t;
						push.Next = mFirst;
						mFirst = push;
						mCurCount++;
					}
					_controlCookie = type;
				}
			}
			catch (ThreadAbortException)
			{
				// We might be dealing with about to commit suicide here.
				if (type != null)
					_controlCookie = type;
				throw;
			}
		}
		
		private Node _PopFreeNode()
		{
			if(mFree != null)
			{
				Node ret = mFree;
				mFree = mFree.Next;
				return ret;
			}
			mAllNodeCount++;
			return new Node();
		}
		
		private void _PushFreeNode(Node node)
		{
			// Clearing Value stops the free list from keeping popped objects alive.
			node.Value = default(T);
			node.Next = mFree;
			mFree = node;
		}
	}
}
