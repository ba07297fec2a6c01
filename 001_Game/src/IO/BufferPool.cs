/*
 * The shared pools of byte buffers that sockets and message streams take their chunks from.
 */
namespace Game.IO
{
    public static class BufferPool
    {
        static readonly IArrayPool<byte> sBufferPool_4096 = new ArrayPool<byte>(4096);

        public static IArrayPool<byte> BufferPool_4096 { get { return sBufferPool_4096; } }
    }
}
