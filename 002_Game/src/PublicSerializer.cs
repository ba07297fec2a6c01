/*
 * Converts the game's streamer-listing, player, battle-result, battle-state and per-object sync
 * data to and from the protocol-buffer wire format, one Write and one Read overload per type, all
 * in terms of ProtoWriter and ProtoReader calls. Each Write emits numbered fields and leaves out
 * values equal to their default, and each Read loops over field headers, dispatches on the field
 * number and skips numbers it does not know. Nested objects and list items are framed as
 * length-prefixed sub-items through StartSubItem/EndSubItem, and Read and Write call each other's
 * overloads for nested types. Derived types are carried as an extra sub-message under field 100 or
 * 101 inside the base message. When a reader finds that field, it replaces the instance it has
 * built so far with one of the derived type through ProtoReader.Merge.
 */
using System;
using System.Collections.Generic;
using ProtoBuf.Meta;
using Game.Battles.Datas;
using ProtoBuf;

namespace Game
{
    public sealed partial class PublicSerializer : TypeModel
    {

        private static readonly Dictionary<Type, int> knownTypes;

        /// <summary>
        /// Writes an AnchorInfo as fields 1 to 13, and each field is written only when it differs
        /// from its default (0, false, Guid.Empty or null). The field numbers and wire types here
        /// must match the cases in Read(AnchorInfo), or the values land in the wrong members or are
        /// skipped. A field's header is its number shifted left by three, OR'd with the wire type:
        /// id gives (1&lt;&lt;3)|0 = 0x08, and a field-13 pos of 3 is written as the two bytes 0x68
        /// 0x03.
        /// </summary>
        private static void Write(AnchorInfo value, ProtoWriter writer)
        {
            // Only an exact AnchorInfo is accepted: a derived instance makes
            // ThrowUnexpectedSubtype throw before any byte is written, because this layout has no
            // field that records a subtype.
            if (value.GetType() != typeof(AnchorInfo))
            {
                ThrowUnexpectedSubtype(typeof(AnchorInfo), value.GetType());
            }
            // Int32 values go out as varints, so small non-negative numbers take one byte, while a
            // negative id is sign-extended and takes ten bytes. A zero id writes nothing at all.
            int id = value.id;
            if (id != 0)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(id, writer);
            }
            // Only true is ever written, as header 0x10 then 1. A false valid leaves no bytes, so
            // the reader keeps whatever value the receiving instance already holds.
            bool valid = value.valid;
            if (valid)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(valid, writer);
            }
            // A Guid is length-delimited (header (3<<3)|2 = 0x1A), and BclHelpers writes it as its
            // own small message. Guid.Empty is omitted in the same way as a zero int.
            Guid playerID = value.playerID;
            if (playerID != Guid.Empty)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                BclHelpers.WriteGuid(playerID, writer);
            }
            // Only null is omitted. An empty string is still written, with a zero length, and
            // reads back as an empty string rather than null.
            string anchorID = value.anchorID;
            if (anchorID != null)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                ProtoWriter.WriteString(anchorID, writer);
            }
            string anchorIcon = value.anchorIcon;
            if (anchorIcon != null)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                ProtoWriter.WriteString(anchorIcon, writer);
            }
            string anchorName = value.anchorName;
            if (anchorName != null)
            {
                ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                ProtoWriter.WriteString(anchorName, writer);
            }
            string drabeviaAccount = value.drabeviaAccount;
            if (drabeviaAccount != null)
            {
                ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                ProtoWriter.WriteString(drabeviaAccount, writer);
            }
            int supportCount = value.supportCount;
            if (supportCount != 0)
            {
                ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer);
                ProtoWriter.WriteInt32(supportCount, writer);
            }
            // The state, room, key and position ints below follow the same rule as id: varint
            // encoding, with zero left out of the stream entirely.
            int state = value.state;
            if (state != 0)
            {
                ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
                ProtoWriter.WriteInt32(state, writer);
            }
            int roomID = value.roomID;
            if (roomID != 0)
            {
                ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer);
                ProtoWriter.WriteInt32(roomID, writer);
            }
            int roomKey = value.roomKey;
            if (roomKey != 0)
            {
                ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer);
                ProtoWriter.WriteInt32(roomKey, writer);
            }
            // gameName uses header (12<<3)|2 = 0x62, followed by a length varint and the string's
            // UTF-8 bytes.
            string gameName = value.gameName;
            if (gameName != null)
            {
                ProtoWriter.WriteFieldHeader(12, WireType.String, writer);
                ProtoWriter.WriteString(gameName, writer);
            }
            int pos = value.pos;
            if (pos != 0)
            {
                ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer);
                ProtoWriter.WriteInt32(pos, writer);
            }
        }

        /// <summary>
        /// Reads AnchorInfo fields until the current message or sub-item ends, and returns the
        /// instance it filled. If value is non-null, fields found in the stream overwrite its
        /// members and absent fields keep their old values. If value is null, a new instance is
        /// made the first time any header is seen, or at the end if none was.
        /// </summary>
        private static AnchorInfo Read(AnchorInfo value, ProtoReader reader)
        {
            int num;
            // ReadFieldHeader returns 0 when the enclosing message or sub-item is used up, which
            // is the only way the loop ends. Fields may arrive in any order, and if a field number
            // repeats, the last value read wins.
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                // The nested comparisons pick one branch per field number from 1 to 13. Any other
                // number falls through to the innermost branch and is skipped.
                if (num != 1)
                {
                    if (num != 2)
                    {
                        if (num != 3)
                        {
                            if (num != 4)
                            {
                                if (num != 5)
                                {
                                    if (num != 6)
                                    {
                                        if (num != 7)
                                        {
                                            if (num != 8)
                                            {
                                                if (num != 9)
                                                {
                                                    if (num != 10)
                                                    {
                                                        if (num != 11)
                                                        {
                                                            if (num != 12)
                                                            {
                                                                if (num != 13)
                                                                {
                                                                    // Every branch first makes sure an instance exists
                                                                    // and registers it with NoteObject, so the reader's
                                                                    // object tracking sees it before any of its data is
                                                                    // consumed.
                                                                    if (value == null)
                                                                    {
                                                                        AnchorInfo anchorInfo = new AnchorInfo();
                                                                        ProtoReader.NoteObject(anchorInfo, reader);
                                                                        value = anchorInfo;
                                                                    }
                                                                    // SkipField consumes the unknown field's payload
                                                                    // according to its wire type, so the fields that
                                                                    // follow are still read at the right position.
                                                                    reader.SkipField();
                                                                }
                                                                else
                                                                {
                                                                    if (value == null)
                                                                    {
                                                                        AnchorInfo anchorInfo2 = new AnchorInfo();
                                                                        ProtoReader.NoteObject(anchorInfo2, reader);
                                                                        value = anchorInfo2;
                                                                    }
                                                                    // The value is read as an Int32 varint, so a pos
                                                                    // written by Write(AnchorInfo) comes back unchanged,
                                                                    // ten-byte negatives included.
                                                                    value.pos = reader.ReadInt32();
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (value == null)
                                                                {
                                                                    AnchorInfo anchorInfo3 = new AnchorInfo();
                                                                    ProtoReader.NoteObject(anchorInfo3, reader);
                                                                    value = anchorInfo3;
                                                                }
                                                                // The string branches assign the member only when
                                                                // ReadString returns non-null; on null they continue
                                                                // the loop and leave the existing member as it was.
                                                                AnchorInfo target = value;
                                                                string gameName = reader.ReadString();
                                                                if (gameName == null)
                                                                {
                                                                    continue;
                                                                }
                                                                target.gameName = gameName;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (value == null)
                                                            {
                                                                AnchorInfo anchorInfo4 = new AnchorInfo();
                                                                ProtoReader.NoteObject(anchorInfo4, reader);
                                                                value = anchorInfo4;
                                                            }
                                                            value.roomKey = reader.ReadInt32();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (value == null)
                                                        {
                                                            AnchorInfo anchorInfo5 = new AnchorInfo();
                                                            ProtoReader.NoteObject(anchorInfo5, reader);
                                                            value = anchorInfo5;
                                                        }
                                                        value.roomID = reader.ReadInt32();
                                                    }
                                                }
                                                else
                                                {
                                                    if (value == null)
                                                    {
                                                        AnchorInfo anchorInfo6 = new AnchorInfo();
                                                        ProtoReader.NoteObject(anchorInfo6, reader);
                                                        value = anchorInfo6;
                                                    }
                                                    value.state = reader.ReadInt32();
                                                }
                                            }
                                            else
                                            {
                                                if (value == null)
                                                {
                                                    AnchorInfo anchorInfo7 = new AnchorInfo();
                                                    ProtoReader.NoteObject(anchorInfo7, reader);
                                                    value = anchorInfo7;
                                                }
                                                value.supportCount = reader.ReadInt32();
                                            }
                                        }
                                        else
                                        {
                                            if (value == null)
                                            {
                                                AnchorInfo anchorInfo8 = new AnchorInfo();
                                                ProtoReader.NoteObject(anchorInfo8, reader);
                                                value = anchorInfo8;
                                            }
                                            AnchorInfo target = value;
                                            string drabeviaAccount = reader.ReadString();
                                            if (drabeviaAccount == null)
                                            {
                                                continue;
                                            }
                                            target.drabeviaAccount = drabeviaAccount;
                                        }
                                    }
                                    else
                                    {
                                        if (value == null)
                                        {
                                            AnchorInfo anchorInfo9 = new AnchorInfo();
                                            ProtoReader.NoteObject(anchorInfo9, reader);
                                            value = anchorInfo9;
                                        }
                                        AnchorInfo target = value;
                                        string anchorName = reader.ReadString();
                                        if (anchorName == null)
                                        {
                                            continue;
                                        }
                                        target.anchorName = anchorName;
                                    }
                                }
                                else
                                {
                                    if (value == null)
                                    {
                                        AnchorInfo anchorInfo10 = new AnchorInfo();
                                        ProtoReader.NoteObject(anchorInfo10, reader);
                                        value = anchorInfo10;
                                    }
                                    AnchorInfo target = value;
                                    string anchorIcon = reader.ReadString();
                                    if (anchorIcon == null)
                                    {
                                        continue;
                                    }
                                    target.anchorIcon = anchorIcon;
                                }
                            }
                            else
                            {
                                if (value == null)
                                {
                                    AnchorInfo anchorInfo11 = new AnchorInfo();
                                    ProtoReader.NoteObject(anchorInfo11, reader);
                                    value = anchorInfo11;
                                }
                                AnchorInfo target = value;
                                string anchorID = reader.ReadString();
                                if (anchorID == null)
                                {
                                    continue;
                                }
                                target.anchorID = anchorID;
                            }
                        }
                        else
                        {
                            if (value == null)
                            {
                                AnchorInfo anchorInfo12 = new AnchorInfo();
                                ProtoReader.NoteObject(anchorInfo12, reader);
                                value = anchorInfo12;
                            }
                            // BclHelpers.ReadGuid reads the length-delimited Guid message that
                            // Write(AnchorInfo) produced for field 3.
                            value.playerID = BclHelpers.ReadGuid(reader);
                        }
                    }
                    else
                    {
                        if (value == null)
                        {
                            AnchorInfo anchorInfo13 = new AnchorInfo();
                            ProtoReader.NoteObject(anchorInfo13, reader);
                            value = anchorInfo13;
                        }
                        value.valid = reader.ReadBoolean();
                    }
                }
                else
                {
                    if (value == null)
                    {
                        AnchorInfo anchorInfo14 = new AnchorInfo();
                        ProtoReader.NoteObject(anchorInfo14, reader);
                        value = anchorInfo14;
                    }
                    value.id = reader.ReadInt32();
                }
                
            }
            // A message with no fields at all still yields a new, registered AnchorInfo rather
            // than null, so callers such as Read(AnchorUIParam) always get an item to add.
            if (value == null)
            {
                AnchorInfo anchorInfo15 = new AnchorInfo();
                ProtoReader.NoteObject(anchorInfo15, reader);
                value = anchorInfo15;
            }
            return value;
        }

        /// <summary>
        /// Writes both repeated fields unpacked: each list element gets its own field header. An
        /// empty list and a null list both write nothing, so a reader cannot tell them apart.
        /// </summary>
        private static void Write(AnchorUIParam value, ProtoWriter writer)
        {
            // An exact type check, the same rule as Write(AnchorInfo): a derived AnchorUIParam
            // throws instead of being written as its base type.
            if (value.GetType() != typeof(AnchorUIParam))
            {
                ThrowUnexpectedSubtype(typeof(AnchorUIParam), value.GetType());
            }
            List<AnchorInfo> anchorList = value.anchorList;
            if (anchorList != null)
            {
                // Each anchor becomes one field-1 entry whose body is a length-prefixed sub-item
                // filled by Write(AnchorInfo). Two anchors therefore give two 0x0A headers, each
                // followed by its own length and body.
                List<AnchorInfo>.Enumerator enumerator = anchorList.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    AnchorInfo current = enumerator.Current;
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    // StartSubItem reserves the length prefix and EndSubItem completes it, so the
                    // pair must enclose exactly the nested Write call.
                    SubItemToken token = ProtoWriter.StartSubItem(current, writer);
                    PublicSerializer.Write(current, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            List<Guid> supportList = value.supportList;
            if (supportList != null)
            {
                List<Guid>.Enumerator enumerator2 = supportList.GetEnumerator();
                while (enumerator2.MoveNext())
                {
                    Guid current2 = enumerator2.Current;
                    // Every Guid is written as a separate field-2 entry with header 0x12, with no
                    // packing.
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    BclHelpers.WriteGuid(current2, writer);
                }
            }
            string text = value.text;
            if (text != null)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                ProtoWriter.WriteString(text, writer);
            }
        }

        /// <summary>
        /// Reads anchor entries (field 1), supporter Guids (field 2) and text (field 3). Repeated
        /// entries are appended to any list the instance already has, so reading into an existing
        /// object adds to its lists rather than replacing them.
        /// </summary>
        private static AnchorUIParam Read(AnchorUIParam value, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num != 1)
                {
                    if (num != 2)
                    {
                        if (num != 3)
                        {
                            if (value == null)
                            {
                                AnchorUIParam anchorUIParam = new AnchorUIParam();
                                ProtoReader.NoteObject(anchorUIParam, reader);
                                value = anchorUIParam;
                            }
                            reader.SkipField();
                        }
                        else
                        {
                            if (value == null)
                            {
                                AnchorUIParam anchorUIParam2 = new AnchorUIParam();
                                ProtoReader.NoteObject(anchorUIParam2, reader);
                                value = anchorUIParam2;
                            }
                            AnchorUIParam target = value;
                            string text = reader.ReadString();
                            if (text == null)
                            {
                                continue;
                            }
                            target.text = text;
                        }
                    }
                    else
                    {
                        if (value == null)
                        {
                            AnchorUIParam anchorUIParam3 = new AnchorUIParam();
                            ProtoReader.NoteObject(anchorUIParam3, reader);
                            value = anchorUIParam3;
                        }
                        AnchorUIParam target = value;
                        // An existing supportList is reused, and a new list is made only when the
                        // member is null.
                        List<Guid> list = target.supportList;
                        List<Guid> guids = list ?? new List<Guid>();
                        // The loop reads the current entry and then keeps going while
                        // TryReadFieldHeader finds the same field number next, so a run of
                        // consecutive field-2 entries is read in one pass. An entry that comes
                        // after some other field re-enters this branch and is appended to the same
                        // list.
                        int fieldNumber = reader.FieldNumber;
                        do
                        {
                            guids.Add(BclHelpers.ReadGuid(reader));
                        }
                        while (reader.TryReadFieldHeader(fieldNumber));
                        // The member is assigned only when a new list was created. For example,
                        // with supportList null and three Guids, a new three-item list is
                        // assigned; if the list already existed, the Guids were added in place and
                        // nothing is assigned.
                        List<Guid> newGuids = (list != guids) ? guids : null;
                        if (newGuids == null)
                        {
                            continue;
                        }
                        target.supportList = newGuids;
                    }
                }
                else
                {
                    if (value == null)
                    {
                        AnchorUIParam anchorUIParam4 = new AnchorUIParam();
                        ProtoReader.NoteObject(anchorUIParam4, reader);
                        value = anchorUIParam4;
                    }
                    AnchorUIParam target = value;
                    List<AnchorInfo> list2 = target.anchorList;
                    List<AnchorInfo> anchors = list2 ?? new List<AnchorInfo>();
                    int fieldNumber2 = reader.FieldNumber;
                    do
                    {
                        // Every anchor is read into a fresh AnchorInfo (null is passed) inside its
                        // own sub-item boundary. Read(AnchorInfo) therefore stops at the end of
                        // that entry and never consumes the fields that follow it.
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        AnchorInfo item = PublicSerializer.Read((AnchorInfo)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        anchors.Add(item);
                    }
                    while (reader.TryReadFieldHeader(fieldNumber2));
                    // The anchor list follows the same rule as the supporter list: only a newly
                    // created list is assigned to anchorList, and an existing one was filled in
                    // place.
                    List<AnchorInfo> newAnchors = (list2 != anchors) ? anchors : null;
                    if (newAnchors == null)
                    {
                        continue;
                    }
                    target.anchorList = newAnchors;
                }
            }
            // An empty message still produces a new AnchorUIParam, so the method never returns
            // null.
            if (value == null)
            {
                AnchorUIParam anchorUIParam5 = new AnchorUIParam();
                ProtoReader.NoteObject(anchorUIParam5, reader);
                value = anchorUIParam5;
            }
            return value;
        }

        /// <summary>
        /// Writes a BattlePlayerInfo as guid (field 1), icon (field 2), ply_id (field 3) and pos
        /// (field 4), leaving out each one that holds its default value. A derived instance is
        /// rejected by the exact type check.
        /// </summary>
        private static void Write(BattlePlayerInfo value, ProtoWriter writer)
        {
            if (value.GetType() != typeof(BattlePlayerInfo))
            {
                ThrowUnexpectedSubtype(typeof(BattlePlayerInfo), value.GetType());
            }
            // The Guid is written length-delimited through BclHelpers under header 0x0A, and
            // Guid.Empty is omitted.
            Guid guid = value.guid;
            if (guid != Guid.Empty)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                BclHelpers.WriteGuid(guid, writer);
            }
            int icon = value.icon;
            if (icon != 0)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(icon, writer);
            }
            int ply_id = value.ply_id;
            if (ply_id != 0)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteInt32(ply_id, writer);
            }
            // For example, icon 0, ply_id 7 and pos 2 with an empty guid produce only 0x18 0x07
            // 0x20 0x02.
            int pos = value.pos;
            if (pos != 0)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                ProtoWriter.WriteInt32(pos, writer);
            }
        }

        /// <summary>
        /// Fills or creates a BattlePlayerInfo using the same dispatch as the other readers: four
        /// known field numbers, everything else skipped, and members missing from the stream left
        /// unchanged.
        /// </summary>
        private static BattlePlayerInfo Read(BattlePlayerInfo value, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num != 1)
                {
                    if (num != 2)
                    {
                        if (num != 3)
                        {
                            if (num != 4)
                            {
                                if (value == null)
                                {
                                    BattlePlayerInfo battlePlayerInfo = new BattlePlayerInfo();
                                    ProtoReader.NoteObject(battlePlayerInfo, reader);
                                    value = battlePlayerInfo;
                                }
                                reader.SkipField();
                            }
                            else
                            {
                                if (value == null)
                                {
                                    BattlePlayerInfo battlePlayerInfo2 = new BattlePlayerInfo();
                                    ProtoReader.NoteObject(battlePlayerInfo2, reader);
                                    value = battlePlayerInfo2;
                                }
                                value.pos = reader.ReadInt32();
                            }
                        }
                        else
                        {
                            if (value == null)
                            {
                                BattlePlayerInfo battlePlayerInfo3 = new BattlePlayerInfo();
                                ProtoReader.NoteObject(battlePlayerInfo3, reader);
                                value = battlePlayerInfo3;
                            }
                            value.ply_id = reader.ReadInt32();
                        }
                    }
                    else
                    {
                        if (value == null)
                        {
                            BattlePlayerInfo battlePlayerInfo4 = new BattlePlayerInfo();
                            ProtoReader.NoteObject(battlePlayerInfo4, reader);
                            value = battlePlayerInfo4;
                        }
                        value.icon = reader.ReadInt32();
                    }
                }
                else
                {
                    if (value == null)
                    {
                        BattlePlayerInfo battlePlayerInfo5 = new BattlePlayerInfo();
                        ProtoReader.NoteObject(battlePlayerInfo5, reader);
                        value = battlePlayerInfo5;
                    }
                    // The guid is read back from the length-delimited form that
                    // Write(BattlePlayerInfo) produced for field 1.
                    value.guid = BclHelpers.ReadGuid(reader);
                }
               
            }
            // With no fields present, a new BattlePlayerInfo is created and registered, so the
            // result is never null.
            if (value == null)
            {
                BattlePlayerInfo battlePlayerInfo6 = new BattlePlayerInfo();
                ProtoReader.NoteObject(battlePlayerInfo6, reader);
                value = battlePlayerInfo6;
            }
            return value;
        }

        /// <summary>
        /// Writes fail as field 1 and win as field 2, both as varints, and leaves out zeros. For
        /// example, fail 0 and win 2 produce just 0x10 0x02.
        /// </summary>
        private static void Write(Game.Battles.Datas.BattleResult value, ProtoWriter writer)
        {
            int fail = value.fail;
            if (fail != 0)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(fail, writer);
            }
            int win = value.win;
            if (win != 0)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(win, writer);
            }
        }

        /// <summary>
        /// Fills the instance passed in and returns that same object. This reader never creates
        /// one, so value must be non-null whenever the stream contains a field 1 or field 2 header.
        /// </summary>
        private static Game.Battles.Datas.BattleResult Read(Game.Battles.Datas.BattleResult value, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num != 1)
                {
                    if (num != 2)
                    {
                        // Field numbers other than 1 and 2 are consumed and ignored, so extra
                        // fields in the stream do not disturb fail and win.
                        reader.SkipField();
                    }
                    else
                    {
                        value.win = reader.ReadInt32();
                    }
                }
                else
                {
                    value.fail = reader.ReadInt32();
                }
            }
            return value;
        }

        /// <summary>
        /// Encodes the battle-state hierarchy. A TalkData goes out as a field-100 sub-message and a
        /// SeerData as a field-101 sub-message, with header bytes 0xA2 0x06 and 0xAA 0x06
        /// respectively. A plain BattleStateData writes no bytes, because no base-level fields are
        /// written here.
        /// </summary>
        private static void Write(BattleStateData value, ProtoWriter writer)
        {
            TalkData talkData;
            SeerData seerData;
            // The order of the checks decides which field a value lands in. Any other type derived
            // from BattleStateData falls to the final branch and throws.
            if ((talkData = (value as TalkData)) != null)
            {
                ProtoWriter.WriteFieldHeader(100, WireType.String, writer);
                // The sub-item token frames the TalkData fields with a length prefix, and
                // Read(BattleStateData) relies on that frame to find where the TalkData fields
                // end.
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                PublicSerializer.Write(talkData, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
            else if ((seerData = (value as SeerData)) != null)
            {
                ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
                SubItemToken token2 = ProtoWriter.StartSubItem(null, writer);
                PublicSerializer.Write(seerData, writer);
                ProtoWriter.EndSubItem(token2, writer);
            }
            else
            {
                // Reached only when the value is neither TalkData nor SeerData. An exact
                // BattleStateData passes and nothing is written; any other derived type throws.
                if (value.GetType() != typeof(BattleStateData))
                {
                    ThrowUnexpectedSubtype(typeof(BattleStateData), value.GetType());
                }
            }
        }

        /// <summary>
        /// Rebuilds the battle-state hierarchy. A field 100 produces a TalkData and a field 101 a
        /// SeerData, each typed as BattleStateData on return, while other fields are skipped. With
        /// no subtype field, a plain BattleStateData is returned.
        /// </summary>
        private static BattleStateData Read(BattleStateData value, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num != 100)
                {
                    if (num != 101)
                    {
                        if (value == null)
                        {
                            BattleStateData battleStateData = new BattleStateData();
                            ProtoReader.NoteObject(battleStateData, reader);
                            value = battleStateData;
                        }
                        reader.SkipField();
                    }
                    else
                    {
                        // When an instance already exists but is not a SeerData (a base
                        // BattleStateData or a TalkData from an earlier field 100), a new SeerData
                        // is registered and Merge moves the instance over to it, so the rest of
                        // the read fills the derived object.
                        if (value != null && !(value is SeerData))
                        {
                            SeerData seerData = new SeerData();
                            ProtoReader.NoteObject(seerData, reader);
                            value = (BattleStateData)ProtoReader.Merge(reader, value, seerData);
                        }
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // The cast always succeeds here. The value is either null, in which case
                        // Read(SeerData) creates the object, or it is a SeerData, either passed in
                        // or just produced by Merge.
                        BattleStateData battleStateData2 = PublicSerializer.Read((SeerData)value, reader);
                        ProtoReader.EndSubItem(token, reader);
                        value = battleStateData2;
                    }
                }
                else
                {
                    // This is the field-100 counterpart of the SeerData branch: an existing
                    // non-TalkData instance is replaced through Merge before the sub-message is
                    // read into it.
                    if (value != null && !(value is TalkData))
                    {
                        TalkData talkData = new TalkData();
                        ProtoReader.NoteObject(talkData, reader);
                        value = (BattleStateData)ProtoReader.Merge(reader, value, talkData);
                    }
                    SubItemToken token2 = ProtoReader.StartSubItem(reader);
                    // The TalkData fields are read only up to the end of the sub-item, so any
                    // further headers in the outer message are handled by this loop.
                    BattleStateData battleStateData3 = PublicSerializer.Read((TalkData)value, reader);
                    ProtoReader.EndSubItem(token2, reader);
                    value = battleStateData3;
                }
            }
            // When the stream holds no fields, the result is a plain BattleStateData rather than
            // null.
            if (value == null)
            {
                BattleStateData battleStateData4 = new BattleStateData();
                ProtoReader.NoteObject(battleStateData4, reader);
                value = battleStateData4;
            }
            return value;
        }

        /// <summary>
        /// Writes a TalkData's own fields: talking_pos (field 1), talkTime (field 2) and
        /// next_talk_pos (field 3). It is called inside the field-100 sub-message, where the
        /// framing is already done.
        /// </summary>
        private static void Write(TalkData value, ProtoWriter writer)
        {
            if (value.GetType() != typeof(TalkData))
            {
                ThrowUnexpectedSubtype(typeof(TalkData), value.GetType());
            }
            int talking_pos = value.talking_pos;
            if (talking_pos != 0)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(talking_pos, writer);
            }
            // talkTime is written as four fixed bytes under header (2<<3)|5 = 0x15, and only when
            // it is not zero. Negative zero also compares equal to 0f and is left out, while NaN
            // compares unequal and is written.
            if (value.talkTime != 0f)
            {
                float talkTime = value.talkTime;
                ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
                ProtoWriter.WriteSingle(talkTime, writer);
            }
            int next_talk_pos = value.next_talk_pos;
            if (next_talk_pos != 0)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteInt32(next_talk_pos, writer);
            }
        }

        /// <summary>
        /// Reads the three TalkData fields, creating the instance on the first header if none was
        /// passed. Unknown fields are skipped and absent fields keep their current values.
        /// </summary>
        private static TalkData Read(TalkData value, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num != 1)
                {
                    if (num != 2)
                    {
                        if (num != 3)
                        {
                            if (value == null)
                            {
                                TalkData talkData = new TalkData();
                                ProtoReader.NoteObject(talkData, reader);
                                value = talkData;
                            }
                            reader.SkipField();
                        }
                        else
                        {
                            if (value == null)
                            {
                                TalkData talkData2 = new TalkData();
                                ProtoReader.NoteObject(talkData2, reader);
                                value = talkData2;
                            }
                            value.next_talk_pos = reader.ReadInt32();
                        }
                    }
                    else
                    {
                        if (value == null)
                        {
                            TalkData talkData3 = new TalkData();
                            ProtoReader.NoteObject(talkData3, reader);
                            value = talkData3;
                        }
                        // ReadSingle reads the four fixed bytes written by Write(TalkData), so
                        // talkTime comes back as exactly the same float.
                        value.talkTime = reader.ReadSingle();
                    }
                }
                else
                {
                    if (value == null)
                    {
                        TalkData talkData4 = new TalkData();
                        ProtoReader.NoteObject(talkData4, reader);
                        value = talkData4;
                    }
                    value.talking_pos = reader.ReadInt32();
                }
            }
            // An empty sub-message still yields a new TalkData, which Read(BattleStateData) then
            // returns as the state.
            if (value == null)
            {
                TalkData talkData5 = new TalkData();
                ProtoReader.NoteObject(talkData5, reader);
                value = talkData5;
            }
            return value;
        }

        /// <summary>
        /// Writes seer_list unpacked, as one field-1 varint per element. For example, [3, 5] gives
        /// 0x08 0x03 0x08 0x05. A null or empty list writes nothing.
        /// </summary>
        private static void Write(SeerData value, ProtoWriter writer)
        {
            if (value.GetType() != typeof(SeerData))
            {
                ThrowUnexpectedSubtype(typeof(SeerData), value.GetType());
            }
            List<int> seer_list = value.seer_list;
            if (seer_list != null)
            {
                List<int>.Enumerator enumerator = seer_list.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    int current = enumerator.Current;
                    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                    ProtoWriter.WriteInt32(current, writer);
                }
            }
        }

        /// <summary>
        /// Reads seer_list from field 1 and accepts both unpacked entries and a packed block.
        /// Either way, the values are appended to an existing list or to a new list created for the
        /// purpose.
        /// </summary>
        private static SeerData Read(SeerData value, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num != 1)
                {
                    if (value == null)
                    {
                        SeerData seerData = new SeerData();
                        ProtoReader.NoteObject(seerData, reader);
                        value = seerData;
                    }
                    reader.SkipField();
                }
                else
                {
                    if (value == null)
                    {
                        SeerData seerData2 = new SeerData();
                        ProtoReader.NoteObject(seerData2, reader);
                        value = seerData2;
                    }
                    SeerData target = value;
                    List<int> list = target.seer_list;
                    List<int> list2 = list ?? new List<int>();
                    // A length-delimited wire type means a packed block: one length, then varints
                    // back to back. Any other wire type means a single varint, followed by a run
                    // of consecutive entries that TryReadFieldHeader picks up.
                    if (reader.WireType != WireType.String)
                    {
                        int fieldNumber = reader.FieldNumber;
                        do
                        {
                            list2.Add(reader.ReadInt32());
                        }
                        while (reader.TryReadFieldHeader(fieldNumber));
                    }
                    else
                    {
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // HasSubValue stays true until the packed block's length is used up, so
                        // every varint inside it is added. The [3, 5] list above, packed, would
                        // arrive as 0x0A 0x02 0x03 0x05.
                        while (ProtoReader.HasSubValue(WireType.Variant, reader))
                        {
                            list2.Add(reader.ReadInt32());
                        }
                        ProtoReader.EndSubItem(token, reader);
                    }
                    // As with the other lists, only a newly created list is assigned to seer_list,
                    // and an existing one was filled in place.
                    List<int> newList = (list != list2) ? list2 : null;
                    if (newList == null)
                    {
                        continue;
                    }
                    target.seer_list = newList;
                }
            }
            // An empty message still produces a new SeerData.
            if (value == null)
            {
                SeerData seerData3 = new SeerData();
                ProtoReader.NoteObject(seerData3, reader);
                value = seerData3;
            }
            return value;
        }

        /// <summary>
        /// Writes an ObjectBattleAsyncData. A PlayerBattleAsyncData first gets its own fields in a
        /// field-100 sub-message, and then the shared id is written as field 1 outside that
        /// sub-message. For example, a PlayerBattleAsyncData with id 4 ends with 0x08 0x04 after
        /// the sub-message.
        /// </summary>
        private static void Write(ObjectBattleAsyncData value, ProtoWriter writer)
        {
            PlayerBattleAsyncData playerBattleAsyncData;
            if ((playerBattleAsyncData = (value as PlayerBattleAsyncData)) != null)
            {
                ProtoWriter.WriteFieldHeader(100, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                PublicSerializer.Write(playerBattleAsyncData, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
            else
            {
                // Any derived type other than PlayerBattleAsyncData throws here, before its id can
                // be written.
                if (value.GetType() != typeof(ObjectBattleAsyncData))
                {
                    ThrowUnexpectedSubtype(typeof(ObjectBattleAsyncData), value.GetType());
                }
            }
            // id is a base-type field, so it is written for every accepted instance, base or
            // derived, after any subtype block.
            int id = value.id;
            if (id != 0)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(id, writer);
            }
        }

        /// <summary>
        /// Rebuilds an ObjectBattleAsyncData, or a PlayerBattleAsyncData when field 100 is present.
        /// Because field 1 is written after the subtype block, id is set on an instance that is
        /// already the derived object.
        /// </summary>
        private static ObjectBattleAsyncData Read(ObjectBattleAsyncData value, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if (num != 1)
                {
                    if (num != 100)
                    {
                        if (value == null)
                        {
                            ObjectBattleAsyncData objectBattleAsyncData = new ObjectBattleAsyncData();
                            ProtoReader.NoteObject(objectBattleAsyncData, reader);
                            value = objectBattleAsyncData;
                        }
                        reader.SkipField();
                    }
                    else
                    {
                        // A base instance that already exists, from an earlier id field or from
                        // the caller, is replaced through Merge with a new PlayerBattleAsyncData
                        // before the sub-message is read, so an id read earlier reaches the
                        // derived object.
                        if (value != null && !(value is PlayerBattleAsyncData))
                        {
                            PlayerBattleAsyncData playerBattleAsyncData = new PlayerBattleAsyncData();
                            ProtoReader.NoteObject(playerBattleAsyncData, reader);
                            value = (ObjectBattleAsyncData)ProtoReader.Merge(reader, value, playerBattleAsyncData);
                        }
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // When value is null the cast passes null through, and the
                        // PlayerBattleAsyncData overload is given the job of creating the object
                        // inside the sub-item.
                        ObjectBattleAsyncData objectBattleAsyncData2 = PublicSerializer.Read((PlayerBattleAsyncData)value, reader);
                        ProtoReader.EndSubItem(token, reader);
                        value = objectBattleAsyncData2;
                    }
                }
                else
                {
                    if (value == null)
                    {
                        ObjectBattleAsyncData objectBattleAsyncData3 = new ObjectBattleAsyncData();
                        ProtoReader.NoteObject(objectBattleAsyncData3, reader);
                        value = objectBattleAsyncData3;
                    }
                    // The id is set on whatever instance exists at this point, so in the usual
                    // order (field 100 first, then field 1) it lands on the PlayerBattleAsyncData.
                    value.id = reader.ReadInt32();
                }
            }
            // When the stream holds no fields, the result is a plain ObjectBattleAsyncData rather
            // than null.
            if (value == null)
            {
                ObjectBattleAsyncData objectBattleAsyncData4 = new ObjectBattleAsyncData();
                ProtoReader.NoteObject(objectBattleAsyncData4, reader);
                value = objectBattleAsyncData4;
            }
            return value;
        }
    }
}
