/*
 * Hand-written protobuf-net routines that turn the game's shared-data objects into protobuf wire
 * format and back. Each Write overload emits only members that hold non-default values, each under
 * a fixed field number and wire type, and writes every collection element as its own
 * length-delimited sub-item. Each Read overload loops over field headers until the message ends,
 * dispatches on the field number and skips numbers it does not know. Other's routines hand each
 * dictionary entry and record to the overload for that element type, so field numbers and sub-item
 * nesting must match on both sides. Read overloads merge into an instance they are given, or
 * create one, and register it with the reader before storing any field.
 */
using System;
using System.Collections.Generic;

namespace Game {
  public sealed partial class PublicSerializer : global::ProtoBuf.Meta.TypeModel {
    #region Messages
        /// <summary>
        /// Writes Other's nine members as repeated fields 1 to 9. A null collection writes nothing,
        /// and neither does an empty one, so a reader cannot tell the two apart and leaves that
        /// member null or unchanged.
        /// </summary>
        private static void Write(Other value, global::ProtoBuf.ProtoWriter writer) {
          // Only an instance whose runtime type is exactly Other is written. For a subclass,
          // ThrowUnexpectedSubtype raises, because this overload encodes only Other's own members.
          if ((object)((object)value).GetType() != (object)typeof(Other)) {
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Other), ((object)value).GetType());
          }
          // One token variable is reused for every sub-item. Each StartSubItem must be closed by
          // its EndSubItem before the next entry starts, so each entry's length is settled before
          // the next is written.
          global::ProtoBuf.SubItemToken token;
          Dictionary<string, string> settings = value.m1;
          if (settings != null) {
            // Every settings entry goes out under field 1 as a length-delimited sub-item, one per
            // pair, in the dictionary's enumeration order. Three settings therefore give three
            // field-1 sub-items, each starting with header byte 0x0A ((1<<3)|2).
            foreach (KeyValuePair<string, string> entry in settings) {
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
              // No object is tied to the entry's sub-item. Its contents come entirely from the
              // KeyValuePair overload of Write.
              token = global::ProtoBuf.ProtoWriter.StartSubItem((object)null, writer);
              Write(entry, writer);
              global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
          }
          // The byte array is written once, as a single length-delimited field. A non-null array
          // of length zero still writes field 2 with a zero length.
          byte[] bytes = value.m2;
          if (bytes != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.ProtoWriter.WriteBytes(bytes, writer);
          }
          Dictionary<int, List<int>> lists = value.m3;
          if (lists != null) {
            foreach (KeyValuePair<int, List<int>> entry in lists) {
              // Each key with its list of ints travels as one field-3 sub-item, laid out by the
              // pair overload.
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
              token = global::ProtoBuf.ProtoWriter.StartSubItem((object)null, writer);
              Write(entry, writer);
              global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
          }
          Dictionary<int, global::Game.Battles.Datas.BattleResult> results = value.m4;
          if (results != null) {
            foreach (KeyValuePair<int, global::Game.Battles.Datas.BattleResult> entry in results) {
              // Battle results are written one entry per field-4 sub-item, keyed by int.
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer);
              token = global::ProtoBuf.ProtoWriter.StartSubItem((object)null, writer);
              Write(entry, writer);
              global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
          }
          // Records are written in the order the queue enumerates them, one field-5 sub-item each.
          // Unlike the dictionary entries, the record itself is passed to StartSubItem.
          global::Game.Collections.Queue<global::Game.Data.BattleRecords> records = value.m5;
          if ((object)records != null) {
            foreach (global::Game.Data.BattleRecords record in (Queue<global::Game.Data.BattleRecords>)records) {
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
              token = global::ProtoBuf.ProtoWriter.StartSubItem((object)record, writer);
              Write(record, writer);
              global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
          }
          Dictionary<int, int> counters = value.m6;
          if (counters != null) {
            foreach (KeyValuePair<int, int> entry in counters) {
              // Each counter pair becomes its own field-6 sub-item.
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
              token = global::ProtoBuf.ProtoWriter.StartSubItem((object)null, writer);
              Write(entry, writer);
              global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
          }
          // Server lists are grouped by ServerListSysDataKey. Each key and its whole list travel
          // together in one field-7 sub-item written by the pair overload.
          Dictionary<ServerListSysDataKey, List<ServerListSysData>> servers = value.m7;
          if (servers != null) {
            foreach (KeyValuePair<ServerListSysDataKey, List<ServerListSysData>> entry in servers) {
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
              token = global::ProtoBuf.ProtoWriter.StartSubItem((object)null, writer);
              Write(entry, writer);
              global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
          }
          Dictionary<Guid, global::Game.Data.FriendInfo> friends = value.m8;
          if (friends != null) {
            foreach (KeyValuePair<Guid, global::Game.Data.FriendInfo> entry in friends) {
              // Friends are keyed by Guid, and each pair becomes one field-8 sub-item.
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
              token = global::ProtoBuf.ProtoWriter.StartSubItem((object)null, writer);
              Write(entry, writer);
              global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
          }
          Dictionary<int, Dictionary<int, int>> nested = value.m9;
          if (nested != null) {
            foreach (KeyValuePair<int, Dictionary<int, int>> entry in nested) {
              // Each outer entry of the nested map becomes one field-9 sub-item. The inner
              // dictionary is encoded inside it by the pair overload.
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, writer);
              token = global::ProtoBuf.ProtoWriter.StartSubItem((object)null, writer);
              Write(entry, writer);
              global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
          }
        }
        /// <summary>
        /// Merges field data into value, or into a new Other when value is null, and never returns
        /// null. The result is the same object the caller passed in whenever that object was
        /// non-null.
        /// </summary>
        private static Other Read(Other value, global::ProtoBuf.ProtoReader reader) {
          int field;
          // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends
          // the loop. Fields may arrive in any order, and each branch continues back to this
          // point.
          while ((field = reader.ReadFieldHeader()) > 0) {
            global::ProtoBuf.SubItemToken token;
            int fieldNumber;
            if (field == 1) {
              // The instance is created lazily in each branch and passed to NoteObject before its
              // members are filled, so the reader knows it as the object being built.
              if ((object)value == null) {
                Other created = new Other();
                global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                value = created;
              }
              Other target = value;
              // An existing dictionary is kept and added to, so reading into a populated Other
              // merges with its settings. A new dictionary is made only when m1 is null.
              Dictionary<string, string> map = target.m1;
              Dictionary<string, string> original = map;
              if (map == null) {
                map = new Dictionary<string, string>();
              }
              // The current field number is kept so the do/while can take a run of consecutive
              // field-1 entries in one pass.
              fieldNumber = reader.FieldNumber;
              do {
                // StartSubItem and EndSubItem bracket each entry, so the pair reader sees only
                // that entry's bytes.
                token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                // Entries are added through ICollection.Add, which for Dictionary throws
                // ArgumentException when the key already exists. That key may come from earlier in
                // this stream or from a map the caller supplied: reading key "a" into a map that
                // already holds "a" fails.
                KeyValuePair<string, string> entry = Read(default(KeyValuePair<string, string>), reader);
                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                ((ICollection<KeyValuePair<string, string>>)map).Add(entry);
              } while (reader.TryReadFieldHeader(fieldNumber));
              // updated is non-null only when a fresh dictionary was built, since a caller's map
              // was filled in place. If field 1 recurs later without being adjacent, this branch
              // runs again, finds the map now stored in m1, and keeps adding to it.
              Dictionary<string, string> updated = (object)original == (object)map ? null : map;
              if (updated != null) {
                target.m1 = updated;
              }
              continue;
            }
            if (field == 2) {
              if ((object)value == null) {
                Other created = new Other();
                global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                value = created;
              }
              Other target = value;
              // AppendBytes is given the current m2, so bytes already present are combined with
              // those read. A second field-2 occurrence therefore extends the array instead of
              // replacing it.
              byte[] bytes = global::ProtoBuf.ProtoReader.AppendBytes(value.m2, reader);
              if (bytes != null) {
                target.m2 = bytes;
              }
              continue;
            }
            if (field == 3) {
              if ((object)value == null) {
                Other created = new Other();
                global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                value = created;
              }
              Other target = value;
              // Same merge pattern as field 1, for int keys with a list of ints each. The lists
              // themselves are built by the pair overload.
              Dictionary<int, List<int>> map = target.m3;
              Dictionary<int, List<int>> original = map;
              if (map == null) {
                map = new Dictionary<int, List<int>>();
              }
              fieldNumber = reader.FieldNumber;
              do {
                token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                KeyValuePair<int, List<int>> entry = Read(default(KeyValuePair<int, List<int>>), reader);
                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                ((ICollection<KeyValuePair<int, List<int>>>)map).Add(entry);
              } while (reader.TryReadFieldHeader(fieldNumber));
              Dictionary<int, List<int>> updated = (object)original == (object)map ? null : map;
              if (updated != null) {
                target.m3 = updated;
              }
              continue;
            }
            if (field == 4) {
              if ((object)value == null) {
                Other created = new Other();
                global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                value = created;
              }
              Other target = value;
              // Battle results are merged the same way, and a key already in the map makes Add
              // throw.
              Dictionary<int, global::Game.Battles.Datas.BattleResult> map = target.m4;
              Dictionary<int, global::Game.Battles.Datas.BattleResult> original = map;
              if (map == null) {
                map = new Dictionary<int, global::Game.Battles.Datas.BattleResult>();
              }
              fieldNumber = reader.FieldNumber;
              do {
                token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                KeyValuePair<int, global::Game.Battles.Datas.BattleResult> entry = Read(default(KeyValuePair<int, global::Game.Battles.Datas.BattleResult>), reader);
                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                ((ICollection<KeyValuePair<int, global::Game.Battles.Datas.BattleResult>>)map).Add(entry);
              } while (reader.TryReadFieldHeader(fieldNumber));
              Dictionary<int, global::Game.Battles.Datas.BattleResult> updated = (object)original == (object)map ? null : map;
              if (updated != null) {
                target.m4 = updated;
              }
              continue;
            }
            if (field == 5) {
              if ((object)value == null) {
                Other created = new Other();
                global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                value = created;
              }
              Other target = value;
              // A null m5 is replaced by a new queue. Otherwise, records go into the existing
              // queue through its Add method.
              global::Game.Collections.Queue<global::Game.Data.BattleRecords> queue = target.m5;
              global::Game.Collections.Queue<global::Game.Data.BattleRecords> original = queue;
              if ((object)queue == null) {
                queue = new global::Game.Collections.Queue<global::Game.Data.BattleRecords>();
              }
              fieldNumber = reader.FieldNumber;
              do {
                token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                // Each record starts from null, so the record overload creates a fresh instance
                // for every sub-item.
                global::Game.Data.BattleRecords record = Read((global::Game.Data.BattleRecords)null, reader);
                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                queue.Add(record);
              } while (reader.TryReadFieldHeader(fieldNumber));
              // The queue is stored back only when it was created here.
              global::Game.Collections.Queue<global::Game.Data.BattleRecords> updated = (object)original == (object)queue ? null : queue;
              if ((object)updated != null) {
                target.m5 = updated;
              }
              continue;
            }
            if (field == 6) {
              if ((object)value == null) {
                Other created = new Other();
                global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                value = created;
              }
              Other target = value;
              // Counters merge like the other maps. A repeated counter key throws instead of
              // overwriting.
              Dictionary<int, int> map = target.m6;
              Dictionary<int, int> original = map;
              if (map == null) {
                map = new Dictionary<int, int>();
              }
              fieldNumber = reader.FieldNumber;
              do {
                token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                KeyValuePair<int, int> entry = Read(default(KeyValuePair<int, int>), reader);
                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                ((ICollection<KeyValuePair<int, int>>)map).Add(entry);
              } while (reader.TryReadFieldHeader(fieldNumber));
              Dictionary<int, int> updated = (object)original == (object)map ? null : map;
              if (updated != null) {
                target.m6 = updated;
              }
              continue;
            }
            if (field == 7) {
              if ((object)value == null) {
                Other created = new Other();
                global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                value = created;
              }
              Other target = value;
              // Server lists are merged per key. A key seen twice makes Add throw, so lists for
              // the same key are never joined.
              Dictionary<ServerListSysDataKey, List<ServerListSysData>> map = target.m7;
              Dictionary<ServerListSysDataKey, List<ServerListSysData>> original = map;
              if (map == null) {
                map = new Dictionary<ServerListSysDataKey, List<ServerListSysData>>();
              }
              fieldNumber = reader.FieldNumber;
              do {
                token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                KeyValuePair<ServerListSysDataKey, List<ServerListSysData>> entry = Read(default(KeyValuePair<ServerListSysDataKey, List<ServerListSysData>>), reader);
                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                ((ICollection<KeyValuePair<ServerListSysDataKey, List<ServerListSysData>>>)map).Add(entry);
              } while (reader.TryReadFieldHeader(fieldNumber));
              Dictionary<ServerListSysDataKey, List<ServerListSysData>> updated = (object)original == (object)map ? null : map;
              if (updated != null) {
                target.m7 = updated;
              }
              continue;
            }
            if (field == 8) {
              if ((object)value == null) {
                Other created = new Other();
                global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                value = created;
              }
              Other target = value;
              // A friend Guid that repeats, within the stream or against a supplied map, makes Add
              // throw.
              Dictionary<Guid, global::Game.Data.FriendInfo> map = target.m8;
              Dictionary<Guid, global::Game.Data.FriendInfo> original = map;
              if (map == null) {
                map = new Dictionary<Guid, global::Game.Data.FriendInfo>();
              }
              fieldNumber = reader.FieldNumber;
              do {
                token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                KeyValuePair<Guid, global::Game.Data.FriendInfo> entry = Read(default(KeyValuePair<Guid, global::Game.Data.FriendInfo>), reader);
                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                ((ICollection<KeyValuePair<Guid, global::Game.Data.FriendInfo>>)map).Add(entry);
              } while (reader.TryReadFieldHeader(fieldNumber));
              Dictionary<Guid, global::Game.Data.FriendInfo> updated = (object)original == (object)map ? null : map;
              if (updated != null) {
                target.m8 = updated;
              }
              continue;
            }
            if (field == 9) {
              if ((object)value == null) {
                Other created = new Other();
                global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                value = created;
              }
              Other target = value;
              // Outer keys of the nested map follow the same rule. Each inner dictionary comes
              // whole from the pair overload.
              Dictionary<int, Dictionary<int, int>> map = target.m9;
              Dictionary<int, Dictionary<int, int>> original = map;
              if (map == null) {
                map = new Dictionary<int, Dictionary<int, int>>();
              }
              fieldNumber = reader.FieldNumber;
              do {
                token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                KeyValuePair<int, Dictionary<int, int>> entry = Read(default(KeyValuePair<int, Dictionary<int, int>>), reader);
                global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                ((ICollection<KeyValuePair<int, Dictionary<int, int>>>)map).Add(entry);
              } while (reader.TryReadFieldHeader(fieldNumber));
              Dictionary<int, Dictionary<int, int>> updated = (object)original == (object)map ? null : map;
              if (updated != null) {
                target.m9 = updated;
              }
              continue;
            }
            // An unknown field number still causes an instance to be created. SkipField then
            // discards the data by its wire type, so such fields are not kept and a later Write
            // will not reproduce them.
            if ((object)value == null) {
              Other created = new Other();
              global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
              value = created;
            }
            reader.SkipField();
          }
          // Reached when the message had no fields at all, such as a sub-item of length zero. The
          // result is an empty Other, never null.
          if ((object)value == null) {
            Other created = new Other();
            global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
            value = created;
          }
          return value;
        }
        /// <summary>
        /// Encodes name, ranking and score as fields 1 to 3 and omits null and zero values. With
        /// ranking 300, the output is header byte 0x10 ((2&lt;&lt;3)|0) followed by the varint
        /// bytes 0xAC 0x02.
        /// </summary>
        private static void Write(PlayerRankData value, global::ProtoBuf.ProtoWriter writer) {
          if ((object)((object)value).GetType() != (object)typeof(PlayerRankData)) {
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PlayerRankData), ((object)value).GetType());
          }
          string name = value.name;
          if (name != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.ProtoWriter.WriteString(name, writer);
          }
          int ranking = value.ranking;
          // A zero ranking is not written, and on read an absent field leaves the member as it
          // was. So when merging into an existing instance, a zero from the writer does not
          // overwrite a nonzero value.
          if (ranking != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
            // A varint int32 writes negative values as ten bytes, so a ranking of -1 costs eleven
            // bytes including its header.
            global::ProtoBuf.ProtoWriter.WriteInt32(ranking, writer);
          }
          int score = value.score;
          if (score != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(score, writer);
          }
        }
        /// <summary>
        /// Unlike Other's reader, this one creates the instance at the top of the loop for any
        /// field, known or unknown. The result is the same: the caller's object is filled, or a new
        /// one is made.
        /// </summary>
        private static PlayerRankData Read(PlayerRankData value, global::ProtoBuf.ProtoReader reader) {
          int field;
          while ((field = reader.ReadFieldHeader()) > 0) {
            if ((object)value == null) {
              PlayerRankData created = new PlayerRankData();
              global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
              value = created;
            }
            if (field == 1) {
              PlayerRankData target = value;
              // A null string from the reader leaves the previous name in place.
              string name = reader.ReadString();
              if (name != null) {
                target.name = name;
              }
              continue;
            }
            if (field == 2) {
              // Integers are assigned directly, so when a field appears twice the last value wins.
              value.ranking = reader.ReadInt32();
              continue;
            }
            if (field == 3) {
              value.score = reader.ReadInt32();
              continue;
            }
            // Unknown fields are discarded and do not survive a round trip.
            reader.SkipField();
          }
          // A message without fields still yields a new PlayerRankData rather than null.
          if ((object)value == null) {
            PlayerRankData created = new PlayerRankData();
            global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
            value = created;
          }
          return value;
        }
        /// <summary>
        /// Encodes a ranking row as fields 1 to 6: name, ranking, wins, rate, level and guid. Each
        /// is skipped when it holds its default.
        /// </summary>
        private static void Write(PlayerRanking value, global::ProtoBuf.ProtoWriter writer) {
          if ((object)((object)value).GetType() != (object)typeof(PlayerRanking)) {
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PlayerRanking), ((object)value).GetType());
          }
          string name = value.name;
          if (name != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.ProtoWriter.WriteString(name, writer);
          }
          int ranking = value.ranking;
          if (ranking != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(ranking, writer);
          }
          int wins = value.wins;
          if (wins != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(wins, writer);
          }
          float rate = value.rate;
          // The test rate != 0f is false for both 0f and -0f, so negative zero is omitted too. NaN
          // compares unequal to zero and is written. Fixed32 stores the float's four bytes after
          // header byte 0x25 for field 4.
          if (rate != 0f) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed32, writer);
            global::ProtoBuf.ProtoWriter.WriteSingle(rate, writer);
          }
          int level = value.level;
          if (level != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(level, writer);
          }
          Guid guid = value.guid;
          // Guid.Empty is treated as the default and omitted. Other Guids go through
          // BclHelpers.WriteGuid, which encodes them as a nested message, hence wire type String.
          if (!(guid == Guid.Empty)) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteGuid(guid, writer);
          }
        }
        /// <summary>
        /// Reads fields 1 to 6 back into value, or into a new PlayerRanking created on the first
        /// header. It never returns null.
        /// </summary>
        private static PlayerRanking Read(PlayerRanking value, global::ProtoBuf.ProtoReader reader) {
          int field;
          while ((field = reader.ReadFieldHeader()) > 0) {
            if ((object)value == null) {
              PlayerRanking created = new PlayerRanking();
              global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
              value = created;
            }
            if (field == 1) {
              PlayerRanking target = value;
              string name = reader.ReadString();
              if (name != null) {
                target.name = name;
              }
              continue;
            }
            if (field == 2) {
              value.ranking = reader.ReadInt32();
              continue;
            }
            if (field == 3) {
              value.wins = reader.ReadInt32();
              continue;
            }
            if (field == 4) {
              // ReadSingle matches the Fixed32 encoding used by the writer for field 4.
              value.rate = reader.ReadSingle();
              continue;
            }
            if (field == 5) {
              value.level = reader.ReadInt32();
              continue;
            }
            if (field == 6) {
              // ReadGuid reads the nested form written by WriteGuid. When field 6 is absent, guid
              // keeps its previous value.
              value.guid = global::ProtoBuf.BclHelpers.ReadGuid(reader);
              continue;
            }
            // Unknown fields are skipped and lost.
            reader.SkipField();
          }
          if ((object)value == null) {
            PlayerRanking created = new PlayerRanking();
            global::ProtoBuf.ProtoReader.NoteObject((object)created, reader);
            value = created;
          }
          return value;
        }
        /// <summary>
        /// Writes a server entry's scalar fields as varints numbered 1 to 7, the players array as
        /// repeated field 8, then name and imgpath as strings under 10 and 11, and the area fields
        /// under 12 to 16. Field number 9 is not used by this writer.
        /// </summary>
        private static void Write(ServerListSysData value, global::ProtoBuf.ProtoWriter writer) {
          if ((object)((object)value).GetType() != (object)typeof(ServerListSysData)) {
            global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(ServerListSysData), ((object)value).GetType());
          }
          int id = value.id;
          if (id != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(id, writer);
          }
          // Each int here follows the same rule: zero is omitted, so a reader merging into an
          // existing instance keeps its old value for that field.
          int playerCount = value.player_count;
          if (playerCount != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(playerCount, writer);
          }
          int gameMode = value.game_mode;
          if (gameMode != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(gameMode, writer);
          }
          int modeName = value.mode_name;
          if (modeName != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(modeName, writer);
          }
          int police = value.police;
          if (police != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(police, writer);
          }
          string icon = value.icon;
          if (icon != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.ProtoWriter.WriteString(icon, writer);
          }
          int roomType = value.roomtype;
          if (roomType != 0) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, writer);
            global::ProtoBuf.ProtoWriter.WriteInt32(roomType, writer);
          }
          // players is written unpacked, with one header and one varint per element. For example,
          // players {3, 7} gives the bytes 0x40 0x03 0x40 0x07, and an empty or null array writes
          // nothing.
          int[] players = value.players;
          if (players != null) {
            foreach (int player in players) {
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, writer);
              global::ProtoBuf.ProtoWriter.WriteInt32(player, writer);
            }
          }
          // The field number jumps from 8 to 10, so a matching reader must take name from 10 and
          // imgpath from 11. Header byte 0x52 ((10<<3)|2) starts the name field.
          string name = value.name;
          if (name != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.ProtoWriter.WriteString(name, writer);
          }
          string imagePath = value.imgpath;
          if (imagePath != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.ProtoWriter.WriteString(imagePath, writer);
          }
          // The area fields 12 to 16, by the same rules.
          if (value.titleName != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.ProtoWriter.WriteString(value.titleName, writer);
          }
          int[] areaInts = { value.titleOrder, value.isPrison, value.needLevel, value.defaultLevel };
          for (int i = 0; i < areaInts.Length; i++) {
            if (areaInts[i] != 0) {
              global::ProtoBuf.ProtoWriter.WriteFieldHeader(13 + i, global::ProtoBuf.WireType.Variant, writer);
              global::ProtoBuf.ProtoWriter.WriteInt32(areaInts[i], writer);
            }
          }
        }
    #endregion

  }
}
