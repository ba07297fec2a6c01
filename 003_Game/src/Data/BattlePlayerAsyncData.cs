/*
 * Protobuf message that pairs one player's info with a team-ready flag, which defaults to false.
 */
using ProtoBuf;

namespace Game.Data
{
    [ProtoContract]
    public class BattlePlayerAsyncData
    {
        [ProtoMember(1)]
        public PlayerInfo baseInfo = new PlayerInfo();
        [ProtoMember(2)]
        public bool team_ready = false;

    }
}
