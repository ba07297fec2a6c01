/*
 * Reuses objects through a singly linked stack. Popped nodes go to a free list and are reused by
 * later pushes, so steady use allocates no nodes. Pop and Push take a cookie object with
 * Interlocked.Exchange as a try-lock. On contention, Pop creates a fresh object and Push drops the
 * item instead of waiting.
 */
using System;
using System.Threading;

namespace Game
{
	//非线程安全的普通池
	public class Pool<T> : IPool<T> where T : new()
	{
		static readonly int DefaultMaxCount = 10000;
		
		protected class Node
		{
			/// <summary>
			/// Reset to default(T) when the node goes back to the free list, so a recycled node
			/// holds no reference to a value.
			/// </summary>
			public T Value;
			
			public Node Next;
		}
		
		private Node mFree;
		
		private Node mFirst;
		
		private int mMaxCount;
		
		/// <summary>
		/// The number of values currently stored. It is checked against mMaxCount in Push.
		/// </summary>
		private int mCurCount;
		
		/// <summary>
		/// Counts every node ever allocated. Nodes are never released, only recycled.
		/// </summary>
		private int mAllNodeCount;
		
		private Func<T> mCreator = null;
		
		public Pool(Func<T> creator = null) : this(DefaultMaxCount, creator)
		{
			
		}
		
		private object _controlCookie = "cookie object";
		
		public Pool(int maxCount, Func<T> creator = null)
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
		
		public T Pop()
		{
			object type = null;
			try
			{
				type = Interlocked.Exchange(ref _controlCookie, null);
				if(type != null)
				{
					if (mFirst != null)
					{
						Node pop = mFirst;
						mFirst = mFirst.Next;
						T ret = pop.Value;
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
				// This is reached when another caller holds the cookie: a fresh object is
				// returned, and the stack is not touched.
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
					// A max count of 0 or less means no limit. When the pool is full, the item is
					// not stored.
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
			node.Value = default(T);
			node.Next = mFree;
			mFree = node;
		}
	}
}
