/*
 * Converts several game records to and from the protocol buffers binary format through
 * protobuf-net's ProtoWriter and ProtoReader, with one static Write or Read overload per record
 * type, chosen by the static type of the first argument. Each writer puts out a field header and
 * then the value for every member. It skips members still at their type default, such as zero,
 * false, null or Guid.Empty, but always writes DateTime members. Each reader loops over field
 * headers until ReadFieldHeader returns zero, branches on the field number and skips numbers it
 * does not map. Nested records, DateTime and Guid values travel as length-delimited sub-items
 * framed by paired StartSubItem and EndSubItem calls, and repeated members are appended to any
 * collection the target already holds.
 */
using System;

using ProtoBuf;
using ProtoBuf.Meta;

namespace Game {

    public sealed partial class PublicSerializer: ProtoBuf.Meta.TypeModel {
        /// <summary>
        /// Fills the ConnectInfoData passed in, or a new one when a is null, and returns it. Field
        /// 1 maps to ServiceType, 2 to guid and 3 to the _params entries. The instance is created
        /// either on the first field or after the loop, so the result is never null, even for a
        /// message with no fields.
        /// </summary>
        private static ConnectInfoData Read(ConnectInfoData a, global::ProtoBuf.ProtoReader b) {
            int c;
            // ReadFieldHeader returns the next field number, and zero at the end of the current
            // message or sub-item, so this loop stops exactly at the message boundary. Each branch
            // must consume the whole value of its field, or the next header would be read from the
            // middle of a value.
            while ((c = b.ReadFieldHeader()) > 0) {
                if (c != 1) {
                    if (c != 2) {
                        if (c != 3) {
                            // Every branch repeats this lazy creation so the instance exists
                            // before any field is stored. NoteObject registers the new object with
                            // the reader, which protobuf-net's reference tracking uses when a
                            // later field refers back to an object already read.
                            if ((object)a == null) {
                                var d = new ConnectInfoData();
                                global::ProtoBuf.ProtoReader.NoteObject(d, b);
                                a = d;
                            }
                            // Any field number other than 1, 2 or 3 lands here. It is skipped
                            // according to its wire type, so reading resumes cleanly at the
                            // following header.
                            b.SkipField();
                        } 
                        else {
                            if ((object)a == null) {
                                var e = new ConnectInfoData();
                                global::ProtoBuf.ProtoReader.NoteObject(e, b);
                                a = e;
                            }
                            var  f = a;
                            // An existing dictionary is filled in place, so new entries are added
                            // to the ones the instance already holds rather than replacing them. h
                            // keeps the original reference for the identity test after the loop.
                            var g = f._params;
                            var h = g;
                            if (g == null) {
                                // A dictionary is created only when the instance had none. It is
                                // stored back only if at least this one entry is read into it.
                                g = new global::System.Collections.Generic.Dictionary<string, string>();
                            }
                            // Map entries arrive as one field-3 record per key/value pair. The
                            // loop keeps decoding pairs while the next header carries the same
                            // field number. When TryReadFieldHeader finds a different number, it
                            // leaves that header unconsumed for the outer loop.
                            var  i = b.FieldNumber;
                            do {
                                var  j = b;
                                var  k = g;
                                var  l = new global::System.Collections.Generic.KeyValuePair<string, string>();
                                // Each pair is a length-delimited sub-item. The token returned
                                // here must be handed to EndSubItem, which restores the outer
                                // message's limit once the pair has been read.
                                var  m = global::ProtoBuf.ProtoReader.StartSubItem(b);
                                // The pair is decoded by the Read overload whose first parameter
                                // type is KeyValuePair<string, string>, starting from an empty
                                // pair.
                                var  n = Read(l, b);
                                global::ProtoBuf.ProtoReader.EndSubItem(m, j);
                                ((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<string, string>>)k).Add(n);
                            } while(b.TryReadFieldHeader(i));
                            // The casts to object make this a pure reference comparison. If g is
                            // still the instance's own dictionary, its entries are already in
                            // place, so o is null and nothing is assigned. Only a newly created
                            // dictionary is stored into _params.
                            var  o = (global::System.Object)h == (global::System.Object)g ? null : g;
                            if (o == null) {
                            } 
                            else {
                                f._params = o;
                            }
                        } 
                    } 
                    else {
                        if ((object)a == null) {
                            var p = new ConnectInfoData();
                            global::ProtoBuf.ProtoReader.NoteObject(p, b);
                            a = p;
                        }
                        // BclHelpers reads the Guid from a small length-delimited sub-message
                        // rather than from raw bytes. The header for field 2 must therefore carry
                        // the String wire type, as BclHelpers.WriteGuid produces.
                        a.guid = global::ProtoBuf.BclHelpers.ReadGuid(b);
                    }
                } 
                else {
                    if ((object)a == null) {
                        var q = new ConnectInfoData();
                        global::ProtoBuf.ProtoReader.NoteObject(q, b);
                        a = q;
                    }
                    var r = a;
                    // Only a non-null string replaces ServiceType. A null result leaves any value
                    // the instance already held.
                    var s = b.ReadString();
                    if (s == null) {
                    }
                    else {
                        r.ServiceType = s;
                    }
                }
            }
            // Reached when the message had no fields, for example a zero-length sub-item. The
            // caller still receives a fresh default instance rather than null.
            if ((object)a == null) {
                var t = new ConnectInfoData();
                global::ProtoBuf.ProtoReader.NoteObject(t, b);
                a = t;
            }
            return a;
        }

        /// <summary>
        /// Writes AccountInfo as field 1 for account and field 3 for server_id. Field number 2 is
        /// neither written here nor mapped in the matching Read, so incoming data on field 2 is
        /// skipped.
        /// </summary>
        private static void Write(global::Game.Data.AccountInfo a, global::ProtoBuf.ProtoWriter b) {
            {
                var c = a.account;
                // A null account is left out entirely. An empty string is still written: header
                // 10, from (1 << 3) | 2 for a length-delimited field 1, then length 0.
                if (c == null) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, wireType: global::ProtoBuf.WireType.String, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteString(c, b);
                }
            }
            {
                var d = a.server_id;
                // Zero is not written, so a reader sees no field 3 and keeps its own server_id.
                // For server_id 7, the output is header byte 24, from (3 << 3) | 0, then varint 7.
                // A negative id is sign-extended by WriteInt32 and takes ten bytes.
                if (d == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(d, b);
                }
            }
        }

        /// <summary>
        /// Reads AccountInfo fields into the instance supplied by the caller and returns that same
        /// reference. Unlike the other readers, it never creates an instance of its own.
        /// </summary>
        private static global::Game.Data.AccountInfo Read(global::Game.Data.AccountInfo a, global::ProtoBuf.ProtoReader b) {
            int c;
            while ((c = b.ReadFieldHeader()) > 0) {
                if (c != 1) {
                    if (c != 3) {
                        // Field 2 and every other unmapped number are skipped here, so older or
                        // newer senders can add fields without breaking this reader.
                        b.SkipField();
                    } 
                    else {
                        // A repeated field 3 overwrites the earlier value, so the last occurrence
                        // wins.
                        a.server_id = b.ReadInt32();
                    }
                } 
                else {
                    // Only a non-null string replaces account. A null result leaves the existing
                    // value untouched.
                    var d = b.ReadString();
                    if (d == null) {
                    }
                    else {
                        a.account = d;
                    }
                }
            }
            return a;
        }

        /// <summary>
        /// Writes an Announcement as fields 1 to 8 in ascending order. Each member's block is
        /// independent, so members can be added or reordered without affecting the others.
        /// </summary>
        private static void Write(global::Game.Data.Announcement a, global::ProtoBuf.ProtoWriter b) {
            // The check compares exact types. An instance of a class derived from Announcement
            // throws through ThrowUnexpectedSubtype instead of being silently written as its base
            // type.
            if (((object)a).GetType() != (object)typeof(global::Game.Data.Announcement)) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(expected: typeof(global::Game.Data.Announcement), actual: ((object)a).GetType());
            }
            {
                var c = a.guid;
                // A null guid is left out, as are null title, content and imageUrl below. The
                // reader then leaves those members as the target instance had them.
                if (c == null) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, wireType: global::ProtoBuf.WireType.String, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteString(c, b);
                }
            }
            {
                var d = a.title;
                if (d == null) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, wireType: global::ProtoBuf.WireType.String, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteString(d, b);
                }
            }
            {
                var e = a.content;
                if (e == null) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, wireType: global::ProtoBuf.WireType.String, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteString(e, b);
                }
            }
            {
                var f = a.showIcon;
                // false is the default and writes nothing. true writes header 32, from (4 << 3) |
                // 0, followed by the value 1.
                if (f == false) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteBoolean(f, b);
                }
            }
            {
                var g = a.imageUrl;
                if (g == null) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, wireType: global::ProtoBuf.WireType.String, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteString(g, b);
                }
            }
            {
                var h = a.anType;
                // None is treated as unset and skipped. Other members are translated to fixed
                // wire numbers rather than their in-memory values: General becomes 1 and Wonderful
                // becomes 2, after header 48 from (6 << 3) | 0.
                if (h == global::Game.Data.AnnouncementType.None) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    var  i = h;
                    var  j = i;
                    if (j == global::Game.Data.AnnouncementType.None) {
                        global::ProtoBuf.ProtoWriter.WriteInt32(0, b);
                    } 
                    else if (j == global::Game.Data.AnnouncementType.General) {
                        global::ProtoBuf.ProtoWriter.WriteInt32(1, b);
                    } 
                    else if (j == global::Game.Data.AnnouncementType.Wonderful) {
                        global::ProtoBuf.ProtoWriter.WriteInt32(2, b);
                    } 
                    else {
                        // A value outside the three mapped members, such as an arbitrary integer
                        // cast to AnnouncementType, throws here rather than writing a number no
                        // reader maps.
                        global::ProtoBuf.ProtoWriter.ThrowEnumException(b, j);
                    }
                }
            }
            {
                var k = a.startTime;
                // startTime is written unconditionally, even when it holds DateTime.MinValue.
                // BclHelpers encodes it as a length-delimited sub-message, which is why the header
                // declares the String wire type.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, wireType: global::ProtoBuf.WireType.String, writer: b);
                global::ProtoBuf.BclHelpers.WriteDateTime(k, b);
            }
            {
                var l = a.endTime;
                // endTime is likewise always written as field 8, so every Announcement carries at
                // least these two fields.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, wireType: global::ProtoBuf.WireType.String, writer: b);
                global::ProtoBuf.BclHelpers.WriteDateTime(l, b);
            }
        }

        /// <summary>
        /// Reads an Announcement, creating it on first use when a is null. Fields 1 to 8 map to
        /// guid, title, content, showIcon, imageUrl, anType, startTime and endTime, matching the
        /// writer above.
        /// </summary>
        private static global::Game.Data.Announcement Read(global::Game.Data.Announcement a, global::ProtoBuf.ProtoReader b) {
            // d holds the decoded enum value. It is declared outside the loop, and a repeated
            // field 6 simply overwrites anType, so the last occurrence wins.
            global::Game.Data.AnnouncementType d = default;
            int c;
            while ((c = b.ReadFieldHeader()) > 0) {
                if (c != 1) {
                    if (c != 2) {
                        if (c != 3) {
                            if (c != 4) {
                                if (c != 5) {
                                    if (c != 6) {
                                        if (c != 7) {
                                            if (c != 8) {
                                                if ((object)a == null) {
                                                    var e = new global::Game.Data.Announcement();
                                                    global::ProtoBuf.ProtoReader.NoteObject(e, b);
                                                    a = e;
                                                }
                                                // Unmapped field numbers are skipped by wire type,
                                                // so extra fields from other senders do not stop the
                                                // read.
                                                b.SkipField();
                                            } 
                                            else {
                                                if ((object)a == null) {
                                                    var f = new global::Game.Data.Announcement();
                                                    global::ProtoBuf.ProtoReader.NoteObject(f, b);
                                                    a = f;
                                                }
                                                // ReadDateTime consumes the whole BclHelpers
                                                // sub-message, leaving the reader at the next
                                                // header.
                                                a.endTime = global::ProtoBuf.BclHelpers.ReadDateTime(b);
                                            }
                                        } 
                                        else {
                                            if ((object)a == null) {
                                                var g = new global::Game.Data.Announcement();
                                                global::ProtoBuf.ProtoReader.NoteObject(g, b);
                                                a = g;
                                            }
                                            a.startTime = global::ProtoBuf.BclHelpers.ReadDateTime(b);
                                        }
                                    } 
                                    else {
                                        if ((object)a == null) {
                                            var h = new global::Game.Data.Announcement();
                                            global::ProtoBuf.ProtoReader.NoteObject(h, b);
                                            a = h;
                                        }
                                        var  i = a;
                                        // The wire integer is mapped back explicitly: 0, 1 and 2
                                        // become None, General and Wonderful. For example, 2
                                        // yields Wonderful whatever the enum's numeric values are in
                                        // memory.
                                        var  j = b.ReadInt32();
                                        if (j == 0) {
                                            d = global::Game.Data.AnnouncementType.None;
                                        }
                                        else if (j == 1) {
                                            d = global::Game.Data.AnnouncementType.General;
                                        }
                                        else if (j == 2) {
                                            d = global::Game.Data.AnnouncementType.Wonderful;
                                        }
                                        else {
                                            // Any other number, such as 5, throws here and anType
                                            // is never assigned. An unknown enum value is
                                            // therefore an error rather than a skipped field.
                                            b.ThrowEnumException(type: typeof(global::Game.Data.AnnouncementType), value: j);
                                        }
                                        i.anType = d;
                                    }
                                } 
                                else {
                                    if ((object)a == null) {
                                        var k = new global::Game.Data.Announcement();
                                        global::ProtoBuf.ProtoReader.NoteObject(k, b);
                                        a = k;
                                    }
                                    var  l = a;
                                    var  m = b.ReadString();
                                    // As with the other strings, a null result leaves imageUrl
                                    // unchanged.
                                    if (m == null) {
                                    }
                                    else {
                                        l.imageUrl = m;
                                    }
                                }
                            } 
                            else {
                                if ((object)a == null) {
                                    var n = new global::Game.Data.Announcement();
                                    global::ProtoBuf.ProtoReader.NoteObject(n, b);
                                    a = n;
                                }
                                // showIcon is set directly from the boolean varint. A repeated
                                // field 4 keeps only the last value.
                                a.showIcon = b.ReadBoolean();
                            }
                        } 
                        else {
                            if ((object)a == null) {
                                var o = new global::Game.Data.Announcement();
                                global::ProtoBuf.ProtoReader.NoteObject(o, b);
                                a = o;
                            }
                            var  p = a;
                            var  q = b.ReadString();
                            if (q == null) {
                            }
                            else {
                                // content is replaced only by a non-null string.
                                p.content = q;
                            }
                        }
                    } 
                    else {
                        if ((object)a == null) {
                            var r = new global::Game.Data.Announcement();
                            global::ProtoBuf.ProtoReader.NoteObject(r, b);
                            a = r;
                        }
                        var  s = a;
                        var  t = b.ReadString();
                        if (t == null) {
                        }
                        else {
                            // title follows the same rule: only a non-null string is stored.
                            s.title = t;
                        }
                    }
                } 
                else {
                    if ((object)a == null) {
                        var u = new global::Game.Data.Announcement();
                        global::ProtoBuf.ProtoReader.NoteObject(u, b);
                        a = u;
                    }
                    var  v = a;
                    var  w = b.ReadString();
                    if (w == null) {
                    }
                    else {
                        // guid here is a string member carried in a length-delimited field, unlike
                        // the Guid-typed members elsewhere that go through BclHelpers.
                        v.guid = w;
                    }
                }
            }
            // An Announcement message with no fields still produces a default instance rather than
            // null.
            if ((object)a == null) {
                var x = new global::Game.Data.Announcement();
                global::ProtoBuf.ProtoReader.NoteObject(x, b);
                a = x;
            }
            return a;
        }

        /// <summary>
        /// Writes an AnnouncementType on its own as a single field 1. Unlike the member writer
        /// above, None is written as 0 rather than left out, so the field is always present.
        /// </summary>
        private static void Write(global::Game.Data.AnnouncementType a, global::ProtoBuf.ProtoWriter b) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, wireType: global::ProtoBuf.WireType.Variant, writer: b);
            var  c = a;
            if (c == global::Game.Data.AnnouncementType.None) {
                global::ProtoBuf.ProtoWriter.WriteInt32(0, b);
            } 
            else if (c == global::Game.Data.AnnouncementType.General) {
                global::ProtoBuf.ProtoWriter.WriteInt32(1, b);
            } 
            else if (c == global::Game.Data.AnnouncementType.Wonderful) {
                global::ProtoBuf.ProtoWriter.WriteInt32(2, b);
            } 
            else {
                // An unmapped enum value throws instead of being written.
                global::ProtoBuf.ProtoWriter.ThrowEnumException(b, c);
            }
        }

        /// <summary>
        /// Reads a bare AnnouncementType. The reader must already be positioned on the field,
        /// because only the integer is read here and no header. 1 gives General, and an unmapped
        /// number throws through ThrowEnumException.
        /// </summary>
        private static global::Game.Data.AnnouncementType Read(global::Game.Data.AnnouncementType a, global::ProtoBuf.ProtoReader b) {
            global::Game.Data.AnnouncementType d = default;
            var c = b.ReadInt32();
            if (c == 0) {
                d = global::Game.Data.AnnouncementType.None;
            }
            else if (c == 1) {
                d = global::Game.Data.AnnouncementType.General;
            }
            else if (c == 2) {
                d = global::Game.Data.AnnouncementType.Wonderful;
            }
            else {
                b.ThrowEnumException(type: typeof(global::Game.Data.AnnouncementType), value: c);
            }
            return d;
        }

        /// <summary>
        /// Writes an ApplyFriendDate as playerGuid in field 1, applyDateTime in field 2 and
        /// playInfo as a nested record in field 3.
        /// </summary>
        private static void Write(global::Game.Data.ApplyFriendDate a, global::ProtoBuf.ProtoWriter b) {
            // Exact-type check: a derived instance throws instead of being written as
            // ApplyFriendDate.
            if (((object)a).GetType() != (object)typeof(global::Game.Data.ApplyFriendDate)) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(expected: typeof(global::Game.Data.ApplyFriendDate), actual: ((object)a).GetType());
            }
            {
                var c = a.playerGuid;
                // Guid.Empty counts as unset and is not written. Any other Guid becomes a
                // length-delimited BclHelpers sub-message.
                if (c == global::System.Guid.Empty) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, wireType: global::ProtoBuf.WireType.String, writer: b);
                    global::ProtoBuf.BclHelpers.WriteGuid(c, b);
                }
            }
            {
                var d = a.applyDateTime;
                // applyDateTime is always written, even when left at its default DateTime.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, wireType: global::ProtoBuf.WireType.String, writer: b);
                global::ProtoBuf.BclHelpers.WriteDateTime(d, b);
            }
            {
                var e = a.playInfo;
                // A null playInfo is left out. Otherwise StartSubItem opens a length-delimited
                // scope, the Write overload for playInfo's declared type fills it, and EndSubItem
                // closes it with the token. The three calls must stay paired and in this order.
                if ((object)e == null) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, wireType: global::ProtoBuf.WireType.String, writer: b);
                    var  f = global::ProtoBuf.ProtoWriter.StartSubItem(instance: e, writer: b);
                    Write(e, b);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token: f, writer: b);
                }
            }
        }

        /// <summary>
        /// Reads an ApplyFriendDate, creating it lazily when a is null. Fields 1, 2 and 3 map to
        /// playerGuid, applyDateTime and playInfo.
        /// </summary>
        private static global::Game.Data.ApplyFriendDate Read(global::Game.Data.ApplyFriendDate a, global::ProtoBuf.ProtoReader b) {
            int c;
            while ((c = b.ReadFieldHeader()) > 0) {
                if (c != 1) {
                    if (c != 2) {
                        if (c != 3) {
                            if ((object)a == null) {
                                var d = new global::Game.Data.ApplyFriendDate();
                                global::ProtoBuf.ProtoReader.NoteObject(d, b);
                                a = d;
                            }
                            // Field numbers other than 1 to 3 are skipped.
                            b.SkipField();
                        } 
                        else {
                            if ((object)a == null) {
                                var e = new global::Game.Data.ApplyFriendDate();
                                global::ProtoBuf.ProtoReader.NoteObject(e, b);
                                a = e;
                            }
                            var  f = a;
                            // The current playInfo is handed to the nested Read overload, and only
                            // a non-null result is stored back. A null result keeps whatever
                            // playInfo the instance already had.
                            var  g = a.playInfo;
                            var  h = global::ProtoBuf.ProtoReader.StartSubItem(b);
                            var  i = Read(g, b);
                            // EndSubItem restores the outer message's limit, so the loop continues
                            // with the next ApplyFriendDate field rather than reading past the
                            // nested record.
                            global::ProtoBuf.ProtoReader.EndSubItem(h, b);
                            if ((object)i == null) {
                            } 
                            else {
                                f.playInfo = i;
                            }
                        }
                    } 
                    else {
                        if ((object)a == null) {
                            var j = new global::Game.Data.ApplyFriendDate();
                            global::ProtoBuf.ProtoReader.NoteObject(j, b);
                            a = j;
                        }
                        // applyDateTime is read from its BclHelpers sub-message. A repeated field
                        // 2 keeps the last value.
                        a.applyDateTime = global::ProtoBuf.BclHelpers.ReadDateTime(b);
                    }
                } 
                else {
                    if ((object)a == null) {
                        var k = new global::Game.Data.ApplyFriendDate();
                        global::ProtoBuf.ProtoReader.NoteObject(k, b);
                        a = k;
                    }
                    // playerGuid is decoded from the BclHelpers sub-message written by WriteGuid.
                    a.playerGuid = global::ProtoBuf.BclHelpers.ReadGuid(b);
                }
            }
            // An empty message still yields a new ApplyFriendDate rather than null.
            if ((object)a == null) {
                var  l = new global::Game.Data.ApplyFriendDate();
                global::ProtoBuf.ProtoReader.NoteObject(l, b);
                a = l;
            }
            return a;
        }

        /// <summary>
        /// Writes BattleData's 15 fields in field-number order. The counters are varints skipped at
        /// zero, is_good is skipped at false, and apply_numbers, dead_numbers and
        /// giveup_apply_numbers are written as repeated fields.
        /// </summary>
        private static void Write(global::Game.Data.BattleData a, global::ProtoBuf.ProtoWriter b) {
            if (((object)a).GetType() != (object)typeof(global::Game.Data.BattleData)) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(expected: typeof(global::Game.Data.BattleData), actual: ((object)a).GetType());
            }
            {
                var c = a.kill_number;
                // As a varint example, kill_number 300 is written as header 8, then bytes 0xAC
                // 0x02. 300 splits into the seven-bit groups 44 and 2, and the first carries the
                // continuation bit.
                if (c == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(c, b);
                }
            }
            {
                var d = a.save_number;
                if (d == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(d, b);
                }
            }
            {
                var e = a.drug_number;
                if (e == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(e, b);
                }
            }
            {
                var f = a.guard_number;
                if (f == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(f, b);
                }
            }
            {
                var g = a.check_number;
                if (g == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(g, b);
                }
            }
            {
                var h = a.is_good;
                // is_good is written only when true, as header 48 from (6 << 3) | 0 followed by 1.
                if (h == false) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteBoolean(h, b);
                }
            }
            {
                var i = a.police_number;
                if (i == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(i, b);
                }
            }
            {
                var j = a.apply_numbers;
                // A null list and an empty list both write nothing, so a reader cannot tell them
                // apart. Each element gets its own header, with no packed block. For example, [3,
                // 5] writes 64, 3, 64, 5, where 64 is (8 << 3) | 0. Element order is kept.
                if (j == null) {
                }
                else {
                    System.Collections.Generic.List<int> k;
                    k = j;
                    foreach (var l in k) {
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                        global::ProtoBuf.ProtoWriter.WriteInt32(l, b);
                    }
                }
            }
            {
                var m = a.dead_numbers;
                // dead_numbers uses the same one-header-per-element form under field 9, header 72
                // for each element. Duplicates are written as many times as they occur.
                if (m == null) {
                }
                else {
                    System.Collections.Generic.List<int> n;
                    n = m;
                    foreach (var o in n) {
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                        global::ProtoBuf.ProtoWriter.WriteInt32(o, b);
                    }
                }
            }
            {
                var p = a.skill_player_number;
                // Fields 10 to 14 are counters skipped at zero, just like fields 1 to 5 and 7.
                if (p == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(p, b);
                }
            }
            {
                var q = a.skill_kill_number;
                if (q == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(q, b);
                }
            }
            {
                var r = a.change_police_number;
                if (r == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(r, b);
                }
            }
            {
                var s = a.out_number;
                if (s == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(s, b);
                }
            }
            {
                var t = a.kill_self_number;
                if (t == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(t, b);
                }
            }
            {
                var u = a.giveup_apply_numbers;
                // giveup_apply_numbers uses field 15, header 120 for each element. Field numbers
                // up to 15 still fit their header in one byte, and field 16 would need two.
                if (u == null) {
                }
                else {
                    System.Collections.Generic.List<int> v;
                    v = u;
                    foreach (var w in v) {
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                        global::ProtoBuf.ProtoWriter.WriteInt32(w, b);
                    }
                }
            }
        }

        /// <summary>
        /// Reads BattleData, creating it lazily when a is null. Fields 1 to 15 map back to the
        /// members the writer emits, in the same numbering.
        /// </summary>
        private static global::Game.Data.BattleData Read(global::Game.Data.BattleData a, global::ProtoBuf.ProtoReader b) {
            int c;
            while ((c = b.ReadFieldHeader()) > 0) {
                if (c != 1) {
                    if (c != 2) {
                        if (c != 3) {
                            if (c != 4) {
                                if (c != 5) {
                                    if (c != 6) {
                                        if (c != 7) {
                                            if (c != 8) {
                                                if (c != 9) {
                                                    if (c != 10) {
                                                        if (c != 11) {
                                                            if (c != 12) {
                                                                if (c != 13) {
                                                                    if (c != 14) {
                                                                        if (c != 15) {
                                                                            if ((object)a == null) {
                                                                                var d = new global::Game.Data.BattleData();
                                                                                global::ProtoBuf.ProtoReader.NoteObject(d, b);
                                                                                a = d;
                                                                            }
                                                                            // Field numbers above 15, or any other unmapped
                                                                            // number, are skipped by wire type.
                                                                            b.SkipField();
                                                                        } 
                                                                        else {
                                                                            if ((object)a == null) {
                                                                                var e = new global::Game.Data.BattleData();
                                                                                global::ProtoBuf.ProtoReader.NoteObject(e, b);
                                                                                a = e;
                                                                            }
                                                                            var  f = a;
                                                                            // An existing list is appended to rather than
                                                                            // cleared, so reading into a populated instance adds
                                                                            // the new elements after the old ones. h keeps the
                                                                            // original reference for the identity test below.
                                                                            var  g = f.giveup_apply_numbers;
                                                                            var  h = g;
                                                                            if (g == null) {
                                                                                g = new global::System.Collections.Generic.List<int>();
                                                                            }
                                                                            // Both encodings are accepted. In unpacked form,
                                                                            // each element has its own Variant header and the
                                                                            // loop continues while TryReadFieldHeader finds
                                                                            // field 15 again. In packed form, a String header
                                                                            // opens a block of back-to-back varints, read until
                                                                            // HasSubValue reports the block exhausted. For
                                                                            // example, packed [3, 5] arrives as header 122,
                                                                            // length 2, then 3 and 5.
                                                                            if (b.WireType != global::ProtoBuf.WireType.String) {
                                                                                var  i = b.FieldNumber;
                                                                                do {
                                                                                    g.Add(b.ReadInt32());
                                                                                } while(b.TryReadFieldHeader(i));
                                                                            } 
                                                                            else {
                                                                                var  j = global::ProtoBuf.ProtoReader.StartSubItem(b);
                                                                                while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, b)) {
                                                                                    g.Add(b.ReadInt32());
                                                                                }
                                                                                global::ProtoBuf.ProtoReader.EndSubItem(j, b);
                                                                            }
                                                                            // Reference comparison: an existing list already
                                                                            // holds the new elements, so k is null and nothing
                                                                            // is assigned. A newly created list is stored into
                                                                            // giveup_apply_numbers.
                                                                            var  k = (object)h == (object)g ? null : g;
                                                                            if (k == null) {
                                                                            } 
                                                                            else {
                                                                                f.giveup_apply_numbers = k;
                                                                            }
                                                                        }
                                                                    } 
                                                                    else {
                                                                        if ((object)a == null) {
                                                                            var l = new global::Game.Data.BattleData();
                                                                            global::ProtoBuf.ProtoReader.NoteObject(l, b);
                                                                            a = l;
                                                                        }
                                                                        // A repeated scalar field overwrites the earlier
                                                                        // value, so the last occurrence wins for every
                                                                        // counter read this way.
                                                                        a.kill_self_number = b.ReadInt32();
                                                                    }
                                                                } 
                                                                else {
                                                                    if ((object)a == null) {
                                                                        var m = new global::Game.Data.BattleData();
                                                                        global::ProtoBuf.ProtoReader.NoteObject(m, b);
                                                                        a = m;
                                                                    }
                                                                    a.out_number = b.ReadInt32();
                                                                }
                                                            } 
                                                            else {
                                                                if ((object)a == null) {
                                                                    var n = new global::Game.Data.BattleData();
                                                                    global::ProtoBuf.ProtoReader.NoteObject(n, b);
                                                                    a = n;
                                                                }
                                                                a.change_police_number = b.ReadInt32();
                                                            }
                                                        } 
                                                        else {
                                                            if ((object)a == null) {
                                                                var o = new global::Game.Data.BattleData();
                                                                global::ProtoBuf.ProtoReader.NoteObject(o, b);
                                                                a = o;
                                                            }
                                                            a.skill_kill_number = b.ReadInt32();
                                                        }
                                                    } 
                                                    else {
                                                        if ((object)a == null) {
                                                            var p = new global::Game.Data.BattleData();
                                                            global::ProtoBuf.ProtoReader.NoteObject(p, b);
                                                            a = p;
                                                        }
                                                        a.skill_player_number = b.ReadInt32();
                                                    }
                                                } 
                                                else {
                                                    if ((object)a == null) {
                                                        var q = new global::Game.Data.BattleData();
                                                        global::ProtoBuf.ProtoReader.NoteObject(q, b);
                                                        a = q;
                                                    }
                                                    var  r = a;
                                                    // dead_numbers is merged the same way: existing
                                                    // elements stay, new ones are appended, and a new
                                                    // list is stored only when the instance had none.
                                                    var  s = r.dead_numbers;
                                                    var  t = s;
                                                    if (s == null) {
                                                        s = new global::System.Collections.Generic.List<int>();
                                                    }
                                                    // Unpacked field-9 elements are read in a run while
                                                    // the next header repeats field 9. A packed block is
                                                    // read to its end instead.
                                                    if (b.WireType != global::ProtoBuf.WireType.String) {
                                                        var  u = b.FieldNumber;
                                                        do {
                                                            s.Add(b.ReadInt32());
                                                        } while(b.TryReadFieldHeader(u));
                                                    } 
                                                    else {
                                                        var  v = global::ProtoBuf.ProtoReader.StartSubItem(b);
                                                        while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, b)) {
                                                            s.Add(b.ReadInt32());
                                                        }
                                                        global::ProtoBuf.ProtoReader.EndSubItem(v, b);
                                                    }
                                                    var  w = (object)t == (object)s ? null : s;
                                                    if (w == null) {
                                                    } 
                                                    else {
                                                        // Only a list created in this branch is assigned. An
                                                        // existing one was already filled in place.
                                                        r.dead_numbers = w;
                                                    }
                                                }
                                            } 
                                            else {
                                                if ((object)a == null) {
                                                    var x = new global::Game.Data.BattleData();
                                                    global::ProtoBuf.ProtoReader.NoteObject(x, b);
                                                    a = x;
                                                }
                                                var  y = a;
                                                // apply_numbers follows the same merge rule for
                                                // field 8. A later run of field-8 elements, even one
                                                // separated by other fields, appends to the same
                                                // list.
                                                var  z = y.apply_numbers;
                                                var  aa = z;
                                                if (z == null) {
                                                    z = new global::System.Collections.Generic.List<int>();
                                                }
                                                // Unpacked field-8 elements are consumed in one run.
                                                // Packed input with header 66, from (8 << 3) | 2, is
                                                // read as a single length-delimited block.
                                                if (b.WireType != global::ProtoBuf.WireType.String) {
                                                    var  ab = b.FieldNumber;
                                                    do {
                                                        z.Add(b.ReadInt32());
                                                    } while(b.TryReadFieldHeader(ab));
                                                } 
                                                else {
                                                    var  ac = global::ProtoBuf.ProtoReader.StartSubItem(b);
                                                    while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, b)) {
                                                        z.Add(b.ReadInt32());
                                                    }
                                                    global::ProtoBuf.ProtoReader.EndSubItem(ac, b);
                                                }
                                                var  ad = (object)aa == (object)z ? null : z;
                                                if (ad == null) {
                                                } 
                                                else {
                                                    y.apply_numbers = ad;
                                                }
                                            }
                                        } 
                                        else {
                                            if ((object)a == null) {
                                                var ae = new global::Game.Data.BattleData();
                                                global::ProtoBuf.ProtoReader.NoteObject(ae, b);
                                                a = ae;
                                            }
                                            a.police_number = b.ReadInt32();
                                        }
                                    } 
                                    else {
                                        if ((object)a == null) {
                                            var af = new global::Game.Data.BattleData();
                                            global::ProtoBuf.ProtoReader.NoteObject(af, b);
                                            a = af;
                                        }
                                        // is_good is set from the boolean varint in field 6. The
                                        // last occurrence wins.
                                        a.is_good = b.ReadBoolean();
                                    }
                                } 
                                else {
                                    if ((object)a == null) {
                                        var ag = new global::Game.Data.BattleData();
                                        global::ProtoBuf.ProtoReader.NoteObject(ag, b);
                                        a = ag;
                                    }
                                    a.check_number = b.ReadInt32();
                                }
                            } 
                            else {
                                if ((object)a == null) {
                                    var ah = new global::Game.Data.BattleData();
                                    global::ProtoBuf.ProtoReader.NoteObject(ah, b);
                                    a = ah;
                                }
                                a.guard_number = b.ReadInt32();
                            }
                        } 
                        else {
                            if ((object)a == null) {
                                var ai = new global::Game.Data.BattleData();
                                global::ProtoBuf.ProtoReader.NoteObject(ai, b);
                                a = ai;
                            }
                            a.drug_number = b.ReadInt32();
                        }
                    } 
                    else {
                        if ((object)a == null) {
                            var aj = new global::Game.Data.BattleData();
                            global::ProtoBuf.ProtoReader.NoteObject(aj, b);
                            a = aj;
                        }
                        a.save_number = b.ReadInt32();
                    }
                } 
                else {
                    if ((object)a == null) {
                        var ak = new global::Game.Data.BattleData();
                        global::ProtoBuf.ProtoReader.NoteObject(ak, b);
                        a = ak;
                    }
                    a.kill_number = b.ReadInt32();
                }
            }
            // A BattleData message with no fields produces a default instance rather than null.
            if ((object)a == null) {
                var  al = new global::Game.Data.BattleData();
                global::ProtoBuf.ProtoReader.NoteObject(al, b);
                a = al;
            }
            return a;
        }

        /// <summary>
        /// Writes a BattleRecordPlayer as ply_id, icon_id, name, dead, customIcon and guid in
        /// fields 1 to 6. Zero, null, false and Guid.Empty values are left out.
        /// </summary>
        private static void Write(global::Game.Data.BattleRecordPlayer a, global::ProtoBuf.ProtoWriter b) {
            // Exact-type check: an instance of a derived class throws rather than being written as
            // BattleRecordPlayer.
            if (((object)a).GetType() != (object)typeof(global::Game.Data.BattleRecordPlayer)) {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(expected: typeof(global::Game.Data.BattleRecordPlayer), actual: ((object)a).GetType());
            }
            {
                var c = a.ply_id;
                // ply_id 0 is treated as unset and not written, so a receiver cannot tell id 0
                // from an absent id.
                if (c == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(c, b);
                }
            }
            {
                var d = a.icon_id;
                if (d == 0) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteInt32(d, b);
                }
            }
            {
                var e = a.name;
                // A null name is left out. An empty name is still written, as header 26 from (3 <<
                // 3) | 2, then length 0.
                if (e == null) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, wireType: global::ProtoBuf.WireType.String, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteString(e, b);
                }
            }
            {
                var f = a.dead;
                // dead is written only when true, with header 32.
                if (f == false) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, wireType: global::ProtoBuf.WireType.Variant, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteBoolean(f, b);
                }
            }
            {
                var g = a.customIcon;
                // customIcon follows the string rule: null is left out and an empty string is
                // written with length 0.
                if (g == null) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, wireType: global::ProtoBuf.WireType.String, writer: b);
                    global::ProtoBuf.ProtoWriter.WriteString(g, b);
                }
            }
            {
                var h = a.guid;
                // Guid.Empty is left out. Any other guid is written as a BclHelpers sub-message
                // under a String-type header for field 6.
                if (h == global::System.Guid.Empty) {
                }
                else {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, wireType: global::ProtoBuf.WireType.String, writer: b);
                    global::ProtoBuf.BclHelpers.WriteGuid(h, b);
                }
            }
        }

    } ;
} ;
