/*
 * A binary heap whose Top is the greatest element by its comparer: a reversed comparer puts the
 * smallest on top.
 */
using System.Collections.Generic;

namespace Game.Collections
{
    public class PriorityQueue<T>
    {
        readonly IComparer<T> mComparer;
        readonly List<T> mHeap = new List<T>();

        public PriorityQueue(IComparer<T> comparer)
        {
            mComparer = comparer;
        }

        public int Count { get { return mHeap.Count; } }

        public T Top()
        {
            return mHeap[0];
        }

        public void Push(T value)
        {
            mHeap.Add(value);
            int i = mHeap.Count - 1;
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                if (mComparer.Compare(mHeap[i], mHeap[parent]) <= 0)
                    break;
                Swap(i, parent);
                i = parent;
            }
        }

        public T Pop()
        {
            T top = mHeap[0];
            int last = mHeap.Count - 1;
            mHeap[0] = mHeap[last];
            mHeap.RemoveAt(last);
            int i = 0;
            while (true)
            {
                int left = i * 2 + 1, right = left + 1, big = i;
                if (left < mHeap.Count && mComparer.Compare(mHeap[left], mHeap[big]) > 0)
                    big = left;
                if (right < mHeap.Count && mComparer.Compare(mHeap[right], mHeap[big]) > 0)
                    big = right;
                if (big == i)
                    break;
                Swap(i, big);
                i = big;
            }
            return top;
        }

        public void Clear()
        {
            mHeap.Clear();
        }

        void Swap(int a, int b)
        {
            T t = mHeap[a];
            mHeap[a] = mHeap[b];
            mHeap[b] = t;
        }
    }
}
