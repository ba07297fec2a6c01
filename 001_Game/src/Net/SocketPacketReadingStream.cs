using System.Net.Sockets;




namespace Game.Net
{
    public sealed class SocketPacketReadingStream : PacketReadingStream
    {
        private SocketHandler _inputStream;

        internal SocketPacketReadingStream(SocketHandler inputStream)
        {
            this._inputStream = inputStream;
        }

        // 프로퍼티

        // EOF를 리턴한 적이 있었는가?
        public override bool FoundEnd
        {
            // 이 스트림은 Socket 스트림이라서 EOF를 만날 수 없다!
            get { return false; }
        }

        // Dispose 재정의
        protected override void Dispose(bool disposing)
        {
            this._inputStream = null;
            base.Dispose(disposing);
        }

        //  읽기
        // 이 스트링에서 읽은 바이트들은 내보내지 않는다.
        public override int Read(byte[] buffer, int offset, int count)
        {
            int r = this._inputStream.Read(buffer, offset, count);

            return r;
        }

        public override int ReadByte()
        {
            return _inputStream.ReadByte();
        }
    }
}
