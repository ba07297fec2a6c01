/*
 * Cuts one large byte array into equal buffers for socket operations, so many connections share a
 * single allocation. SetBuffer gives the next unused piece to a SocketAsyncEventArgs and returns
 * false once the array is used up.
 */
using System.Net.Sockets;

namespace Game.Net
{
    public class BufferManager
    {
        int mNumBytes;
        int mBufferSize;
        int mCurrentIndex;
        byte[] mBuffer;

        public BufferManager(int totalBytes, int bufferSize)
        {
            mNumBytes = totalBytes;
            mBufferSize = bufferSize;
        }

        public void InitBuffer()
        {
            mBuffer = new byte[mNumBytes];
        }

        public bool SetBuffer(SocketAsyncEventArgs args)
        {
            if (mNumBytes - mBufferSize < mCurrentIndex)
            {
                return false;
            }
            args.SetBuffer(mBuffer, mCurrentIndex, mBufferSize);
            mCurrentIndex += mBufferSize;
            return true;
        }
    }
}
