/*
 * Pairs a team member's player info with a ready flag as a protobuf-net message.
 */
using ProtoBuf;
using Game.Data;

namespace Game
{
    [ProtoContract]
    public struct TeamPlayerSysData
    {
        [ProtoMember(1)]
        public PlayerInfo player_info;

        [ProtoMember(2)]
        public bool is_ready;
    }
}
