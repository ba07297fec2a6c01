/*
 * Holds a player's win and loss counts as a protobuf-net message, with win at tag 2 and fail at
 * tag 1.
 */
using ProtoBuf;

namespace Game.Battles.Datas
{
    [ProtoContract]
    public struct BattleResult
    {
        /// <summary>
        /// 胜场数
        /// </summary>
        [ProtoMember(2)]
        public int win;

        /// <summary>
        /// 负场数
        /// </summary>
        [ProtoMember(1)]
        public int fail;
    }

}
