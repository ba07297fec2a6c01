/*
 * Provides a pool that can be used from many threads. Each thread keeps its own Block of ready
 * objects to hand out and its own FreeBlock that collects returned objects. Threads touch shared
 * state only when a whole block is used up or filled. At that point they swap arrays with
 * BlockPoolMgr, whose two stacks are guarded by locks. An object returned on one thread can
 * therefore reach another thread, but only once a full block is handed over.
 */
using System.Collections;
using System.Collections.Generic;
using System;
namespace Game
{
	//与单线程池不同，这个是运行在多个线程上的阻塞池，适用于多线程之间高效频繁交互的模式
	public class BlockPool<T> where T : class ,new()
	{
		/*
		 * 释放对象请使用Push(T v)方法，同一线程池分配的对象请尽量在该线程释放
		 * */
		
		/*
		 * --------------------------------------------------------------------------
		 * 静态成员部分
		 * */
		[ThreadStatic]
		private static Block curBlocks = new Block();
		
		public static T Pop()
		{
			// A ThreadStatic field initializer runs only on the first thread that uses the type,
			// so every other thread sees null here and builds its own block.
			if(BlockPool<T>.curBlocks == null)
			{
				curBlocks = new Block();
			}
			return curBlocks.Pop();
		}
		
		[ThreadStatic]
		private static FreeBlock curFreeBlocks = new FreeBlock();
		
		public static void Push(T v)
		{
			if(BlockPool<T>.curFreeBlocks == null)
			{
				curFreeBlocks = new FreeBlock();
			}
			curFreeBlocks.Push(v);
		}
		
		//以下为实现部分，基本上没多少机会需要查看
		/*
		 * --------------------------------------------------------------------------------------
		 * 这里是前面讲到的每线程的全局部分，直接使用，之所以把线程指针定义为静态局部的
		 * 是因为我们有些不那么频繁使用的线程可能不需要有block空间的分配，为降低部署的工作量而改
		 * */
		//线程部分
		public class Block
		{
			private T[] values;
			private int index;
			
			public Block()
			{
				values = BlockPoolMgr<T>.singleton.FullBlockPop();
				index = 0;
			}
			
			/// <summary>
			/// When the block is used up, its now-empty array is given to the manager as a free
			/// block, and a full one is fetched. Each slot is set to null after reading, so the
			/// pool keeps no reference to objects that are in use.
			/// </summary>
			public T Pop()
			{
				if(index >= values.Length)
				{
					BlockPoolMgr<T>.singleton.FreeBlockPush(values);
					values = BlockPoolMgr<T>.singleton.FullBlockPop();
					index = 0;
				}
				
				T result = values[index];
				values[index++] = null;
				return result;
			}
		}
		
		public class FreeBlock
		{
			private T[] values;
			private int index;
			
			public FreeBlock()
			{
				values = BlockPoolMgr<T>.singleton.FreeBlockPop();
				index = 0;
			}
			
			/// <summary>
			/// When this block fills up, the filled array goes to the manager as a full block,
			/// ready for any thread's Pop, and an empty array replaces it.
			/// </summary>
			public void Push(T v)
			{
				if(index >= values.Length)
				{
					BlockPoolMgr<T>.singleton.FullBlockPush(values);
					values = BlockPoolMgr<T>.singleton.FreeBlockPop();
					index = 0;
				}
				
				values[index++] = v;
			}
		}
	}
	
	/// <summary>
	/// Holds the shared stacks of full and empty blocks for one T. Defaults are blocks of 100
	/// objects and at most 100 stored blocks per stack.
	/// </summary>
	class BlockPoolMgr<T> where T : class, new()
	{
		public static BlockPoolMgr<T> singleton
		{
			get
			{
				return s_singleton;
			}
		}
		
		/*
		 * ----------------------------------------------------------
		 * 静态成员部分
		 * */
		private static BlockPoolMgr<T> s_singleton = new BlockPoolMgr<T>();
		/*
		 * -----------------------------------------------------------
		 * 成员部分
		 * */
		
		public BlockPoolMgr() : this(100, 100, null)
		{}
		
		private int mBlockSize;
		private int mMaxBlockCount;
		
		private Func<T> mCreator = null;
		
		/// <summary>
		/// Every construction assigns s_singleton, so building another BlockPoolMgr&lt;T&gt;
		/// replaces the shared instance that BlockPool&lt;T&gt; uses. Without a creator, objects
		/// come from new T().
		/// </summary>
		public BlockPoolMgr(int blockSize, int maxBlockCount, Func<T> creator = null)
		{
			if(creator == null)
			{
				creator = () => {
					return new T();
				};
			}
			s_singleton = this;
			mBlockSize = blockSize;
			mMaxBlockCount = maxBlockCount;
			mCreator = creator;
			mFullBlocks = new Stack<T[]>(mMaxBlockCount);
			mFreeBlocks = new Stack<T[]>(mMaxBlockCount);
		}
		
		/// <summary>
		/// Affects only blocks created afterwards. Block and FreeBlock use each array's own length,
		/// so blocks of different sizes can coexist.
		/// </summary>
		public void Set(int blockSize, int maxBlockCount)
		{
			mBlockSize = blockSize;
			mMaxBlockCount = maxBlockCount;
		}
		
		private object _controlCookie = "cookie object";
		public T[] FullBlockPop()
		{
			lock(mFullBlocks)
			{
				if(mFullBlocks.Count > 0)
				{
					return mFullBlocks.Pop();
				}
			}
			
			// A new block is filled outside the lock, which keeps other threads from waiting while
			// mBlockSize objects are created.
			T[] temp = new T[mBlockSize];
			for(int i=0; i<temp.Length; ++i)
			{
				temp[i] =mCreator();
			}
			return temp;
		}
		
		public void FullBlockPush(T[] block)
		{
			lock(mFullBlocks)
			{
				// Blocks beyond the cap are dropped, together with the objects they hold.
				if(mFullBlocks.Count < mMaxBlockCount)
				{
					mFullBlocks.Push(block);
				}
			}
		}
		
		public T[] FreeBlockPop()
		{
			lock(mFreeBlocks)
			{
				if(mFreeBlocks.Count > 0)
				{
					return mFreeBlocks.Pop();
				}
			}
			return new T[mBlockSize];
		}
		
		public void FreeBlockPush(T[] block)
		{
			lock(mFreeBlocks)
			{
				if(mFreeBlocks.Count < mMaxBlockCount)
				{
					mFreeBlocks.Push(block);
				}
			}
		}
		
		private Stack<T[]> mFullBlocks;
		private Stack<T[]> mFreeBlocks;
		
		private void Clear()
		{
			mFullBlocks.Clear();
			mFreeBlocks.Clear();
		}
	}
}
