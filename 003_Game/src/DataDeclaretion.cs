/*
 * Protobuf-net message types for player-facing data: profiles, friends and friend requests, gifts,
 * announcements, platforms, battle statistics and records, and the player snapshot in
 * PlayerAsyncData that nests several of them. Nearly all of it is plain fields, and the logic lies
 * in three methods. Announcement.CopyTo and PlatformData.CopyTo overwrite an existing object in
 * place, and FriendInfo.ChangeFriend turns one side's friend entry into the entry the other player
 * should see. Members without a ProtoMember tag, such as ApplyFriendDate.dbId, are left out when
 * messages are written.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Game.Battles.Datas;
using Game.Collections;

namespace Game
{
    namespace Data
    {
        [ProtoContract]
        public class Announcement
        {
            [ProtoMember(1)]
            public String guid;
            [ProtoMember(2)]
            public String title ;
            [ProtoMember(3)]
            public String content ;
            [ProtoMember(4)]
            public bool showIcon ;
            [ProtoMember(5)]
            public String imageUrl ;
            [ProtoMember(6)]
            public AnnouncementType anType ;
            [ProtoMember(7)]
            public DateTime startTime ;
            [ProtoMember(8)]
            public DateTime endTime ;

            /// <summary>
            /// Overwrites every serialized field of ann except guid, so ann keeps its own identity
            /// while taking this announcement's text, image, type and time window; ann must not be
            /// null.
            /// </summary>
            public void CopyTo(Announcement ann)
            {
                ann.title = this.title;
                ann.content = this.content;
                ann.showIcon = this.showIcon;
                ann.imageUrl = this.imageUrl;
                ann.anType = this.anType;
                ann.startTime = this.startTime;
                ann.endTime = this.endTime;
            }
        }

        /// <summary>
        /// Scene snapshot with a guid, a player list and room settings; players starts empty and
        /// holds the nested BattlePlayerInfo struct, not the Game.BattlePlayerInfo class.
        /// </summary>
        [ProtoContract]
        public class BattleSceneAsyncData
        {
            /// <summary>
            /// A struct, so an entry read out of players is a copy; changing that copy does not
            /// change the list until it is written back.
            /// </summary>
            [ProtoContract]
            public struct BattlePlayerInfo
            {
                [ProtoMember(1)]
                public PlayerInfo plyData;
                [ProtoMember(2)]
                public int check_id;
                [ProtoMember(3)]
                public Guid supportAnchor;
                [ProtoMember(4)]
                public bool isAnchor;
            }

            [ProtoMember(1)]
            public Guid scene_id;
            [ProtoMember(2)]
            public List<BattlePlayerInfo> players = new List<BattlePlayerInfo>();
            [ProtoMember(3)]
            public int res_id;
            [ProtoMember(4)]
            public int number;
            [ProtoMember(5)]
            public int password;
            [ProtoMember(6)]
            public bool isCreate;
            [ProtoMember(7)]
            public Guid creatorGuid;
        }

        [ProtoContract]
        public class StageData
        {
            [ProtoMember(1)]
            public bool mFinish;

            /// <summary>
            /// A byte, so the star count ranges from 0 to 255.
            /// </summary>
            [ProtoMember(2)]
            public byte mStarNumber;

        }

        public class ConstStr
        {
        }

        [ProtoContract]
        public class DevicesData
        {
            [ProtoMember(1)]
            public string devices;
            [ProtoMember(2)]
            public string cusdevices;
        }

        [ProtoContract]
        public class DevicesDetailData
        {
            [ProtoMember(1)]
            public string type;
            [ProtoMember(2)]
            public string model;
        }

        [ProtoContract]
        public class FriendInfo
        {
            [ProtoMember(1)]
            public System.Guid dbId;
            [ProtoMember(2)]
            public bool isOnline;
            [ProtoMember(3)]
            public System.DateTime createTime;
            [ProtoMember(5)]
            public PlayerInfo mFriend;
            /// <summary>
            /// A property rather than a field; protobuf-net still serializes it under tag 6.
            /// </summary>
            [ProtoMember(6)]
            public FriendApplyState state { get; set; }
            [ProtoMember(7)]
            public string mGuildName = "";
            [ProtoMember(9)]
            public int mTeamID;

            /// <summary>
            /// Builds a new entry from the other player's side: dbId, createTime and isOnline are
            /// copied from friend, mFriend becomes ply, and the request direction is mirrored. For
            /// example a friend in SelfApply yields OtherApply and OtherApply yields SelfApply; any
            /// other state is kept as it is. mGuildName and mTeamID are not copied and stay at
            /// their defaults, an empty string and 0. friend itself is left unchanged.
            /// </summary>
            public static FriendInfo ChangeFriend(PlayerInfo ply, FriendInfo friend)
            {
                FriendInfo other = new FriendInfo();
                FriendApplyState state  = friend.state;
                other.dbId = friend.dbId;
                other.createTime = friend.createTime;
                other.isOnline = friend.isOnline;
                other.mFriend = ply;

                if (state == FriendApplyState.OtherApply)
                    state = FriendApplyState.SelfApply;
                else if (state == FriendApplyState.SelfApply)
                    state = FriendApplyState.OtherApply;
                other.state = state;
                return other;
            }
        }
        [ProtoContract]
        public class FriendPlayerInfo
        {
            [ProtoMember(1)]
            public PlayerInfo playInfo = null;
            [ProtoMember(2)]
            public bool isSucceed = false;
        }

        [ProtoContract]
        public class ApplyFriendDate
        {
            [ProtoMember(1)]
            public System.Guid playerGuid;
            [ProtoMember(2)]
            public System.DateTime applyDateTime;
            [ProtoMember(3)]
            public PlayerInfo playInfo;
            /// <summary>
            /// Has no ProtoMember tag, so it is not written with the message and a received copy
            /// leaves it at its default.
            /// </summary>
            public System.Guid dbId;
        }


        [ProtoContract]
        public class GiveGiftDate
        {
            [ProtoMember(1)]
            public System.Guid playerGuid;
            [ProtoMember(2)]
            public System.DateTime giveDateTime;
            [ProtoMember(3)]
            public GiveGiftType state;
        }
        [ProtoContract]
        public class ReceiveGiveGiftDate
        {
            [ProtoMember(1)]
            public PlayerInfo plyinfo;
            [ProtoMember(2)]
            public GiveGiftType state;
            [ProtoMember(3)]
            public System.DateTime createDateTime;
        }
        [ProtoContract]
        public class ServerReceiveGiveGiftDate
        {
            [ProtoMember(1)]
            public GiveGiftType state;
            [ProtoMember(2)]
            public System.DateTime createDateTime;
        }

        [ProtoContract]
        public class ChatPlayerInfo
        {
            /// <summary>
            /// info starts null, so readers need to check it; the two int-keyed dictionaries start
            /// empty.
            /// </summary>
            [ProtoMember(1)]
            public PlayerInfo info = null;
            [ProtoMember(4)]
            public Dictionary<int, BattleResult> battle_result = new Dictionary<int, BattleResult>();
            [ProtoMember(5)]
            public Dictionary<int, int> receive_gifts = new Dictionary<int, int>();
        }
        [ProtoContract]
        public class PlatformData
        {
            [ProtoMember(1)]
            public Int32 id;
            [ProtoMember(2)]
            public String name;
            [ProtoMember(3)]
            public String url;
            [ProtoMember(4)]
            public String version;

            /// <summary>
            /// Updates data only when it is non-null and has the same id; otherwise it returns
            /// without touching anything. id itself is never written, so the pair keeps matching:
            /// ids 3 and 3 copy name, url and version, while 3 and 4 copy nothing.
            /// </summary>
            public void CopyTo(PlatformData data)
            {
                if (data == null || data.id != id)
                    return;
                data.name = name;
                data.url = url;
                data.version = version;
            }
        }

        [ProtoContract]
        public class PlayerAsyncData
        {
            [ProtoMember(1)]
            public PlayerInfo baseInfo = null;
            [ProtoMember(15)]
            public DateTime ServerOpenTime;
            /// <summary>
            /// Starts null, unlike giftPack and itemsDic; its keys are ServerListSysDataKey
            /// objects, which compare by reference.
            /// </summary>
            [ProtoMember(18)]
            public Dictionary<ServerListSysDataKey, List<ServerListSysData>> serverListData=null;
            [ProtoMember(21)]
            public GiftPackData giftPack = new GiftPackData(); 
            /// <summary>
            /// Nested int-keyed maps, starting empty so entries can be added without creating the
            /// outer dictionary first.
            /// </summary>
            [ProtoMember(22)]
            public Dictionary<int, Dictionary<int, int>> itemsDic = new Dictionary<int,Dictionary<int,int>>();
            /// <summary>
            /// The area the player chose (AreaItem); while manual is false the area follows the
            /// player's level.
            /// </summary>
            [ProtoMember(23)]
            public bool manual;
            [ProtoMember(24)]
            public int areaid;
        }

        /// <summary>
        /// 玩家个人信息。
        /// </summary>
        [ProtoContract]
        public class PlayerInfo
        {
            [ProtoMember(1)]
            public String account;
            [ProtoMember(2)]
            public Guid guid;
            [ProtoMember(5)]
            public String name;
            [ProtoMember(6)]
            public int user_id;
            [ProtoMember(8)]
            public string customIcon;
            [ProtoMember(9)]
            public int icon_id;
            [ProtoMember(10)]
            public int complain = 0;    //投诉次数
            [ProtoMember(11)]
            public int level;       //玩家等级
            [ProtoMember(12)]
            public int exp = 0;         //玩家当前经验
            [ProtoMember(13)]
            public string token;
            [ProtoMember(14)]
            public string drabeviaid;
            [ProtoMember(15)]
            public int game_mode;
        }

        /// <summary>
        /// 战场游戏记录
        /// </summary>
        [ProtoContract]
        public class BattleData
        {
            [ProtoMember(1)]
            public int kill_number; //玩家 狼人 击杀玩家数量
            [ProtoMember(2)]
            public int save_number; //玩家 女巫 救人
            [ProtoMember(3)]
            public int drug_number; //玩家 女巫 下药
            [ProtoMember(4)]
            public int guard_number; //玩家 守卫 守人
            [ProtoMember(5)]
            public int check_number; //玩家 警长 查验人
            [ProtoMember(6)]
            public bool is_good = false;  //是否赢了,所有玩家在服务器端一场战斗后给自己加上是否赢,客户端在显示自己是的时候会判断赢输
            [ProtoMember(7)]
            public int police_number; //玩家 警长 当选次数(候选失败的时候不算)
            [ProtoMember(8)]
            public List<int> apply_numbers = new List<int>(); //玩家 参与 警长竞选的情况
            [ProtoMember(9)]
            public List<int> dead_numbers = new List<int>();  //玩家 遗言次数
            [ProtoMember(10)]
            public int skill_player_number = 0;
            [ProtoMember(11)]
            public int skill_kill_number = 0;
            [ProtoMember(12)]
            public int change_police_number = 0;
            [ProtoMember(13)]
            public int out_number = 0;
            [ProtoMember(14)]
            public int kill_self_number = 0;
            [ProtoMember(15)]
            public List<int> giveup_apply_numbers = new List<int>();
        }

        /// <summary>
        /// ply_id and icon_id start at -1 and name at an empty string, so a new entry never has a
        /// null name.
        /// </summary>
        [ProtoContract]
        public class BattleRecordPlayer
        {
            [ProtoMember(1)]
            public int ply_id = -1;
            [ProtoMember(2)]
            public int icon_id = -1;
            [ProtoMember(3)]
            public string name = "";
            [ProtoMember(4)]
            public bool dead = false;
            [ProtoMember(5)]
            public string customIcon;

            [ProtoMember(6)]
            public Guid guid;

        }


        [ProtoContract]
        public class BattleRecords
        {
            /// <summary>
            /// data_list and player_dic start empty; my_number, win_group and room_id start at -1
            /// until set.
            /// </summary>
            [ProtoMember(1)]
            public List<BattleData> data_list = new List<BattleData>();

            [ProtoMember(2)]
            public int my_number = -1;
            /// <summary>
            /// Each value holds one player's id, name, icon, guid and death flag, found by its int
            /// key.
            /// </summary>
            [ProtoMember(3)]
            public Dictionary<int, BattleRecordPlayer> player_dic = new Dictionary<int, BattleRecordPlayer>();

            [ProtoMember(4)]
            public DateTime date_time;	//战斗发生的时间

            [ProtoMember(5)]
            public int win_group = -1;

            [ProtoMember(6)]
            public int room_id = -1;
        }
        /// <summary>
        /// Plain counters and Int32 times; PlayerAsyncData creates one by default, so a new
        /// snapshot starts with a gift pack.
        /// </summary>
        [ProtoContract]
        public class GiftPackData
        {
            [ProtoMember(1)]
            public Int32 lastGetTime;   //上次领取礼包pinba  时间
            [ProtoMember(2)]
            public Int32 nextGiftPack;  //下次吧可以领取的礼包pinba  时间
            [ProtoMember(3)]
            public int getDayCount;     //领取天数
        }
    }
}
