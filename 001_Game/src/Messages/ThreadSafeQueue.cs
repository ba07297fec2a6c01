/*
 * A queue that any thread adds to and one thread drains. ProcessDatas swaps the filled queue for
 * the spare one under the lock and hands the filled one to the callback outside it.
 */
using System;
using System.Collections.Generic;

namespace Game.Messages
{
    public class ThreadSafeQueue<T>
    {
        object mLock = new object();
        Queue<T> mDatas = new Queue<T>();
        Queue<T> mSpare = new Queue<T>();

        public int dataCount { get { return mDatas.Count; } }

        public int AddData(T data)
        {
            lock (mLock)
            {
                mDatas.Enqueue(data);
                return mDatas.Count;
            }
        }

        public void Clear()
        {
            lock (mLock)
            {
                mDatas.Clear();
            }
        }

        public void ProcessDatas(Action<Queue<T>> process)
        {
            Queue<T> datas;
            lock (mLock)
            {
                datas = mDatas;
                mDatas = mSpare;
                mSpare = datas;
            }
            process(datas);
        }
    }
}
