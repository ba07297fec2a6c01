/*
 * A Game.Collections queue that behaves as Queue<T> and adds Add, which enqueues.
 */
using System.Collections.Generic;

namespace Game
{
    namespace Collections
    {
        public class Queue<T> : System.Collections.Generic.Queue<T>
        {
            public Queue()
                : base()
            {


            }
            public Queue(System.Collections.Generic.IEnumerable<T> collection)
                : base(collection)
            {
            }
            public Queue(int capacity)
                : base(capacity)
            {
            }

            /// <summary>
            /// Lets collection initializers fill the queue; items leave in the order added.
            /// </summary>
            public void Add(T v)
            {
                this.Enqueue(v);
            }
        }
    }
}
