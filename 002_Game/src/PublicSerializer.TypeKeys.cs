/*
 * Maps each supported data type to a fixed integer key and dispatches protobuf reads and writes
 * through that key. The static constructor fills knownTypes once. GetKeyImpl turns a Type into its
 * key, and Deserialize and Serialize switch on the same key to call the typed Read or Write
 * overload. The _N wrappers sit between Deserialize and the Read overloads so that a null starting
 * instance becomes default(T) before the call. The hand-written overloads here handle key/value
 * pairs whose values are dictionaries, lists or nested FriendInfo messages: field 1 is the key,
 * field 2 the value, and any other field is skipped.
 */
namespace Game {
    using Game.Battles.Datas;
    using Game.Data;
    using ProtoBuf;
    using ProtoBuf.Meta;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;


    public sealed partial class PublicSerializer : TypeModel
    {
        /// <summary>
        /// Runs once, before the class is first used, so every instance shares the same table and
        /// no lookup can see it half built.
        /// </summary>
        static PublicSerializer()
        {
            // Keys run without gaps from 0 to 61, hence the capacity of 62. Each number must match
            // the case label for the same type in both Deserialize and Serialize. For example,
            // GiveGiftType gets 0x39 (57): GetKeyImpl returns 57, reading goes through case 0x39
            // to _57, and writing goes to the GiveGiftType Write overload. Each closed generic
            // type gets its own key, and BattlePlayerInfo (5) and
            // BattleSceneAsyncData.BattlePlayerInfo (0x16) are different types with different
            // keys. Adding a type means adding an entry here and a case in both switches.
            knownTypes = new Dictionary<Type, int>(62) { { typeof(TalkData), 0 }, { typeof(SeerData), 1 }, { typeof(PlayerBattleAsyncData), 2 }, { typeof(AnchorInfo), 3 }, { typeof(AnchorUIParam), 4 }, { typeof(BattlePlayerInfo), 5 }, { typeof(Game.Battles.Datas.BattleResult), 6 }, { typeof(BattleStateData), 7 }, { typeof(ObjectBattleAsyncData), 8 }, { typeof(SceneAsyncData), 9 }, { typeof(SceneAsyncInfo), 10 }, { typeof(ScenePlayersData), 11 }, { typeof(ClientUseServerInfo), 12 }, { typeof(ConnectInfoData), 13 }, { typeof(AccountInfo), 14 }, { typeof(Game.Data.Announcement), 15 }, { typeof(AnnouncementType), 0x10 }, { typeof(Game.Data.ApplyFriendDate), 0x11 }, { typeof(Game.Data.BattleData), 0x12 }, { typeof(BattleRecordPlayer), 0x13 },
                { typeof(Game.Data.BattleRecords), 20 }, { typeof(BattleSceneAsyncData), 0x15 }, { typeof(BattleSceneAsyncData.BattlePlayerInfo), 0x16 }, { typeof(ChatPlayerInfo), 0x17 }, { typeof(DevicesData), 0x18 }, { typeof(DevicesDetailData), 0x19 }, { typeof(FriendInfo), 0x1a }, { typeof(FriendPlayerInfo), 0x1b }, { typeof(FriendReceiveGiftKey), 0x1c }, { typeof(GiftPackData), 0x1d }, { typeof(GiveGiftDate), 30 }, { typeof(PlatformData), 0x1f }, { typeof(PlayerAsyncData), 0x20 }, { typeof(PlayerInfo), 0x21 }, { typeof(ReceiveGiveGiftDate), 0x22 }, { typeof(ServerReceiveGiveGiftDate), 0x23 }, { typeof(StageData), 0x24 }, { typeof(GameServerRoom), 0x25 }, { typeof(GameServerStageData), 0x26 }, { typeof(GameServerState), 0x27 },
                { typeof(DrabeviaConfig), 40 }, { typeof(Other), 0x29 }, { typeof(PlayerRankData), 0x2a }, { typeof(PlayerRanking), 0x2b }, { typeof(ServerListSysData), 0x2c }, { typeof(ServerListSysDataKey), 0x2d }, { typeof(SysBuffer), 0x2e }, { typeof(TeamData), 0x2f }, { typeof(TeamPlayerSysData), 0x30 }, { typeof(UInt64Flag), 0x31 }, { typeof(UIntFlag), 50 }, { typeof(PlayerBattleState), 0x33 }, { typeof(KeyValuePair<string, string>), 0x34 }, { typeof(KeyValuePair<int, BattleRecordPlayer>), 0x35 }, { typeof(KeyValuePair<int, Game.Battles.Datas.BattleResult>), 0x36 }, { typeof(KeyValuePair<int, int>), 0x37 },
                { typeof(FriendApplyState), 0x38 }, { typeof(GiveGiftType), 0x39 }, { typeof(KeyValuePair<ServerListSysDataKey, List<ServerListSysData>>), 0x3a }, { typeof(KeyValuePair<int, Dictionary<int, int>>), 0x3b }, { typeof(KeyValuePair<int, List<int>>), 60 }, { typeof(KeyValuePair<Guid, FriendInfo>), 0x3d }
            };
        }

        /// <summary>
        /// Holds no per-instance state; everything it relies on is the static knownTypes table.
        /// </summary>
        public PublicSerializer()
        {
        }

        /// <summary>
        /// Looks up the exact runtime type, so a derived class or a KeyValuePair with other type
        /// arguments is not found and yields -1, a key that matches no case in Deserialize or
        /// Serialize. A known subtype gives its base's key (TalkData 0 and SeerData 1 give
        /// BattleStateData's 7, PlayerBattleAsyncData 2 gives ObjectBattleAsyncData's 8), so it is
        /// written with its ProtoInclude tag and read back as itself where the base is expected.
        /// </summary>
        protected override int GetKeyImpl(Type type)
        {
            int num;
            if (knownTypes.TryGetValue(type, out num))
            {
                return num < 2 ? 7 : num == 2 ? 8 : num;
            }
            return -1;
        }

        /// <summary>
        /// Each _N wrapper serves the case with the same number in Deserialize. When the existing
        /// instance is null it passes default(T) instead of casting, because unboxing null to a
        /// value type throws. It then boxes the typed result back to object. Here key 12 is
        /// ClientUseServerInfo.
        /// </summary>
        internal static object _12(object obj, ProtoReader source) => 
            ((obj != null) ? Read((ClientUseServerInfo) obj, source) : Read(default(ClientUseServerInfo), source));

        internal static object _14(object obj, ProtoReader source) => 
            ((obj != null) ? Read((AccountInfo) obj, source) : Read(default(AccountInfo), source));

        internal static object _16(object obj, ProtoReader source) => 
            ((obj != null) ? Read((AnnouncementType) obj, source) : Read(default(AnnouncementType), source));

        internal static object _22(object obj, ProtoReader source) => 
            ((obj != null) ? Read((BattleSceneAsyncData.BattlePlayerInfo) obj, source) : Read(default(BattleSceneAsyncData.BattlePlayerInfo), source));

        internal static object _28(object obj, ProtoReader source) => 
            ((obj != null) ? Read((FriendReceiveGiftKey) obj, source) : Read(default(FriendReceiveGiftKey), source));

        internal static object _46(object obj, ProtoReader source) => 
            ((obj != null) ? Read((SysBuffer) obj, source) : Read(default(SysBuffer), source));

        internal static object _48(object obj, ProtoReader source) => 
            ((obj != null) ? Read((TeamPlayerSysData) obj, source) : Read(default(TeamPlayerSysData), source));

        internal static object _49(object obj, ProtoReader source) => 
            ((obj != null) ? Read((UInt64Flag) obj, source) : Read(default(UInt64Flag), source));

        internal static object _50(object obj, ProtoReader source) => 
            ((obj != null) ? Read((UIntFlag) obj, source) : Read(default(UIntFlag), source));

        internal static object _51(object obj, ProtoReader source) => 
            ((obj != null) ? Read((PlayerBattleState) obj, source) : Read(default(PlayerBattleState), source));

        /// <summary>
        /// Keys 52 to 55 are KeyValuePair structs, which can never be null, so the null branch
        /// always supplies a pair with a default key and value, e.g. (null, null) for string pairs.
        /// </summary>
        internal static object _52(object obj, ProtoReader source) => 
            ((obj != null) ? Read((KeyValuePair<string, string>) obj, source) : Read(default(KeyValuePair<string, string>), source));

        internal static object _53(object obj, ProtoReader source) => 
            ((obj != null) ? Read((KeyValuePair<int, BattleRecordPlayer>) obj, source) : Read(default(KeyValuePair<int, BattleRecordPlayer>), source));

        internal static object _54(object obj, ProtoReader source) => 
            ((obj != null) ? Read((KeyValuePair<int, Game.Battles.Datas.BattleResult>) obj, source) : Read(default(KeyValuePair<int, Game.Battles.Datas.BattleResult>), source));

        /// <summary>
        /// The typed Read that _55 reaches is also called directly by the dictionary reader below,
        /// once for every entry.
        /// </summary>
        internal static object _55(object obj, ProtoReader source) => 
            ((obj != null) ? Read((KeyValuePair<int, int>) obj, source) : Read(default(KeyValuePair<int, int>), source));

        internal static object _56(object obj, ProtoReader source) => 
            ((obj != null) ? Read((FriendApplyState) obj, source) : Read(default(FriendApplyState), source));

        internal static object _57(object obj, ProtoReader source) => 
            ((obj != null) ? Read((GiveGiftType) obj, source) : Read(default(GiveGiftType), source));

        /// <summary>
        /// Key 58 pairs a ServerListSysDataKey with a whole list of ServerListSysData in one value.
        /// </summary>
        internal static object _58(object obj, ProtoReader source) => 
            ((obj != null) ? Read((KeyValuePair<ServerListSysDataKey, List<ServerListSysData>>) obj, source) : Read(default(KeyValuePair<ServerListSysDataKey, List<ServerListSysData>>), source));

        /// <summary>
        /// Routes to the hand-written dictionary reader below.
        /// </summary>
        internal static object _59(object obj, ProtoReader source) => 
            ((obj != null) ? Read((KeyValuePair<int, Dictionary<int, int>>) obj, source) : Read(default(KeyValuePair<int, Dictionary<int, int>>), source));

        internal static object _6(object obj, ProtoReader source) => 
            ((obj != null) ? Read((Game.Battles.Datas.BattleResult) obj, source) : Read(default(Game.Battles.Datas.BattleResult), source));

        /// <summary>
        /// Routes to the list reader below, which appends to the list already held by the incoming
        /// pair.
        /// </summary>
        internal static object _60(object obj, ProtoReader source) => 
            ((obj != null) ? Read((KeyValuePair<int, List<int>>) obj, source) : Read(default(KeyValuePair<int, List<int>>), source));

        /// <summary>
        /// Routes to the Guid/FriendInfo pair reader below; the default seed has Guid.Empty and a
        /// null FriendInfo.
        /// </summary>
        internal static object _61(object obj, ProtoReader source) => 
            ((obj != null) ? Read((KeyValuePair<Guid, FriendInfo>) obj, source) : Read(default(KeyValuePair<Guid, FriendInfo>), source));

        /// <summary>
        /// Reads a pair whose value is a map of int to int. Field 1 is the key as a varint, and
        /// each occurrence of field 2 is one length-delimited entry. It starts from the incoming
        /// key and dictionary, so fields absent from the stream keep those values. Entries are
        /// added to the dictionary already held by obj, not to a copy.
        /// </summary>
        private static KeyValuePair<int, Dictionary<int, int>> Read(KeyValuePair<int, Dictionary<int, int>> obj, ProtoReader source)
        {
            int num;
            int key = obj.Key;
            Dictionary<int, int> value = obj.Value;
            // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends
            // the loop. A later repeat of field 1 overwrites the key, and a later field 2 keeps
            // filling the same dictionary.
            while ((num = source.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        key = source.ReadInt32();
                        break;

                    case 2:
                    {
                        Dictionary<int, int> dictionary2 = value;
                        // The dictionary is created only when field 2 appears, so a pair with no
                        // field 2 comes back with a null value rather than an empty one.
                        if (value == null)
                        {
                            value = new Dictionary<int, int>();
                        }
                        // Remembering the field number lets TryReadFieldHeader consume the next
                        // header only if it is another field 2; any other header is left for the
                        // outer loop.
                        int field = source.FieldNumber;
                        do
                        {
                            // Each entry starts from a zeroed pair and is read by the
                            // KeyValuePair<int, int> overload inside its own sub-item.
                            KeyValuePair<int, int> pair = new KeyValuePair<int, int>();
                            KeyValuePair<int, int> pair2 = pair;
                            // StartSubItem limits the reader to this entry's length prefix, and
                            // EndSubItem restores the outer limit. The two must stay paired with
                            // the same token, or the rest of the outer message is read from the
                            // wrong position.
                            SubItemToken token = ProtoReader.StartSubItem(source);
                            // Entries are added through ICollection<KeyValuePair>.Add. On a
                            // Dictionary this throws ArgumentException for a repeated inner key,
                            // such as two entries both keyed 3, rather than overwriting.
                            KeyValuePair<int, int> pair3 = Read(pair2, source);
                            ProtoReader.EndSubItem(token, source);
                            ((ICollection<KeyValuePair<int, int>>) value).Add(pair3);
                        }
                        while (source.TryReadFieldHeader(field));
                        Dictionary<int, int> dictionary = ((dictionary2 == value) ? null : value);
                        if (dictionary != null)
                        {
                            value = dictionary;
                            break;
                        }
                        break;
                    }
                    // Any field other than 1 or 2 is skipped according to its wire type, so extra
                    // fields in a message do not stop the read.
                    default:
                        source.SkipField();
                        break;
                }
            }
            // KeyValuePair is immutable, so the result is a new pair. For an empty message it
            // equals the incoming pair; a default seed returns key 0 and a null dictionary.
            obj = new KeyValuePair<int, Dictionary<int, int>>(key, value);
            return obj;
        }

        /// <summary>
        /// Reads a pair of an int key and a list of ints, accepting field 2 in both protobuf
        /// encodings. In the packed form one length-delimited field holds all the values; in the
        /// unpacked form each value has its own field header. The incoming list is appended to in
        /// place, so a caller passing a filled list gets that same list back with more items.
        /// </summary>
        private static KeyValuePair<int, List<int>> Read(KeyValuePair<int, List<int>> obj, ProtoReader source)
        {
            int num;
            int key = obj.Key;
            List<int> list = obj.Value;
            while ((num = source.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        key = source.ReadInt32();
                        break;

                    case 2:
                        if (list == null)
                        {
                            list = new List<int>();
                        }
                        // Wire type String marks the packed form. For the list [3, 5], packed
                        // bytes are the header 0x12, the length 2, then 0x03 0x05. Unpacked bytes
                        // are 0x10 0x03 0x10 0x05. Both read as [3, 5].
                        if (source.WireType == WireType.String)
                        {
                            SubItemToken token = ProtoReader.StartSubItem(source);
                            // HasSubValue stays true until the packed block's length is used up,
                            // and each value inside is read as a varint.
                            while (ProtoReader.HasSubValue(WireType.Variant, source))
                            {
                                list.Add(source.ReadInt32());
                            }
                            ProtoReader.EndSubItem(token, source);
                        }
                        else
                        {
                            // Consecutive field 2 headers are consumed here. One that arrives
                            // after another field re-enters this case and appends to the same
                            // list.
                            int field = source.FieldNumber;
                            do
                            {
                                list.Add(source.ReadInt32());
                            }
                            while (source.TryReadFieldHeader(field));
                        }
                        break;

                    default:
                        source.SkipField();
                        break;
                }
            }
            // A pair with no field 2 returns the incoming list unchanged, which is null for a
            // default seed.
            return new KeyValuePair<int, List<int>>(key, list);
        }

        /// <summary>
        /// Reads a pair of a Guid key and a FriendInfo value. Field 1 is a Guid in protobuf-net's
        /// BCL layout, read by BclHelpers.ReadGuid. Field 2 is a nested FriendInfo message, read
        /// into the FriendInfo the pair already holds.
        /// </summary>
        private static KeyValuePair<Guid, FriendInfo> Read(KeyValuePair<Guid, FriendInfo> obj, ProtoReader source)
        {
            int num;
            Guid key = obj.Key;
            FriendInfo info = obj.Value;
            while ((num = source.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        key = BclHelpers.ReadGuid(source);
                        break;

                    case 2:
                    {
                        SubItemToken token = ProtoReader.StartSubItem(source);
                        // The FriendInfo overload receives the current instance, so a repeated
                        // field 2 continues filling the same object. A null result leaves the
                        // previous value in place.
                        FriendInfo info2 = Read(info, source);
                        ProtoReader.EndSubItem(token, source);
                        if (info2 != null)
                        {
                            info = info2;
                        }
                        break;
                    }
                    default:
                        source.SkipField();
                        break;
                }
            }
            return new KeyValuePair<Guid, FriendInfo>(key, info);
        }

        /// <summary>
        /// Writes the key first as field 1, even when it is 0, then each element as its own field 2
        /// varint: the unpacked form taken by the reader's else branch. A null list and an empty
        /// list both write no field 2, so either reads back as null from a default seed. Negative
        /// values take ten bytes each as int32 varints.
        /// </summary>
        private static void Write(KeyValuePair<int, List<int>> obj, ProtoWriter dest)
        {
            int key = obj.Key;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
            ProtoWriter.WriteInt32(key, dest);
            List<int> value = obj.Value;
            if (value != null)
            {
                foreach (int num2 in value)
                {
                    ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
                    ProtoWriter.WriteInt32(num2, dest);
                }
            }
        }

        /// <summary>
        /// Always writes the Guid as field 1, including Guid.Empty. The FriendInfo is written as
        /// field 2 only when it is not null, so a null value reads back as the seed's null.
        /// </summary>
        private static void Write(KeyValuePair<Guid, FriendInfo> obj, ProtoWriter dest)
        {
            Guid key = obj.Key;
            // A Guid goes out as a length-delimited nested message, hence wire type String,
            // matching BclHelpers.ReadGuid on the read side.
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            BclHelpers.WriteGuid(key, dest);
            FriendInfo info = obj.Value;
            if (info != null)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
                // StartSubItem and EndSubItem frame the nested FriendInfo and supply its length
                // prefix once the size is known, so Write for FriendInfo must sit between them.
                SubItemToken token = ProtoWriter.StartSubItem(info, dest);
                Write(info, dest);
                ProtoWriter.EndSubItem(token, dest);
            }
        }

        /// <summary>
        /// Fills or creates the object for a key from GetKeyImpl. Here value is the existing
        /// instance, or null to start fresh, and the typed Read returns the result, boxed for value
        /// types. Cases that cast value directly rely on that cast accepting null, while those
        /// routed through _N wrappers substitute default(T). An unknown key, including -1, returns
        /// null without touching the reader.
        /// </summary>
        protected override object Deserialize(int key, object value, ProtoReader source)
        {
            switch (key)
            {
                case 0:
                    return Read((TalkData) value, source);

                case 1:
                    return Read((SeerData) value, source);

                case 2:
                    return Read((PlayerBattleAsyncData) value, source);

                case 3:
                    return Read((AnchorInfo) value, source);

                case 4:
                    return Read((AnchorUIParam) value, source);

                case 5:
                    return Read((BattlePlayerInfo) value, source);

                case 6:
                    return _6(value, source);

                case 7:
                    return Read((Game.Battles.Datas.BattleStateData) value, source);

                case 8:
                    return Read((ObjectBattleAsyncData) value, source);

                case 9:
                    return Read((SceneAsyncData) value, source);

                case 10:
                    return Read((SceneAsyncInfo) value, source);

                case 11:
                    return Read((ScenePlayersData) value, source);

                case 12:
                    return _12(value, source);

                case 13:
                    return Read((ConnectInfoData) value, source);

                case 14:
                    return _14(value, source);

                case 15:
                    return Read((Game.Data.Announcement) value, source);

                case 0x10:
                    return _16(value, source);

                case 0x11:
                    return Read((Game.Data.ApplyFriendDate) value, source);

                case 0x12:
                    return Read((Game.Data.BattleData) value, source);

                case 0x13:
                    return Read((BattleRecordPlayer) value, source);

                case 20:
                    return Read((Game.Data.BattleRecords) value, source);

                case 0x15:
                    return Read((BattleSceneAsyncData) value, source);

                case 0x16:
                    return _22(value, source);

                case 0x17:
                    return Read((ChatPlayerInfo) value, source);

                case 0x18:
                    return Read((DevicesData) value, source);

                case 0x19:
                    return Read((DevicesDetailData) value, source);

                case 0x1a:
                    return Read((FriendInfo) value, source);

                case 0x1b:
                    return Read((FriendPlayerInfo) value, source);

                case 0x1c:
                    return _28(value, source);

                case 0x1d:
                    return Read((GiftPackData) value, source);

                case 30:
                    return Read((GiveGiftDate) value, source);

                case 0x1f:
                    return Read((PlatformData) value, source);

                case 0x20:
                    return Read((PlayerAsyncData) value, source);

                case 0x21:
                    return Read((PlayerInfo) value, source);

                case 0x22:
                    return Read((ReceiveGiveGiftDate) value, source);

                case 0x23:
                    return Read((ServerReceiveGiveGiftDate) value, source);

                case 0x24:
                    return Read((StageData) value, source);

                case 0x25:
                    return Read((GameServerRoom) value, source);

                case 0x26:
                    return Read((GameServerStageData) value, source);

                case 0x27:
                    return Read((GameServerState) value, source);

                case 40:
                    return Read((DrabeviaConfig) value, source);

                case 0x29:
                    return Read((Other) value, source);

                case 0x2a:
                    return Read((PlayerRankData) value, source);

                case 0x2b:
                    return Read((PlayerRanking) value, source);

                case 0x2c:
                    return Read((ServerListSysData) value, source);

                case 0x2d:
                    return Read((ServerListSysDataKey) value, source);

                case 0x2e:
                    return _46(value, source);

                case 0x2f:
                    return Read((TeamData) value, source);

                case 0x30:
                    return _48(value, source);

                case 0x31:
                    return _49(value, source);

                case 50:
                    return _50(value, source);

                case 0x33:
                    return _51(value, source);

                case 0x34:
                    return _52(value, source);

                case 0x35:
                    return _53(value, source);

                case 0x36:
                    return _54(value, source);

                case 0x37:
                    return _55(value, source);

                case 0x38:
                    return _56(value, source);

                case 0x39:
                    return _57(value, source);

                case 0x3a:
                    return _58(value, source);

                case 0x3b:
                    return _59(value, source);

                case 60:
                    return _60(value, source);

                // 0x3d (61) is the highest key in the table; any larger key falls through to
                // return null.
                case 0x3d:
                    return _61(value, source);
            }
            return null;
        }

        /// <summary>
        /// Writes value with the Write overload for its key. The caller supplies the key from
        /// GetKeyImpl and must make value match it: each case casts without checking, so a mismatch
        /// throws InvalidCastException. Unlike the read path, a null value for a value-type key
        /// throws here. An unknown key, including -1, writes nothing and raises no error.
        /// </summary>
        protected override void Serialize(int key, object value, ProtoWriter dest)
        {
            switch (key)
            {
                case 0:
                    Write((TalkData) value, dest);
                    return;

                case 1:
                    Write((SeerData) value, dest);
                    return;

                case 2:
                    Write((PlayerBattleAsyncData) value, dest);
                    return;

                case 3:
                    Write((AnchorInfo) value, dest);
                    return;

                case 4:
                    Write((AnchorUIParam) value, dest);
                    return;

                case 5:
                    Write((BattlePlayerInfo) value, dest);
                    return;

                case 6:
                    Write((Game.Battles.Datas.BattleResult) value, dest);
                    return;

                case 7:
                    Write((Game.Battles.Datas.BattleStateData) value, dest);
                    return;

                case 8:
                    Write((ObjectBattleAsyncData) value, dest);
                    return;

                case 9:
                    Write((SceneAsyncData) value, dest);
                    return;

                case 10:
                    Write((SceneAsyncInfo) value, dest);
                    return;

                case 11:
                    Write((ScenePlayersData) value, dest);
                    return;

                case 12:
                    Write((ClientUseServerInfo) value, dest);
                    return;

                case 13:
                    Write((ConnectInfoData) value, dest);
                    return;

                case 14:
                    Write((AccountInfo) value, dest);
                    return;

                case 15:
                    Write((Game.Data.Announcement) value, dest);
                    return;

                case 0x10:
                    Write((AnnouncementType) value, dest);
                    return;

                case 0x11:
                    Write((Game.Data.ApplyFriendDate) value, dest);
                    return;

                case 0x12:
                    Write((Game.Data.BattleData) value, dest);
                    return;

                case 0x13:
                    Write((BattleRecordPlayer) value, dest);
                    return;

                case 20:
                    Write((Game.Data.BattleRecords) value, dest);
                    return;

                case 0x15:
                    Write((BattleSceneAsyncData) value, dest);
                    return;

                case 0x16:
                    Write((BattleSceneAsyncData.BattlePlayerInfo) value, dest);
                    return;

                case 0x17:
                    Write((ChatPlayerInfo) value, dest);
                    return;

                case 0x18:
                    Write((DevicesData) value, dest);
                    return;

                case 0x19:
                    Write((DevicesDetailData) value, dest);
                    return;

                case 0x1a:
                    Write((FriendInfo) value, dest);
                    return;

                case 0x1b:
                    Write((FriendPlayerInfo) value, dest);
                    return;

                case 0x1c:
                    Write((FriendReceiveGiftKey) value, dest);
                    return;

                case 0x1d:
                    Write((GiftPackData) value, dest);
                    return;

                case 30:
                    Write((GiveGiftDate) value, dest);
                    return;

                case 0x1f:
                    Write((PlatformData) value, dest);
                    return;

                case 0x20:
                    Write((PlayerAsyncData) value, dest);
                    return;

                case 0x21:
                    Write((PlayerInfo) value, dest);
                    return;

                case 0x22:
                    Write((ReceiveGiveGiftDate) value, dest);
                    return;

                case 0x23:
                    Write((ServerReceiveGiveGiftDate) value, dest);
                    return;

                case 0x24:
                    Write((StageData) value, dest);
                    return;

                case 0x25:
                    Write((GameServerRoom) value, dest);
                    return;

                case 0x26:
                    Write((GameServerStageData) value, dest);
                    return;

                case 0x27:
                    Write((GameServerState) value, dest);
                    return;

                case 40:
                    Write((DrabeviaConfig) value, dest);
                    return;

                case 0x29:
                    Write((Other) value, dest);
                    return;

                case 0x2a:
                    Write((PlayerRankData) value, dest);
                    return;

                case 0x2b:
                    Write((PlayerRanking) value, dest);
                    return;

                case 0x2c:
                    Write((ServerListSysData) value, dest);
                    return;

                case 0x2d:
                    Write((ServerListSysDataKey) value, dest);
                    return;

                case 0x2e:
                    Write((SysBuffer) value, dest);
                    return;

                case 0x2f:
                    Write((TeamData) value, dest);
                    return;

                case 0x30:
                    Write((TeamPlayerSysData) value, dest);
                    return;

                case 0x31:
                    Write((UInt64Flag) value, dest);
                    return;

                case 50:
                    Write((UIntFlag) value, dest);
                    return;

                case 0x33:
                    Write((PlayerBattleState) value, dest);
                    return;

                // Keys 0x34 to 0x37 hand their pairs by value to Write overloads for each pair
                // type.
                case 0x34:
                    Write((KeyValuePair<string, string>) value, dest);
                    return;

                case 0x35:
                    Write((KeyValuePair<int, BattleRecordPlayer>) value, dest);
                    return;

                case 0x36:
                    Write((KeyValuePair<int, Game.Battles.Datas.BattleResult>) value, dest);
                    return;

                case 0x37:
                    Write((KeyValuePair<int, int>) value, dest);
                    return;

                case 0x38:
                    Write((FriendApplyState) value, dest);
                    return;

                case 0x39:
                    Write((GiveGiftType) value, dest);
                    return;

                case 0x3a:
                    Write((KeyValuePair<ServerListSysDataKey, List<ServerListSysData>>) value, dest);
                    return;

                case 0x3b:
                    Write((KeyValuePair<int, Dictionary<int, int>>) value, dest);
                    return;

                case 60:
                    // Goes to the list writer above, so a list at key 60 may have been read in
                    // packed form but is always written unpacked.
                    Write((KeyValuePair<int, List<int>>) value, dest);
                    return;

                case 0x3d:
                    // Uses the Guid/FriendInfo writer above, which omits field 2 when the
                    // FriendInfo is null.
                    Write((KeyValuePair<Guid, FriendInfo>) value, dest);
                    return;
            }
        }
    }
}
