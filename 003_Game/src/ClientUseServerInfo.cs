/*
 * Carries a server's id, IP, port and test flag as a protobuf-net message using tags 1, 4, 5 and
 * 9.
 */
using ProtoBuf;

namespace Game
{
    [ProtoContract]
    public struct ClientUseServerInfo
    {
        [ProtoMember(1)]
        public int id;

        [ProtoMember(4)]
        public string ip;

        [ProtoMember(5)]
        public int port;

        [ProtoMember(9)]
        public bool isTest;
    }
}
