/*
 * Converts PlayerInfo, the two gift record types, StageData, the server status types and
 * DrabeviaConfig to and from protobuf wire format through paired static Write and Read overloads on
 * this TypeModel subclass. Each Write emits fields in ascending field-number order and omits a
 * field when it holds null, zero, false, Guid.Empty or the enum default, but always emits DateTime
 * fields. Each Read loops over field headers until ReadFieldHeader returns 0, puts known fields
 * onto the passed object or a lazily created one, and skips the rest. Nested messages go between
 * StartSubItem and EndSubItem calls and recurse into the matching overload, so each Write and its
 * Read must use the same field numbers and value mappings.
 */
namespace Game
{
    using System;
    using ProtoBuf;
    using ProtoBuf.Meta;
    
    
    public sealed partial class PublicSerializer : TypeModel {
        /// <summary>
        /// Writes each set member of a PlayerInfo as a tagged field; the tag numbers (1, 2, 5, 6
        /// and 8 to 15) must match the cases in the Read overload below, or values land in the
        /// wrong member or are skipped. obj must be non-null, since GetType is called on it first.
        /// </summary>
        private static void Write(Game.Data.PlayerInfo obj, global::ProtoBuf.ProtoWriter writer) {
            // Only the exact type is accepted, because this writer knows only PlayerInfo's own
            // members; a derived instance throws through ThrowUnexpectedSubtype instead of being
            // written.
            if ((obj.GetType() != typeof(Game.Data.PlayerInfo))) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Game.Data.PlayerInfo), obj.GetType());
            }
            // A null string writes no field at all, so a reader merging into an existing object
            // keeps its current value; an empty string is still written, as a zero-length field,
            // and reads back as empty.
            string account = obj.account;
            if ((account != null)) {
                // WireType.String marks length-delimited data; WriteString writes the UTF-8 byte
                // count followed by the bytes.
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                ProtoWriter.WriteString(account, writer);
            }
            // Guid.Empty counts as unset and is omitted; any other Guid goes through BclHelpers as
            // a length-delimited value, which is why the header uses WireType.String and not a
            // fixed-width type.
            global::System.Guid guid = obj.guid;
            if ((guid != global::System.Guid.Empty)) {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                global::ProtoBuf.BclHelpers.WriteGuid(guid, writer);
            }
            string name = obj.name;
            if ((name != null)) {
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                ProtoWriter.WriteString(name, writer);
            }
            // Zero is omitted, so a reader cannot tell 0 from absent and a fresh object reads 0
            // either way. Negative values are varint-encoded as 64-bit two's complement and take
            // ten bytes, so user_id -1 costs 10 bytes plus its one-byte header.
            int userId = obj.user_id;
            if ((userId != 0)) {
                ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
                ProtoWriter.WriteInt32(userId, writer);
            }
            string customIcon = obj.customIcon;
            if ((customIcon != null)) {
                ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                ProtoWriter.WriteString(customIcon, writer);
            }
            int iconId = obj.icon_id;
            if ((iconId != 0)) {
                ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
                ProtoWriter.WriteInt32(iconId, writer);
            }
            int complain = obj.complain;
            if ((complain != 0)) {
                ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer);
                ProtoWriter.WriteInt32(complain, writer);
            }
            int level = obj.level;
            if ((level != 0)) {
                ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer);
                ProtoWriter.WriteInt32(level, writer);
            }
            int exp = obj.exp;
            if ((exp != 0)) {
                ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer);
                ProtoWriter.WriteInt32(exp, writer);
            }
            string token = obj.token;
            if ((token != null)) {
                ProtoWriter.WriteFieldHeader(13, WireType.String, writer);
                ProtoWriter.WriteString(token, writer);
            }
            string drabeviaid = obj.drabeviaid;
            if ((drabeviaid != null)) {
                ProtoWriter.WriteFieldHeader(14, WireType.String, writer);
                ProtoWriter.WriteString(drabeviaid, writer);
            }
            int gameMode = obj.game_mode;
            if ((gameMode != 0)) {
                ProtoWriter.WriteFieldHeader(15, WireType.Variant, writer);
                ProtoWriter.WriteInt32(gameMode, writer);
            }
        }
        
        /// <summary>
        /// Merges one PlayerInfo message from source into obj, or into a new PlayerInfo if obj is
        /// null, and returns it. Fields absent from the stream keep obj's current values, and a
        /// field number that repeats overwrites the member with the last value read.
        /// </summary>
        private static Game.Data.PlayerInfo Read(Game.Data.PlayerInfo obj, global::ProtoBuf.ProtoReader source) {
            int fieldNumber;
            // ReadFieldHeader returns 0 at the end of the message or of the current sub-item,
            // which ends the loop; in a nested read the caller's StartSubItem sets that boundary.
            for (
            ; ((fieldNumber = source.ReadFieldHeader()) > 0); 
            ) {
                // Each case must read exactly one value of the wire type the writer used for that
                // field and then continue; reading a different type would leave the reader out of
                // step with every later field.
                switch (fieldNumber) {
                    case 1:
                        {
                            // The object is created on the first field and registered with
                            // NoteObject before its members are filled; every case repeats this
                            // check because any field may arrive first.
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            string val = source.ReadString();
                            // Only a non-null result replaces account; a null never clears the
                            // current value.
                            if ((val != null)) {
                                obj.account = val;
                            }
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // ReadGuid consumes the whole length-delimited value that WriteGuid
                            // produced.
                            obj.guid = global::ProtoBuf.BclHelpers.ReadGuid(source);
                            continue;
                        }
                    case 5:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            string val = source.ReadString();
                            if ((val != null)) {
                                obj.name = val;
                            }
                            continue;
                        }
                    case 6:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // user_id is read as a plain int32 varint to match WriteInt32, so a
                            // ten-byte negative value decodes back to the same negative int.
                            obj.user_id = source.ReadInt32();
                            continue;
                        }
                    case 8:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            string val = source.ReadString();
                            if ((val != null)) {
                                obj.customIcon = val;
                            }
                            continue;
                        }
                    case 9:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.icon_id = source.ReadInt32();
                            continue;
                        }
                    case 10:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.complain = source.ReadInt32();
                            continue;
                        }
                    case 11:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.level = source.ReadInt32();
                            continue;
                        }
                    case 12:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.exp = source.ReadInt32();
                            continue;
                        }
                    case 13:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            string val = source.ReadString();
                            if ((val != null)) {
                                obj.token = val;
                            }
                            continue;
                        }
                    case 14:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            string val = source.ReadString();
                            if ((val != null)) {
                                obj.drabeviaid = val;
                            }
                            continue;
                        }
                    case 15:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.PlayerInfo();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.game_mode = source.ReadInt32();
                            continue;
                        }
                }
                // Field numbers with no case, such as 3, 4 and 7 or any number a newer sender
                // adds, fall through to here. The object is still created, so even a message
                // holding only unknown fields yields an instance, and SkipField moves past the
                // value using its wire type.
                if ((obj == null)) {
                    obj = new Game.Data.PlayerInfo();
                    global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                }
                source.SkipField();
            }
            // An empty message never enters the loop, so the object is created here for that case;
            // the method therefore never returns null.
            if ((obj == null)) {
                obj = new Game.Data.PlayerInfo();
                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes the gift record: the nested PlayerInfo as field 1, the state as field 2 mapped to
        /// fixed wire numbers, and createDateTime as field 3.
        /// </summary>
        private static void Write(Game.Data.ReceiveGiveGiftDate obj, global::ProtoBuf.ProtoWriter writer) {
            if ((obj.GetType() != typeof(Game.Data.ReceiveGiveGiftDate))) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Game.Data.ReceiveGiveGiftDate), obj.GetType());
            }
            Game.Data.PlayerInfo plyinfo = obj.plyinfo;
            // The nested write must sit between StartSubItem and EndSubItem so the PlayerInfo
            // bytes get a length prefix, and the token from StartSubItem must be the one passed to
            // EndSubItem.
            if ((plyinfo != null)) {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(plyinfo, writer);
                // This recurses into the PlayerInfo overload above, which throws if plyinfo is a
                // subclass.
                global::Game.PublicSerializer.Write(plyinfo, writer);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
            GiveGiftType state = obj.state;
            // A state equal to default(GiveGiftType) is omitted; on read the member then keeps
            // whatever value the object already holds.
            if ((state != default(GiveGiftType))) {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                GiveGiftType tmpVal = state;
                // Enum members are mapped to explicit wire numbers, not cast, so Give is
                // always written as 1 and GetBackGive as 2 whatever their underlying values.
                // Any other value, such as one cast from an int, throws through
                // ThrowEnumException.
                switch (tmpVal) {
                    case GiveGiftType.Give:
                        ProtoWriter.WriteInt32(1, writer);
                        break;
                    case GiveGiftType.GetBackGive:
                        ProtoWriter.WriteInt32(2, writer);
                        break;
                    default:
                        ProtoWriter.ThrowEnumException(writer, tmpVal);
                        break;
                }
            }
            // createDateTime has no default check, so field 3 is written for every record,
            // DateTime.MinValue included.
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(obj.createDateTime, writer);
        }
        
        /// <summary>
        /// Merges a gift record from source into obj, or into a new instance when obj is null, and
        /// never returns null; unknown fields are skipped.
        /// </summary>
        private static Game.Data.ReceiveGiveGiftDate Read(Game.Data.ReceiveGiveGiftDate obj, global::ProtoBuf.ProtoReader source) {
            int fieldNumber;
            for (
            ; ((fieldNumber = source.ReadFieldHeader()) > 0); 
            ) {
                switch (fieldNumber) {
                    case 1:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.ReceiveGiveGiftDate();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // The current plyinfo is passed in so an incoming PlayerInfo merges
                            // into the existing instance instead of replacing it; when there is
                            // none, the nested Read creates one.
                            global::Game.Data.PlayerInfo subItem = obj.plyinfo;
                            // StartSubItem limits the nested Read to the length-prefixed bytes, so
                            // its ReadFieldHeader returns 0 at the sub-message end; EndSubItem
                            // then restores the outer limit, and the two calls must stay paired.
                            SubItemToken subToken = ProtoReader.StartSubItem(source);
                            global::Game.Data.PlayerInfo val = global::Game.PublicSerializer.Read(subItem, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(subToken, source);
                            // The nested Read never returns null, so this assignment always
                            // happens; on a merge it stores the same instance back.
                            if ((val != null)) {
                                obj.plyinfo = val;
                            }
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.ReceiveGiveGiftDate();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            int tmpVal = source.ReadInt32();
                            // Only wire values 1 and 2 are accepted; 0 or any other number throws
                            // through ThrowEnumException. This mirrors the writer, which never
                            // sends the enum default.
                            switch (tmpVal) {
                                case 1:
                                    {
                                        obj.state = GiveGiftType.Give;
                                        break;
                                    }
                                case 2:
                                    {
                                        obj.state = GiveGiftType.GetBackGive;
                                        break;
                                    }
                                default:
                                    {
                                        source.ThrowEnumException(typeof(GiveGiftType), tmpVal);
                                        break;
                                    }
                            }
                            continue;
                        }
                    case 3:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.ReceiveGiveGiftDate();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // ReadDateTime decodes the same length-delimited layout that
                            // WriteDateTime wrote.
                            obj.createDateTime = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            continue;
                        }
                }
                if ((obj == null)) {
                    obj = new Game.Data.ReceiveGiveGiftDate();
                    global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                }
                source.SkipField();
            }
            // Covers a record sent with no fields, for example one whose plyinfo is null, whose
            // state is the default and which has no date field, so the caller still gets an
            // object.
            if ((obj == null)) {
                obj = new Game.Data.ReceiveGiveGiftDate();
                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes the same state and date as the gift record but without a player, so the numbers
        /// move down by one: state is field 1 and createDateTime is field 2.
        /// </summary>
        private static void Write(Game.Data.ServerReceiveGiveGiftDate obj, global::ProtoBuf.ProtoWriter writer) {
            if ((obj.GetType() != typeof(Game.Data.ServerReceiveGiveGiftDate))) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Game.Data.ServerReceiveGiveGiftDate), obj.GetType());
            }
            GiveGiftType state = obj.state;
            // The same default check as in the gift record: a default state is omitted rather than
            // written as a number.
            if ((state != default(GiveGiftType))) {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                GiveGiftType tmpVal = state;
                // Uses the same 1 and 2 mapping as the gift record writer; if GiveGiftType gains a
                // member, both writers and both readers must change together, or that member
                // throws on write and on read.
                switch (tmpVal) {
                    case GiveGiftType.Give:
                        ProtoWriter.WriteInt32(1, writer);
                        break;
                    case GiveGiftType.GetBackGive:
                        ProtoWriter.WriteInt32(2, writer);
                        break;
                    default:
                        ProtoWriter.ThrowEnumException(writer, tmpVal);
                        break;
                }
            }
            // Like the gift record, the date is always written, whatever its value.
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(obj.createDateTime, writer);
        }
        
        /// <summary>
        /// Mirrors the Write above: field 1 decodes the enum with the same 1 and 2 mapping and
        /// throws on anything else, field 2 reads the date, and other fields are skipped.
        /// </summary>
        private static Game.Data.ServerReceiveGiveGiftDate Read(Game.Data.ServerReceiveGiveGiftDate obj, global::ProtoBuf.ProtoReader source) {
            int fieldNumber;
            for (
            ; ((fieldNumber = source.ReadFieldHeader()) > 0); 
            ) {
                switch (fieldNumber) {
                    case 1:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.ServerReceiveGiveGiftDate();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            int tmpVal = source.ReadInt32();
                            // A wire value outside 1 and 2 throws here rather than leaving state
                            // unchanged.
                            switch (tmpVal) {
                                case 1:
                                    {
                                        obj.state = GiveGiftType.Give;
                                        break;
                                    }
                                case 2:
                                    {
                                        obj.state = GiveGiftType.GetBackGive;
                                        break;
                                    }
                                default:
                                    {
                                        source.ThrowEnumException(typeof(GiveGiftType), tmpVal);
                                        break;
                                    }
                            }
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.ServerReceiveGiveGiftDate();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.createDateTime = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            continue;
                        }
                }
                if ((obj == null)) {
                    obj = new Game.Data.ServerReceiveGiveGiftDate();
                    global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                }
                source.SkipField();
            }
            if ((obj == null)) {
                obj = new Game.Data.ServerReceiveGiveGiftDate();
                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes stage progress, with mFinish only when true and mStarNumber only when non-zero,
        /// so an unfinished stage with no stars produces an empty message.
        /// </summary>
        private static void Write(Game.Data.StageData obj, global::ProtoBuf.ProtoWriter writer) {
            if ((obj.GetType() != typeof(Game.Data.StageData))) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Game.Data.StageData), obj.GetType());
            }
            bool finish = obj.mFinish;
            if (finish) {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(finish, writer);
            }
            // The byte is sent as a varint: values up to 127 take one byte and 128 to 255 take
            // two.
            byte starNumber = obj.mStarNumber;
            if ((starNumber != 0)) {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteByte(starNumber, writer);
            }
        }
        
        /// <summary>
        /// Merges stage progress into obj or a new StageData; an empty message yields an unfinished
        /// stage with zero stars on a fresh object.
        /// </summary>
        private static Game.Data.StageData Read(Game.Data.StageData obj, global::ProtoBuf.ProtoReader source) {
            int fieldNumber;
            for (
            ; ((fieldNumber = source.ReadFieldHeader()) > 0); 
            ) {
                switch (fieldNumber) {
                    case 1:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.StageData();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // The writer only ever sends true here, so a present field 1 means
                            // finished; when merging into an object already marked finished, an
                            // absent field never resets it to false.
                            obj.mFinish = source.ReadBoolean();
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null)) {
                                obj = new Game.Data.StageData();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // ReadByte reads a varint and narrows it to a byte; values from the
                            // writer above always fit because they come from a byte member.
                            obj.mStarNumber = source.ReadByte();
                            continue;
                        }
                }
                if ((obj == null)) {
                    obj = new Game.Data.StageData();
                    global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                }
                source.SkipField();
            }
            if ((obj == null)) {
                obj = new Game.Data.StageData();
                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes count as field 1 only when it is non-zero, so a room with count 0 produces an
        /// empty message.
        /// </summary>
        private static void Write(GameServerRoom obj, global::ProtoBuf.ProtoWriter writer) {
            if ((obj.GetType() != typeof(GameServerRoom))) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(GameServerRoom), obj.GetType());
            }
            int count = obj.count;
            if ((count != 0)) {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(count, writer);
            }
        }
        
        /// <summary>
        /// Reads count from field 1 and skips any other field; the result is never null.
        /// </summary>
        private static GameServerRoom Read(GameServerRoom obj, global::ProtoBuf.ProtoReader source) {
            int fieldNumber;
            for (
            ; ((fieldNumber = source.ReadFieldHeader()) > 0); 
            ) {
                switch (fieldNumber) {
                    case 1:
                        {
                            if ((obj == null)) {
                                obj = new GameServerRoom();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.count = source.ReadInt32();
                            continue;
                        }
                }
                if ((obj == null)) {
                    obj = new GameServerRoom();
                    global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                }
                source.SkipField();
            }
            if ((obj == null)) {
                obj = new GameServerRoom();
                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes every non-null server state as a repeated field 1 and then playerCount as field
        /// 2.
        /// </summary>
        private static void Write(GameServerStageData obj, global::ProtoBuf.ProtoWriter writer) {
            if ((obj.GetType() != typeof(GameServerStageData))) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(GameServerStageData), obj.GetType());
            }
            // Each non-null element is written as its own field 1 entry, one length-prefixed
            // sub-message per server in array order. Null elements are dropped, so an array {a,
            // null, b} reads back as {a, b}, and a null array writes nothing.
            GameServerState[] allServer = obj.allServer;
            if ((allServer != null)) {
                foreach (GameServerState server in allServer) {
                    if ((server != null)) {
                        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                        SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(server, writer);
                        global::Game.PublicSerializer.Write(server, writer);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
            }
            // A playerCount of zero is omitted.
            int playerCount = obj.playerCount;
            if ((playerCount != 0)) {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(playerCount, writer);
            }
        }
        
        /// <summary>
        /// Merges server load data into obj or a new instance. Repeated server entries are
        /// appended, so reading into an object that already holds servers grows the array rather
        /// than replacing it.
        /// </summary>
        private static GameServerStageData Read(GameServerStageData obj, global::ProtoBuf.ProtoReader source) {
            int fieldNumber;
            for (
            ; ((fieldNumber = source.ReadFieldHeader()) > 0); 
            ) {
                switch (fieldNumber) {
                    case 1:
                        {
                            if ((obj == null)) {
                                obj = new GameServerStageData();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // Field 1 entries are appended to any existing array. With 2 servers
                            // already in obj.allServer and 3 incoming entries, newArr has length
                            // 5, the old two at indexes 0 and 1 and the new three at 2 to 4.
                            GameServerState[] oldArr = obj.allServer;
                            global::System.Collections.Generic.List<GameServerState> newList = new global::System.Collections.Generic.List<GameServerState>();
                            // The current field number is saved so that TryReadFieldHeader below
                            // consumes the next header only when it is also field 1; any other
                            // header stays for the outer loop to handle.
                            int field = source.FieldNumber;
                            do {
                                SubItemToken token = ProtoReader.StartSubItem(source);
                                // null is passed so each entry becomes a new GameServerState
                                // rather than merging into an existing one.
                                GameServerState subItem = global::Game.PublicSerializer.Read(((GameServerState)(null)), source);
                                ProtoReader.EndSubItem(token, source);
                                newList.Add(subItem);
                            }
                            while (source.TryReadFieldHeader(field));
                            // A null existing array counts as length 0, so the first run simply
                            // becomes the array.
                            int oldLen = ((oldArr == null) ? 0 : oldArr.Length);
                            GameServerState[] newArr = new GameServerState[(oldLen + newList.Count)];
                            if ((oldLen != 0)) {
                                oldArr.CopyTo(newArr, 0);
                            }
                            // The new entries are copied after the old ones, keeping stream order
                            // within the run.
                            newList.CopyTo(newArr, oldLen);
                            obj.allServer = newArr;
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null)) {
                                obj = new GameServerStageData();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // A message without field 2 leaves playerCount at its current value.
                            obj.playerCount = source.ReadInt32();
                            continue;
                        }
                }
                if ((obj == null)) {
                    obj = new GameServerStageData();
                    global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                }
                source.SkipField();
            }
            if ((obj == null)) {
                obj = new GameServerStageData();
                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes the five int counters as fields 1 to 5, each omitted when zero.
        /// </summary>
        private static void Write(GameServerState obj, global::ProtoBuf.ProtoWriter writer) {
            if ((obj.GetType() != typeof(GameServerState))) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(GameServerState), obj.GetType());
            }
            int id = obj.id;
            if ((id != 0)) {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(id, writer);
            }
            int onlineAccountCount = obj.OnlineAccountCount;
            if ((onlineAccountCount != 0)) {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(onlineAccountCount, writer);
            }
            int clientNetCount = obj.ClientNetCount;
            if ((clientNetCount != 0)) {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteInt32(clientNetCount, writer);
            }
            int curTime = obj.curTime;
            if ((curTime != 0)) {
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                ProtoWriter.WriteInt32(curTime, writer);
            }
            int allPlayerCount = obj.allPlayerCount;
            if ((allPlayerCount != 0)) {
                ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
                ProtoWriter.WriteInt32(allPlayerCount, writer);
            }
        }
        
        /// <summary>
        /// Reads the five counters into obj or a new instance. Zero values are never written, so
        /// when obj is passed in for merging, a counter that was zero on the sending side keeps the
        /// receiving object's current value.
        /// </summary>
        private static GameServerState Read(GameServerState obj, global::ProtoBuf.ProtoReader source) {
            int fieldNumber;
            for (
            ; ((fieldNumber = source.ReadFieldHeader()) > 0); 
            ) {
                switch (fieldNumber) {
                    case 1:
                        {
                            if ((obj == null)) {
                                obj = new GameServerState();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.id = source.ReadInt32();
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null)) {
                                obj = new GameServerState();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.OnlineAccountCount = source.ReadInt32();
                            continue;
                        }
                    case 3:
                        {
                            if ((obj == null)) {
                                obj = new GameServerState();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.ClientNetCount = source.ReadInt32();
                            continue;
                        }
                    case 4:
                        {
                            if ((obj == null)) {
                                obj = new GameServerState();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.curTime = source.ReadInt32();
                            continue;
                        }
                    case 5:
                        {
                            if ((obj == null)) {
                                obj = new GameServerState();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.allPlayerCount = source.ReadInt32();
                            continue;
                        }
                }
                if ((obj == null)) {
                    obj = new GameServerState();
                    global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                }
                source.SkipField();
            }
            if ((obj == null)) {
                obj = new GameServerState();
                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes the start and end dates unconditionally as fields 1 and 2, then text as field 3
        /// only when it is non-null.
        /// </summary>
        private static void Write(DrabeviaConfig obj, global::ProtoBuf.ProtoWriter writer) {
            if ((obj.GetType() != typeof(DrabeviaConfig))) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(DrabeviaConfig), obj.GetType());
            }
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(obj.start, writer);
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(obj.end, writer);
            string text = obj.text;
            if ((text != null)) {
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                ProtoWriter.WriteString(text, writer);
            }
        }
        
        /// <summary>
        /// Merges a DrabeviaConfig from source into obj or a new instance; unknown fields are
        /// skipped and the result is never null.
        /// </summary>
        private static DrabeviaConfig Read(DrabeviaConfig obj, global::ProtoBuf.ProtoReader source) {
            int fieldNumber;
            for (
            ; ((fieldNumber = source.ReadFieldHeader()) > 0); 
            ) {
                switch (fieldNumber) {
                    case 1:
                        {
                            if ((obj == null)) {
                                obj = new DrabeviaConfig();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // This writer always sends both dates, so reading its output sets
                            // start and end every time.
                            obj.start = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null)) {
                                obj = new DrabeviaConfig();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            obj.end = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            continue;
                        }
                    case 3:
                        {
                            if ((obj == null)) {
                                obj = new DrabeviaConfig();
                                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                            }
                            // A null string leaves text unchanged; an empty string replaces it.
                            string val = source.ReadString();
                            if ((val != null)) {
                                obj.text = val;
                            }
                            continue;
                        }
                }
                if ((obj == null)) {
                    obj = new DrabeviaConfig();
                    global::ProtoBuf.ProtoReader.NoteObject(obj, source);
                }
                source.SkipField();
            }
            // An empty message, which this writer never produces because the dates are always
            // written, still yields an instance with default members.
            if ((obj == null)) {
                obj = new DrabeviaConfig();
                global::ProtoBuf.ProtoReader.NoteObject(obj, source);
            }
            return obj;
        }
    }
}
