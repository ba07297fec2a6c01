/*
 * Shared definitions: platform name strings and the SystemId enum, then protobuf-net messages for
 * rankings, teams, server and area lists, live rooms, server load reports and connection
 * parameters. Most types are plain fields whose tag numbers fix the wire layout. The code that
 * acts is in SysBuffer, whose length treats a missing array as empty, and in UIntFlag and
 * UInt64Flag. Those two pack booleans into one unsigned word addressed by bit index, ignore
 * indexes past the word's width, and build all-clear or all-set values through make.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Game.Data;

namespace Game
{
    // 系統數據

    /// <summary>
    /// 系統數據
    /// </summary>
    public class SystemData
    {
        public const string ANDROID_NAME = "Android";
        public const string IOS_NAME = "IOS";
        public const string PC_NAME = "PC";
        /// <summary>
        /// Pc, Ios and Android get values 0, 1 and 2 in declaration order, so reordering them
        /// changes any stored or sent number.
        /// </summary>
        public enum SystemId
        {
            Pc,
            Ios,
            Android,
        }
    }

    /// <summary>
    /// None of the fields has an initializer, so each is null after construction until assigned or
    /// read in.
    /// </summary>
    [ProtoContract]
    public class Other
    {
        [ProtoMember(1)]
        public Dictionary<string, string> m1;
        [ProtoMember(2)]
        public byte[] m2;
        [ProtoMember(3)]
        public Dictionary<int, List<int>> m3;
        [ProtoMember(4)]
        public Dictionary<int, Battles.Datas.BattleResult> m4;
        [ProtoMember(5)]
        public Collections.Queue<BattleRecords> m5;
        [ProtoMember(6)]
        public Dictionary<int, int> m6;
        [ProtoMember(7)]
        public Dictionary<ServerListSysDataKey, List<ServerListSysData>> m7;
        [ProtoMember(8)]
        public Dictionary<Guid, FriendInfo> m8;
        [ProtoMember(9)]
        public Dictionary<int,Dictionary<int,int>> m9;
    }

    /// <summary>
    /// A struct wrapping one byte array; copies of the struct share the same array.
    /// </summary>
    [ProtoContract]
    public struct SysBuffer
    {
        [ProtoMember(1)]
        public byte[] data;

        /// <summary>
        /// Gives 0 for a null array, so callers can read the size without checking data first.
        /// </summary>
        public int length
        {
            get{
                if(data == null)
                    return 0;
                return data.Length;
            }
        }
    }

    [ProtoContract]
    public class PlayerRankData
    {
        [ProtoMember(1)]
        public string name;
        [ProtoMember(2)]
        public int ranking;
        [ProtoMember(3)]
        public int score;
    }

    [ProtoContract]
    public class PlayerRanking
    {
        [ProtoMember(1)]
        public string name;
        [ProtoMember(2)]
        public int ranking;
        [ProtoMember(3)]
        public int wins;
        [ProtoMember(4)]
        public float rate;
        [ProtoMember(5)]
        public int level;
        [ProtoMember(6)]
        public Guid guid;
    }

    [ProtoContract]
    public class TeamData
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int code;
        [ProtoMember(3)]
        public int game_type;
        [ProtoMember(4)]
        public Guid owner_id;
        /// <summary>
        /// Starts empty, so players can be added at once.
        /// </summary>
        [ProtoMember(5)]
        public List<TeamPlayerSysData> players = new List<TeamPlayerSysData>();
    }

    /// <summary>
    /// Distinct from the nested BattleSceneAsyncData.BattlePlayerInfo struct; inside
    /// BattleSceneAsyncData the short name means the nested struct.
    /// </summary>
    [ProtoContract]
    public class BattlePlayerInfo
    {
        [ProtoMember(1)]
        public Guid guid;
        [ProtoMember(2)]
        public int icon;
        [ProtoMember(3)]
        public int ply_id;
        [ProtoMember(4)]
        public int pos;
    }

    [ProtoContract]
    public class ServerListSysData
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int player_count;
        [ProtoMember(3)]
        public int game_mode;
        [ProtoMember(4)]
        public int mode_name;
        [ProtoMember(5)]
        public int police;
        [ProtoMember(6)]
        public string icon;
        [ProtoMember(7)]
        public int roomtype;
        [ProtoMember(8)]
        public int[] players;
        [ProtoMember(10)]
        public string name;
        [ProtoMember(11)]
        public string imgpath;
        /// <summary>
        /// The area list's fields (AreaUI, AreaItem): its group's title and order, the complaint
        /// count from which it is open (-1: not a locked area), the level it needs (-1: none) and
        /// the level from which it is the player's area by default.
        /// </summary>
        [ProtoMember(12)]
        public string titleName;
        [ProtoMember(13)]
        public int titleOrder;
        [ProtoMember(14)]
        public int isPrison;
        [ProtoMember(15)]
        public int needLevel;
        [ProtoMember(16)]
        public int defaultLevel;
    }

    /// <summary>
    /// Used as a dictionary key in PlayerAsyncData and Other, but it overrides neither Equals nor
    /// GetHashCode, so lookups match only the exact instance used as the key, not a copy with equal
    /// fields.
    /// </summary>
    [ProtoContract]
    public class ServerListSysDataKey
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public string tip;
        [ProtoMember(4)]
        public string des;
        [ProtoMember(5)]
        public int level;
        [ProtoMember(6)]
        public string img;

    }

    //直播房间
    [ProtoContract]
    public class AnchorInfo
    {
        [ProtoMember(1)]
        public int    id;
        [ProtoMember(2)]
        public bool   valid;
        [ProtoMember(3)]
        public Guid   playerID;
        [ProtoMember(4)]
        public string anchorID;
        [ProtoMember(5)]
        public string anchorIcon;
        [ProtoMember(6)]
        public string anchorName;
        [ProtoMember(7)]
        public string drabeviaAccount;
        [ProtoMember(8)]
        public int    supportCount;
        [ProtoMember(9)]
        public int    state;
        [ProtoMember(10)]
        public int roomID;
        [ProtoMember(11)]
        public int roomKey;
        [ProtoMember(12)]
        public string    gameName;
        [ProtoMember(13)]
        public int pos;
    }
    [ProtoContract]
    public class AnchorUIParam
    {
        [ProtoMember(1)]
        public List<AnchorInfo>	anchorList;
        [ProtoMember(2)]
        public List<Guid>		supportList; 
        [ProtoMember(3)]
        public string			text;
    }
    //进入游戏，弹出提示
    [ProtoContract]
    public class DrabeviaConfig
    {
        [ProtoMember(1)]
        public DateTime start;
        [ProtoMember(2)]
        public DateTime end;
        [ProtoMember(3)]
        public string text;
    }

    #region 服务器状态数据（用于更新login服的服务器状态）
    [ProtoContract]
    public class GameServerStageData
    {
        [ProtoMember(1)]
        public GameServerState[] allServer;
        [ProtoMember(2)]
        public int playerCount;
    }
    [ProtoContract]
    public class GameServerState
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int OnlineAccountCount;
        [ProtoMember(3)]
        public int ClientNetCount;
        [ProtoMember(4)]
        public int curTime;
        [ProtoMember(5)]
        public int allPlayerCount;
    }
    [ProtoContract]
    public class GameServerRoom
    {
        [ProtoMember(1)]
        public int count;
    }
    #endregion

    [ProtoContract]
    public class ConnectInfoData
    {
        [ProtoMember(1)]
        public string ServiceType;
        [ProtoMember(2)]
        public Guid guid;
        /// <summary>
        /// Starts empty, so parameters can be added by name right away.
        /// </summary>
        [ProtoMember(3)]
        public Dictionary<string,string> _params = new Dictionary<string,string>();
    }

    #region Flag

    [ProtoContract]
    public struct UIntFlag
    {
        [ProtoMember(1)]
        public uint mValue;

        /// <summary>
        /// Reads or writes bit index of mValue. For index 3 the mask is 1 &lt;&lt; 3 = 8: writing
        /// true ORs 8 in, writing false ANDs with ~8, and the other bits stay as they were. An
        /// index of 32 or more reads false and a write to it is dropped. The setter casts the mask
        /// to uint because 1 &lt;&lt; index is an int, negative at index 31.
        /// </summary>
        public bool this[int index]
        {
            get
            {
                if (index >= 32)
                    return false;

                return (mValue & (1 << index)) != 0;
            }
            set
            {
                if (index >= 32)
                    return;

                if (value)
                    mValue |= (uint)(1 << index);
                else
                    mValue &=~(uint)(1 << index);
            }
        }

        /// <summary>
        /// True only when no bit is set.
        /// </summary>
        public bool empoty
        {
            get{return mValue == 0;}
        }

        public static UIntFlag make()
        {
            return make(false);
        }

        /// <summary>
        /// make(true) sets all 32 bits so every index below 32 reads true; make(false), which
        /// make() calls, leaves them all clear, the same as a default struct.
        /// </summary>
        public static UIntFlag make(bool initValues)
        {
            UIntFlag uf = new UIntFlag();
            if (initValues)
                uf.mValue = 0xffffffff;
            else
                uf.mValue = 0x00000000;

            return uf;
        }
    }

    [ProtoContract]
    public struct UInt64Flag
    {
        [ProtoMember(1)]
        public UInt64 mValue;

        /// <summary>
        /// Same scheme over 64 bits: 1UL keeps the shift in 64-bit arithmetic, so index 63 reaches
        /// the top bit, whereas an int 1 would shift only within 32 bits. Indexes of 64 or more
        /// read false and their writes are dropped.
        /// </summary>
        public bool this[int index]
        {
            get
            {
                if (index >= 64)
                    return false;

                return (mValue & (1UL << index)) != 0;
            }
            set
            {
                if (index >= 64)
                    return;

                if (value)
                    mValue |= 1UL << index;
                else
                    mValue &= ~(1UL << index);
            }
        }

        public bool empoty
        {
            get { return mValue == 0; }
        }

        /// <summary>
        /// Sets all 64 bits for true and clears them for false, the same as Clear.
        /// </summary>
        public UInt64Flag(bool initValues = false)
        {
            if (initValues)
                mValue = 0xffffffffffffffff;
            else
                mValue = 0x00000000;
        }

        public void Clear(bool initValues = false)
        {
            if (initValues)
                mValue = 0xffffffffffffffff;
            else
                mValue = 0x00000000;
        }

        public static UInt64Flag make()
        {
            return make(false);
        }

        /// <summary>
        /// Builds through Clear, so make(true) reads true at indexes 0 to 63 and make() reads false
        /// at each of them.
        /// </summary>
        public static UInt64Flag make(bool initValues)
        {
            UInt64Flag uf = new UInt64Flag();
            uf.Clear(initValues);
            return uf;
        }
    }
    #endregion
}
