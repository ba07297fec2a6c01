/*
 * Protobuf-net message types for a battle scene's shared state. BattleStateData is an empty base
 * whose subtypes TalkData and SeerData are told apart on the wire by ProtoInclude tags 100 and
 * 101, so one states list in SceneAsyncData can mix them. ObjectBattleAsyncData uses the same
 * scheme for PlayerBattleAsyncData, and ScenePlayersData lists those per-player records.
 * SceneAsyncData also carries room, day, stage and a BattleRecords snapshot, while SceneAsyncInfo
 * holds only a scene guid and resource id. Tag numbers, not field order, fix the layout, so a tag
 * change has to be made on every side at once.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Game.Data;
using Game.Battles.Datas;

namespace Game
{
    namespace Battles
    {
        namespace Datas
        {
            //一场战斗中必须恢复的数据集合
            //首先说明,一场战斗中必须同步的数据 有:
            //  玩家数据
            //  谁该说话了
            //  谁是警长
            //  当前是第几轮
            //  阶段
            //  是否有人死亡
            //  投票是否计票完毕(计票完毕的条件  注:我们策划中的一张桌子明确规有 一人超时默认弃票)  
            //  等等.....
            //为了简单起见,我们做了一张总表应对 除战斗记录以外的所有数据! (我们这样做的目的是避免多次经
            //过服务器中转)
            [ProtoContract]
            [ProtoInclude(100, typeof(TalkData))]
            [ProtoInclude(101, typeof(SeerData))]
            public class BattleStateData
            {
            }

            /// <summary>
            /// Speaking-turn state: a subtype's fields are written in a nested message under the
            /// base's include tag, so its tags restart at 1.
            /// </summary>
            [ProtoContract]
            public class TalkData : BattleStateData
            {
                [ProtoMember(1)]
                public int talking_pos;
                [ProtoMember(2)]
                public float talkTime;
                [ProtoMember(3)]
                public int next_talk_pos;
            }

            [ProtoContract]
            public class SeerData : BattleStateData
            {
                /// <summary>
                /// Starts as an empty list, so code holding a new instance can add to it without a
                /// null check.
                /// </summary>
                [ProtoMember(1)]
                public List<int> seer_list = new List<int>();
            }
        }

        namespace Datas
        {
            /// <summary>
            /// 玩家类中必须异步的数据
            /// </summary>
            [ProtoContract]
            [ProtoInclude(100, typeof(PlayerBattleAsyncData))]
            public class ObjectBattleAsyncData
            {
                [ProtoMember(1)]
                public int id;
            }

            /// <summary>
            /// Tag 1 here does not clash with the base's id at tag 1, because these fields are
            /// written inside the base's include field 100.
            /// </summary>
            [ProtoContract]
            public class PlayerBattleAsyncData : ObjectBattleAsyncData
            {
                [ProtoMember(1)]
                public PlayerInfo info;
                [ProtoMember(2)]
                public int pos;
                [ProtoMember(3)]
                public int ply_id;
                [ProtoMember(4)]
                public string video_sn;
                [ProtoMember(5)]
                public bool dead = false;
                [ProtoMember(6)]
                public string video_uid;
                [ProtoMember(7)]
                public string video_usign;
                [ProtoMember(8)]
                public bool is_ready = false;
                [ProtoMember(9)]
                public PlayerBattleState state;
            }

            /// <summary>
            /// 玩家进入场景后必须的数据 用于场景信息的异步
            /// </summary>
            [ProtoContract]
            public class SceneAsyncInfo
            {
                [ProtoMember(1)]
                public Guid guid;
                [ProtoMember(2)]
                public int res_id;
            }

            [ProtoContract]
            public class SceneAsyncData
            {
                //请注意,对于异步场景数据,必须是需要的时候才传,例如scene_state,只有刚刚进入和在状态改变的时候回传
                // 包有scene_pos, talk_state, vote_state, hunter_state, witch_state, police_state,seer_state
                [ProtoMember(7)]
                public List<BattleStateData> states = new List<BattleStateData>();
                /// <summary>
                /// Declared after states yet tagged 2, while states is tag 7; reading and writing
                /// follow the tags, so moving declarations around changes nothing on the wire.
                /// </summary>
                [ProtoMember(2)]
                public bool BattleStart = false; //游戏开始
                [ProtoMember(3)]
                public int room_id;
                [ProtoMember(4)]
                public Guid guid;
                [ProtoMember(5)]
                public int police;
                [ProtoMember(6)]
                public string video_room_id;
                [ProtoMember(8)]
                public int day;     //天数
                [ProtoMember(9)]
                public int stage;   //阶段
                /// <summary>
                /// Starts non-null, like states, so a fresh instance already has an empty record to
                /// fill.
                /// </summary>
                [ProtoMember(10)]
                public Data.BattleRecords record = new Game.Data.BattleRecords();
                [ProtoMember(11)]
                public bool ShowVoted;
                [ProtoMember(12)]
                public int OwnerPos;
                [ProtoMember(13)]
                public int number;
                [ProtoMember(14)]
                public int password;
                [ProtoMember(15)]
                public bool is_create;
                [ProtoMember(16)]
                public bool world_match;
            }

            [ProtoContract]
            public class ScenePlayersData
            {
                /// <summary>
                /// Typed as the base, so an entry can be any included subtype and comes back as
                /// that subtype after reading.
                /// </summary>
                [ProtoMember(1)]
                public List<ObjectBattleAsyncData> PlayerDatas = new List<ObjectBattleAsyncData>();
            }

        }
    }
}
