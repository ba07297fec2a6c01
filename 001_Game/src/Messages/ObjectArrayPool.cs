/*
 * Pools object arrays by exact length for lengths 0 through 31. Each length has its own
 * ArrayPool<object>, and longer arrays bypass pooling.
 */

namespace Game.Messages
{
	public class ObjectArrayPool
	{
        public static ObjectArrayPool sObjectArrayPool = new ObjectArrayPool(32);

        public static readonly object[] sNullParams = ArrayPool<object>.zero;

		private  ObjectArrayPool(int PoolCount)
		{
			mPools = new ArrayPool<object>[PoolCount];
			for(int i=0;i<mPools.Length;i++)
			{
				mPools[i] = new ArrayPool<object>(i);
			}
		}
		private ArrayPool<object>[] mPools;
		public object[] Pop(int objCount)
		{
			if(objCount < mPools.Length)
			{
				// The index is the array length, so pool i always returns arrays of length i.
				return mPools[objCount].Pop();
			}
			return new object[objCount];
		}
		
		public void Push(object[] objs)
		{
			int num = objs.Length;
			if(num < mPools.Length)
			{
				// Slots are nulled before pooling, so a pooled array keeps none of the caller's
				// objects alive. Arrays of length 32 or more are simply not kept.
				for(int i=0;i<objs.Length;i++)
				{
					objs[i] = null;
				}
				mPools[num].Push(objs);
			}
		}	
	}
}
