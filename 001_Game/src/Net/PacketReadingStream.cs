/*
 * The base of the streams a channel reads messages from: read-only and forward-only, with
 * FoundEnd telling whether the readable data is used up.
 */
using System;
using System.IO;

namespace Game.Net
{
    public abstract class PacketReadingStream : Stream
    {
        public abstract bool FoundEnd { get; }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
