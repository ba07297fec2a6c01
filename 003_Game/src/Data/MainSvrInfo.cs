/*
 * Declares protobuf-net contracts for an account with its server id, a cached gift-receipt key per
 * player and day, and an announcement category.
 */
using System;
using ProtoBuf;

namespace Game.Data
{
    [ProtoContract]
    public struct AccountInfo
    {
        [ProtoMember(1)]
        public string account;

        [ProtoMember(3)]
        public int server_id;
    }

    /// <summary>
    /// 好友赠送礼物缓存
    /// </summary>
    [ProtoContract]
    public struct FriendReceiveGiftKey
    {
        /// <summary>
        /// The guid and day together identify one cached gift receipt.
        /// </summary>
        [ProtoMember(1)]
        public System.Guid guid; // 接受礼物的玩家

        [ProtoMember(2)]
        public int day; //领取日期
    }

    [ProtoContract]
    public enum AnnouncementType
    {
        /// <summary>
        /// None is 0, the default value of an unset AnnouncementType.
        /// </summary>
        [ProtoMember(1)]
        None = 0,

        /// <summary>
        /// 常规
        /// </summary>
        [ProtoMember(2)]
        General = 1,

        /// <summary>
        /// 精彩瞬间
        /// </summary>
        [ProtoMember(3)]
        Wonderful = 2,
    }

}
