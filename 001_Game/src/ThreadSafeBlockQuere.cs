/*
 * A queue with many producers and a single consumer, built from linked fixed-size blocks. Add
 * claims a slot with an atomic increment, and when a block is full it appends a new block under a
 * lock, taken from a free list when possible. ProcessDatas walks the blocks from the consumer
 * side, hands each filled slot to a callback and returns drained blocks to the free list. Only one
 * thread may call ProcessDatas or Clear at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Game
{
    public class ThreadSafeBlockQuere<T>
    {
        class Node
        {
            struct Data
            {
                public T data;
                /// <summary>
                /// Set after data is written. The consumer stops at the first unset slot, so a slot
                /// that is claimed but not yet written is picked up on a later call.
                /// </summary>
                public bool flag;
            }

            Data[] values;
            /// <summary>
            /// Keeps rising past the block size as failed TryAdd calls increment it, which is why
            /// nodeCount clamps it.
            /// </summary>
            int curKey = 0;

            public Node Next;

            public Node(int _BlockSize)
            {
                values = new Data[_BlockSize];
            }

            public bool HasData(int index)
            {
                return values[index].flag;
            }

            public T FatchData(int index)
            {
                values[index].flag = false;
                T res = values[index].data;
                values[index].data = default(T);

                return res;
            }

            public int catchCount { get { return values.Length; } }

            public int nodeCount { get { return Math.Min(curKey, values.Length); } }

            public bool TryAdd(T v)
            {
                // For example, with a block size of 4, the first four adds get keys 0 to 3 and
                // succeed, and the fifth gets 4 and returns false.
                int key = Interlocked.Add(ref curKey, 1) - 1;

                if (key < values.Length)
                {
                    values[key].data = v;
                    values[key].flag = true;
                    return true;
                }
                return false;
            }

            public void Clear(bool clearData = true)
            {
                if(clearData)
                {
                    for(int i=0; i<nodeCount; i++)
                    {
                        values[i].flag = false;
                        values[i].data = default(T);
                    }
                }
                // With clearData false, only the counter is reset. That is used when every slot
                // has already been consumed.
                curKey = 0;
            }
        }

        Node mCur;
        Node mProcessNode;
        Node mFree;

        /// <summary>
        /// Index of the next slot to read in mProcessNode.
        /// </summary>
        int mCurProcessedID = 0;

        object mLock = new object();
        readonly int BlockSize;

        public ThreadSafeBlockQuere(int _BlockSize)
        {
            BlockSize = _BlockSize;

            Node n = PopNode();
            mCur = mProcessNode = n;
        }

        public void Add(T v)
        {
            Node block = mCur;
            // A producer that finds the block full appends a new block only if no other producer
            // has done so. The others then loop and try the new block.
            if(!block.TryAdd(v))
            {
                while (true)
                {
                    if (block.Next == null)
                    {
                        lock (mLock)
                        {
                            // Checked again under the lock so that only one producer appends after
                            // a given full block.
                            if (block.Next == null && block == mCur)
                            {
                                Node n = PopNode();
                                mCur.Next = n;
                                mCur = n;
                            }
                        }
                    }

                    if (block.Next != null)
                    {
                        block = block.Next;
                        if (block.TryAdd(v))
                            break;
                    }
                }
            }

            
        }

        public void ProcessDatas(Action<T> _process_fun)
        {
            while (mProcessNode != null)
            {
                int id = mProcessNode.nodeCount;
                while (mCurProcessedID < id)
                {
                    if (!mProcessNode.HasData(mCurProcessedID))
                        break;

                    _process_fun(mProcessNode.FatchData(mCurProcessedID++));
                }
                // Moves to the next block only when every slot of this one has been consumed and a
                // successor exists. Otherwise the block is kept so that later adds to it are still
                // read.
                if (mProcessNode.Next != null && mCurProcessedID >= mProcessNode.catchCount)
                {
                    var old = mProcessNode;
                    mProcessNode = mProcessNode.Next;
                    mCurProcessedID = 0;

                    lock (mLock)
                    {
                        // The free list is shared with PopNode inside Add, so recycling happens
                        // under the same lock.
                        old.Clear(false);
                        LockFree(old);
                    }
                    continue;
                }

                break;
            }
        }

        Node PopNode()
        {
            if(mFree != null)
            {
                Node n = mFree;
                mFree = mFree.Next;
                n.Clear(false);
                n.Next = null;
                return n;
            }

            Node res = new Node(BlockSize);

            return res;
        }

        /// <summary>
        /// Pushes a block onto the free stack. Callers hold mLock.
        /// </summary>
        void LockFree(Node node)
        {
            if (mFree != null)
            {
                node.Next = mFree;
            }
            else
            {
                node.Next = null;
            }
            mFree = node;
        }

        /// <summary>
        /// Discards unread items. Each block's slots are wiped and every block except the last goes
        /// back to the free list, and the last block stays as the processing block.
        /// </summary>
        public void Clear()
        {
            lock (mLock)
            {
                this.mCurProcessedID = 0;
                while (this.mProcessNode != null)
                {
                    this.mProcessNode.Clear();
                    if (this.mProcessNode.Next != null)
                    {
                        Node old = mProcessNode;
                        this.mProcessNode = this.mProcessNode.Next;

                        LockFree(old);
                        continue;
                    }
                    break;
                }
            }
        }
    }
}
