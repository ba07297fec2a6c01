/*
 * Keeps a bounded stack of arrays of one fixed length for reuse. Pop and Push guard the stack with
 * a try-lock: Interlocked.Exchange takes the cookie and leaves 0 behind. A caller that finds 0
 * does not wait. Pop then allocates a new array and Push discards the array. Returned arrays are
 * not cleared here.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Game
{
	public class ArrayPool<T>:IArrayPool<T>
	{
		private static readonly int DefaultMaxCount = 10000;
		
		private Stack<T[]> stake;
		
		private int mMaxCount;
		
		private int mArrayLength;
		
		public ArrayPool(int _ArrayLength)
		{
			mMaxCount = DefaultMaxCount;
			mArrayLength = _ArrayLength;
			stake = new Stack<T[]>(mMaxCount);
		}
		
		public ArrayPool(int _ArrayLength, int _MaxCount)
		{
			mMaxCount = _MaxCount;
			mArrayLength = _ArrayLength;
			// A max count of 0 or less means no limit. The initial stack capacity then falls back
			// to the default.
			stake = new Stack<T[]>(mMaxCount>0?mMaxCount:DefaultMaxCount);
		}
		
		private int _controlCookie = 1;
		
		/// <summary>
		/// A single empty array, created lazily and shared by every caller for this T.
		/// </summary>
		public static T[] zero
		{
			get
			{
				if(sZero == null)
				{
					sZero = new T[0];
				}
				return sZero;
			}
		}
		private static T[] sZero;
		
		public T[] Pop()
		{
			int type = 0;
			try
			{
				// The cookie value taken here is restored on every path that acquired it. This
				// includes a ThreadAbortException, so the pool is never left locked.
				type = Interlocked.Exchange(ref _controlCookie, 0);
				if (type != 0)
				{
					if (stake.Count > 0)
					{
						T[] ret = stake.Pop();
						_controlCookie = type;
						return ret;
					}
					else
					{
						_controlCookie = type;
						return new T[mArrayLength];
					}
				}
				return new T[mArrayLength];
			}
			catch (ThreadAbortException)
			{
				// We might be dealing with about to commit suicide here.
				if (type != 0)
					_controlCookie = type;
				throw;
			}
		}
		
		public void Push(T[] t)
		{
			int type = 0;
			try
			{
				type = Interlocked.Exchange(ref _controlCookie, 0);
				if(type != 0)
				{
					// When the stack is full, the array is dropped and left for the garbage
					// collector.
					if(mMaxCount <= 0 || stake.Count < mMaxCount)
					{
						stake.Push(t);
					}
					_controlCookie = type;
				}
			}
			catch (ThreadAbortException)
			{
				// We might be dealing with about to commit suicide here.
				if (type != 0)
					_controlCookie = type;
				throw;
			}
		}
	}
}
