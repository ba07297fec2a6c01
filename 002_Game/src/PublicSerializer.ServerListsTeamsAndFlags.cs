/*
 * Reads and writes protobuf messages with protobuf-net's ProtoReader and ProtoWriter for
 * server-list entries and their keys, a byte buffer, teams and team players, two flag wrappers,
 * three enums, and several key/value pairs. Each Write emits a field header and value only for
 * members that differ from zero, false or null, except where noted. Each message Read loops over
 * field headers until the reader reports the end of the message, dispatches by field number, and
 * skips unknown fields. Nested messages are bracketed by StartSubItem and EndSubItem on both
 * sides, and the nested type's own Read or Write runs between them. Class readers that accept a
 * null obj create it on first use and register it with NoteObject; the pair readers build a new
 * pair from locals at the end.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Game 
{
	public sealed partial class PublicSerializer
	    : TypeModel
	{
		/// <summary>
		/// obj may be null. In that case an instance is created on the first field, or after the
		/// loop for an empty message, and registered with the reader before any value is stored, so
		/// the result is never null. Field 9 has no case and is skipped like any other unknown
		/// field.
		/// </summary>
		private static ServerListSysData Read(ServerListSysData obj, ProtoReader reader)
		{
			int fieldNumber;
			// ReadFieldHeader returns a number above zero while fields remain in the current
			// message or sub-item, so the loop ends at the message boundary.
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
					// The same lazy-creation block opens every case, so whichever field arrives
					// first creates the instance.
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.id = reader.ReadInt32();
					break;
				case 2:
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.player_count = reader.ReadInt32();
					break;
				case 3:
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.game_mode = reader.ReadInt32();
					break;
				case 4:
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.mode_name = reader.ReadInt32();
					break;
				case 5:
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.police = reader.ReadInt32();
					break;
				case 6:
				{
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					ServerListSysData target = obj;
					string text = reader.ReadString();
					// A null string from the reader leaves the existing icon untouched instead of
					// clearing it.
					if (text == null)
						;
					else
						target.icon = text;
					break;
				}
				case 7:
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.roomtype = reader.ReadInt32();
					break;
				case 8:
				{
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					ServerListSysData target = obj;
					// Incoming values are appended to any existing array rather than replacing it.
					// For example, existing players [4, 5] and wire values 7 and 9 give a new
					// array of length 2 + 2, [4, 5, 7, 9].
					int[] oldValues = target.players;
					int[] newValues;
					List<int> values = new System.Collections.Generic.List<int>();
					// The repeated ints may arrive unpacked, with a field-8 header before each
					// varint, or packed, with one length-delimited header followed by a run of
					// varints. The wire type tells the two apart.
					if (reader.WireType != ProtoBuf.WireType.String)
					{
						// TryReadFieldHeader(field) consumes the next header only if it carries
						// this same field number. Consecutive repeats are gathered in one pass,
						// and any other header is left for the outer loop.
						int field = reader.FieldNumber;
						do
						{
							values.Add(reader.ReadInt32());
						} while (reader.TryReadFieldHeader(field));
					}
					else
					{
						// StartSubItem enters the length-prefixed block. HasSubValue reports
						// whether another varint remains before the block ends, and EndSubItem
						// returns the reader to the enclosing message.
						SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
						while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, reader))
						{
							values.Add(reader.ReadInt32());
						}
						ProtoBuf.ProtoReader.EndSubItem(token, reader);
					}
					int oldLength;
					if (oldValues == null)
						oldLength = 0;
					else
						oldLength = oldValues.Length;
					// The new array is sized to hold the old contents followed by everything read
					// in this run.
					newValues = new int[oldLength + values.Count];
					if (oldLength != 0)
						oldValues.CopyTo(newValues, 0);
					values.CopyTo(newValues, oldLength);
					if (newValues == null)
						;
					else
						target.players = newValues;
					break;
				}
				case 10:
				{
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					ServerListSysData target = obj;
					string text = reader.ReadString();
					if (text == null)
						;
					else
						target.name = text;
					break;
				}
				case 11:
				{
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					ServerListSysData target = obj;
					string text = reader.ReadString();
					if (text == null)
						;
					else
						target.imgpath = text;
					break;
				}
				// Fields 12 to 16 share one creation step and then branch on fieldNumber, with the
				// final else handling 16. Field 12 stores ReadString's result directly, without
				// the null check used for fields 6, 10 and 11.
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					if (fieldNumber == 12)
						obj.titleName = reader.ReadString();
					else if (fieldNumber == 13)
						obj.titleOrder = reader.ReadInt32();
					else if (fieldNumber == 14)
						obj.isPrison = reader.ReadInt32();
					else if (fieldNumber == 15)
						obj.needLevel = reader.ReadInt32();
					else
						obj.defaultLevel = reader.ReadInt32();
					break;
				// An unknown field still creates the instance, so a message that holds only
				// unknown fields also yields a non-null object.
				default:
					if ((object) obj == null)
					{
						ServerListSysData created = new ServerListSysData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					reader.SkipField();
					break;
				}
			}
			// Reached with obj still null only for an empty message and a null argument. The
			// caller then gets a fresh default instance.
			if ((object) obj == null)
			{
				ServerListSysData created = new ServerListSysData();
				ProtoBuf.ProtoReader.NoteObject((object) created, reader);
				obj = created;
			}
			return obj;
		}

		/// <summary>
		/// Only the exact ServerListSysDataKey type is accepted; a subclass raises through
		/// ThrowUnexpectedSubtype. Zero ints and null strings are omitted. For example, id 0 with
		/// name "x" and everything else null emits only field 2, and the reader then leaves the
		/// other members at the target's existing values.
		/// </summary>
		private static void Write(ServerListSysDataKey obj, ProtoWriter writer)
		{
			if ((object) obj.GetType() != typeof(ServerListSysDataKey))
				TypeModel.ThrowUnexpectedSubtype(typeof(ServerListSysDataKey), obj.GetType());
			int id = obj.id;
			if (id == 0)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteInt32(id, writer);
			}
			string name = obj.name;
			if (name == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteString(name, writer);
			}
			string tip = obj.tip;
			if (tip == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteString(tip, writer);
			}
			string des = obj.des;
			if (des == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteString(des, writer);
			}
			int level = obj.level;
			if (level == 0)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteInt32(level, writer);
			}
			string img = obj.img;
			if (img == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteString(img, writer);
			}
		}

		/// <summary>
		/// Mirrors the key writer field for field. It uses the same lazy creation as the
		/// server-list reader, so a null obj or an empty message still returns a new instance.
		/// </summary>
		private static ServerListSysDataKey Read(ServerListSysDataKey obj, ProtoReader reader)
		{
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
					if ((object) obj == null)
					{
						ServerListSysDataKey created = new ServerListSysDataKey();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.id = reader.ReadInt32();
					break;
				case 2:
				{
					if ((object) obj == null)
					{
						ServerListSysDataKey created = new ServerListSysDataKey();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					ServerListSysDataKey target = obj;
					string text = reader.ReadString();
					if (text == null)
						;
					else
						target.name = text;
					break;
				}
				case 3:
				{
					if ((object) obj == null)
					{
						ServerListSysDataKey created = new ServerListSysDataKey();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					ServerListSysDataKey target = obj;
					string text = reader.ReadString();
					if (text == null)
						;
					else
						target.tip = text;
					break;
				}
				case 4:
				{
					if ((object) obj == null)
					{
						ServerListSysDataKey created = new ServerListSysDataKey();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					ServerListSysDataKey target = obj;
					string text = reader.ReadString();
					if (text == null)
						;
					else
						target.des = text;
					break;
				}
				case 5:
					if ((object) obj == null)
					{
						ServerListSysDataKey created = new ServerListSysDataKey();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.level = reader.ReadInt32();
					break;
				case 6:
				{
					if ((object) obj == null)
					{
						ServerListSysDataKey created = new ServerListSysDataKey();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					ServerListSysDataKey target = obj;
					string text = reader.ReadString();
					if (text == null)
						;
					else
						target.img = text;
					break;
				}
				default:
					if ((object) obj == null)
					{
						ServerListSysDataKey created = new ServerListSysDataKey();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					reader.SkipField();
					break;
				}
			}
			if ((object) obj == null)
			{
				ServerListSysDataKey created = new ServerListSysDataKey();
				ProtoBuf.ProtoReader.NoteObject((object) created, reader);
				obj = created;
			}
			return obj;
		}

		/// <summary>
		/// A null array writes nothing. A non-null array, even an empty one, writes field 1 as a
		/// length-delimited block.
		/// </summary>
		private static void Write(SysBuffer obj, ProtoWriter writer)
		{
			byte[] data = obj.data;
			if (data == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteBytes(data, writer);
			}
		}

		/// <summary>
		/// Unlike the class readers above, this one never creates obj, so the caller must pass an
		/// instance. AppendBytes adds the wire bytes after any existing data: 3 existing bytes and
		/// a 2-byte field give 5 bytes.
		/// </summary>
		private static SysBuffer Read(SysBuffer obj, ProtoReader reader)
		{
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
				{
					byte[] data = ProtoBuf.ProtoReader.AppendBytes(obj.data, reader);
					if (data == null)
						;
					else
						obj.data = data;
					break;
				}
				default:
					reader.SkipField();
					break;
				}
			}
			return obj;
		}

		/// <summary>
		/// Rejects subclasses, then writes id, code and game_type as varints when non-zero.
		/// owner_id is written as a length-delimited Guid unless it equals Guid.Empty. Each player
		/// becomes its own field-5 sub-message, so an empty or null list writes nothing for field
		/// 5.
		/// </summary>
		private static void Write(TeamData obj, ProtoWriter writer)
		{
			if ((object) obj.GetType() != typeof(TeamData))
				TypeModel.ThrowUnexpectedSubtype(typeof(TeamData), obj.GetType());
			int id = obj.id;
			if (id == 0)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteInt32(id, writer);
			}
			int code = obj.code;
			if (code == 0)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteInt32(code, writer);
			}
			int gameType = obj.game_type;
			if (gameType == 0)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteInt32(gameType, writer);
			}
			// Guid.Empty is treated as unset, so a team whose owner is Guid.Empty reads back with
			// whatever owner_id the target already holds.
			Guid ownerId = obj.owner_id;
			if (ownerId == Guid.Empty)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
				ProtoBuf.BclHelpers.WriteGuid(ownerId, writer);
			}
			List<TeamPlayerSysData> players = obj.players;
			if (players == null)
				;
			else
			{
				foreach (TeamPlayerSysData player in players)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
					SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
					Write(player, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
		}

		/// <summary>
		/// Accepts a null obj and creates it lazily like the server-list reader, so the result is
		/// never null.
		/// </summary>
		private static TeamData Read(TeamData obj, ProtoReader reader)
		{
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
					if ((object) obj == null)
					{
						TeamData created = new TeamData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.id = reader.ReadInt32();
					break;
				case 2:
					if ((object) obj == null)
					{
						TeamData created = new TeamData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.code = reader.ReadInt32();
					break;
				case 3:
					if ((object) obj == null)
					{
						TeamData created = new TeamData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.game_type = reader.ReadInt32();
					break;
				case 4:
					if ((object) obj == null)
					{
						TeamData created = new TeamData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					obj.owner_id = ProtoBuf.BclHelpers.ReadGuid(reader);
					break;
				case 5:
				{
					if ((object) obj == null)
					{
						TeamData created = new TeamData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					TeamData target = obj;
					// An existing players list is kept and appended to in place. A new list is
					// created only when none exists.
					List<TeamPlayerSysData> list = target.players;
					List<TeamPlayerSysData> original = list;
					if (list == null)
						list = new List<TeamPlayerSysData>();
					int field = reader.FieldNumber;
					do
					{
						// Each element gets a fresh instance because the TeamPlayerSysData reader
						// never creates one itself.
						TeamPlayerSysData item = new TeamPlayerSysData();
						SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
						TeamPlayerSysData player = Read(item, reader);
						ProtoBuf.ProtoReader.EndSubItem(token, reader);
						list.Add(player);
					} while (reader.TryReadFieldHeader(field));
					// result is non-null only when a new list was created here. Only in that case
					// is it stored back, since an existing list already holds the added items.
					List<TeamPlayerSysData> result = original == list ? null : list;
					if (result == null)
						;
					else
						target.players = result;
					break;
				}
				default:
					if ((object) obj == null)
					{
						TeamData created = new TeamData();
						ProtoBuf.ProtoReader.NoteObject((object) created, reader);
						obj = created;
					}
					reader.SkipField();
					break;
				}
			}
			if ((object) obj == null)
			{
				TeamData created = new TeamData();
				ProtoBuf.ProtoReader.NoteObject((object) created, reader);
				obj = created;
			}
			return obj;
		}

		/// <summary>
		/// player_info is written as a nested message when non-null. is_ready is written only when
		/// true, so false and absent read back the same way.
		/// </summary>
		private static void Write(TeamPlayerSysData obj, ProtoWriter writer)
		{
			Game.Data.PlayerInfo info = obj.player_info;
			if (info == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
				SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(info, writer);
				PublicSerializer.Write(info, writer);
				ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			bool isReady = obj.is_ready;
			if (!isReady)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteBoolean(isReady, writer);
			}
		}

		/// <summary>
		/// Requires a non-null obj, since members are assigned without creating it. The current
		/// player_info is passed to the nested reader so it can fill an existing instance, and a
		/// null result keeps the previous value.
		/// </summary>
		private static TeamPlayerSysData Read(TeamPlayerSysData obj, ProtoReader reader)
		{
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
				{
					Game.Data.PlayerInfo current = obj.player_info;
					SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
					Game.Data.PlayerInfo info = PublicSerializer.Read(current, reader);
					ProtoBuf.ProtoReader.EndSubItem(token, reader);
					if (info == null)
						;
					else
						obj.player_info = info;
					break;
				}
				case 2:
					obj.is_ready = reader.ReadBoolean();
					break;
				default:
					reader.SkipField();
					break;
				}
			}
			return obj;
		}

		/// <summary>
		/// A zero mValue writes nothing, so zero and absent are indistinguishable on the wire.
		/// </summary>
		private static void Write(UInt64Flag obj, ProtoWriter writer)
		{
			ulong flagValue = obj.mValue;
			if (flagValue == 0UL)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteUInt64(flagValue, writer);
			}
		}

		/// <summary>
		/// Requires a non-null obj. If field 1 repeats, the last value wins.
		/// </summary>
		private static UInt64Flag Read(UInt64Flag obj, ProtoReader reader)
		{
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
					obj.mValue = reader.ReadUInt64();
					break;
				default:
					reader.SkipField();
					break;
				}
			}
			return obj;
		}

		private static void Write(UIntFlag obj, ProtoWriter writer)
		{
			uint flagValue = obj.mValue;
			if (flagValue == 0U)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteUInt32(flagValue, writer);
			}
		}

		/// <summary>
		/// Same shape as the 64-bit flag reader, but reads a 32-bit unsigned varint into mValue.
		/// </summary>
		private static UIntFlag Read(UIntFlag obj, ProtoReader reader)
		{
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
					obj.mValue = reader.ReadUInt32();
					break;
				default:
					reader.SkipField();
					break;
				}
			}
			return obj;
		}

		/// <summary>
		/// Always writes field 1 and then maps each listed member to its wire number 1 to 3. Any
		/// other value, including a zero value not named here, goes to ThrowEnumException.
		/// </summary>
		private static void Write(PlayerBattleState value, ProtoWriter writer)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
			switch (value)
			{
			case PlayerBattleState.Game_State:
				ProtoBuf.ProtoWriter.WriteInt32(1, writer);
				break;
			case PlayerBattleState.Offline_State:
				ProtoBuf.ProtoWriter.WriteInt32(2, writer);
				break;
			case PlayerBattleState.Leave_State:
				ProtoBuf.ProtoWriter.WriteInt32(3, writer);
				break;
			default:
				ProtoBuf.ProtoWriter.ThrowEnumException(writer, value);
				break;
			}
		}

		/// <summary>
		/// Reads only the raw int, not a field header, so the caller must already have consumed the
		/// header. The incoming value is not used. Wire 0 has no case here and goes to the throwing
		/// default.
		/// </summary>
		private static PlayerBattleState Read(PlayerBattleState value, ProtoReader reader)
		{
			PlayerBattleState result;
			int raw = reader.ReadInt32();
			switch (raw)
			{
			case 1:
				result = PlayerBattleState.Game_State;
				break;
			case 2:
				result = PlayerBattleState.Offline_State;
				break;
			case 3:
				result = PlayerBattleState.Leave_State;
				break;
			default:
				// The assignment after the throw call only gives result a value on this path so
				// the method compiles.
				reader.ThrowEnumException(typeof(PlayerBattleState), raw);
				result = default(PlayerBattleState);
				break;
			}
			return result;
		}

		/// <summary>
		/// Writes a string-to-string map entry with the key in field 1 and the value in field 2. A
		/// null key or value is omitted.
		/// </summary>
		private static void Write(KeyValuePair<string, string> pair, ProtoWriter writer)
		{
			string key = pair.Key;
			if (key == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteString(key, writer);
			}
			string value = pair.Value;
			if (value == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteString(value, writer);
			}
		}

		/// <summary>
		/// Starts from the incoming pair's key and value, so fields absent on the wire keep those
		/// values. For example, incoming ("a", null) with only field 2 "b" on the wire gives ("a",
		/// "b"). A new pair is built at the end because KeyValuePair cannot be modified.
		/// </summary>
		private static KeyValuePair<string, string> Read(KeyValuePair<string, string> pair, ProtoReader reader)
		{
			string key = pair.Key;
			string value = pair.Value;
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
				{
					string text = reader.ReadString();
					if (text == null)
						;
					else
						key = text;
					break;
				}
				case 2:
				{
					string text = reader.ReadString();
					if (text == null)
						;
					else
						value = text;
					break;
				}
				default:
					reader.SkipField();
					break;
				}
			}
			pair = new KeyValuePair<string, string>(key, value);
			return pair;
		}

		/// <summary>
		/// The int key is always written, even when it is 0. The record is written as a nested
		/// message only when it is non-null.
		/// </summary>
		private static void Write(KeyValuePair<int, Game.Data.BattleRecordPlayer> pair, ProtoWriter writer)
		{
			int key = pair.Key;
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
			ProtoBuf.ProtoWriter.WriteInt32(key, writer);
			Game.Data.BattleRecordPlayer value = pair.Value;
			if (value == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
				SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(value, writer);
				PublicSerializer.Write(value, writer);
				ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
		}

		private static KeyValuePair<int, Game.Data.BattleRecordPlayer> Read(KeyValuePair<int, Game.Data.BattleRecordPlayer> pair, ProtoReader reader)
		{
			int key = pair.Key;
			Game.Data.BattleRecordPlayer value = pair.Value;
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
					key = reader.ReadInt32();
					break;
				case 2:
				{
					// The existing record, if any, is handed to the nested reader so it can be
					// filled in place. A null result keeps the prior value.
					Game.Data.BattleRecordPlayer current = value;
					SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
					Game.Data.BattleRecordPlayer record = PublicSerializer.Read(current, reader);
					ProtoBuf.ProtoReader.EndSubItem(token, reader);
					if (record == null)
						;
					else
						value = record;
					break;
				}
				default:
					reader.SkipField();
					break;
				}
			}
			pair = new KeyValuePair<int, Game.Data.BattleRecordPlayer>(key, value);
			return pair;
		}

		/// <summary>
		/// The key and the nested value are both always written, with no null check on the value
		/// before the nested Write is called.
		/// </summary>
		private static void Write(KeyValuePair<int, Game.Battles.Datas.BattleResult> pair, ProtoWriter writer)
		{
			int key = pair.Key;
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
			ProtoBuf.ProtoWriter.WriteInt32(key, writer);
			Game.Battles.Datas.BattleResult value = pair.Value;
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
			SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
			PublicSerializer.Write(value, writer);
			ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}

		private static KeyValuePair<int, Game.Battles.Datas.BattleResult> Read(KeyValuePair<int, Game.Battles.Datas.BattleResult> pair, ProtoReader reader)
		{
			int key = pair.Key;
			Game.Battles.Datas.BattleResult value = pair.Value;
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
					key = reader.ReadInt32();
					break;
				case 2:
				{
					Game.Battles.Datas.BattleResult current = value;
					SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
					Game.Battles.Datas.BattleResult result = PublicSerializer.Read(current, reader);
					ProtoBuf.ProtoReader.EndSubItem(token, reader);
					// Unlike the BattleRecordPlayer pair reader, the nested result is stored
					// without a null check.
					value = result;
					break;
				}
				default:
					reader.SkipField();
					break;
				}
			}
			pair = new KeyValuePair<int, Game.Battles.Datas.BattleResult>(key, value);
			return pair;
		}

		/// <summary>
		/// Both ints are always written, so a (0, 0) pair still emits two fields.
		/// </summary>
		private static void Write(KeyValuePair<int, int> pair, ProtoWriter writer)
		{
			int key = pair.Key;
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
			ProtoBuf.ProtoWriter.WriteInt32(key, writer);
			int value = pair.Value;
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
			ProtoBuf.ProtoWriter.WriteInt32(value, writer);
		}

		/// <summary>
		/// Absent fields keep the incoming pair's key or value. A repeated field takes its last
		/// value.
		/// </summary>
		private static KeyValuePair<int, int> Read(KeyValuePair<int, int> pair, ProtoReader reader)
		{
			int key = pair.Key;
			int value = pair.Value;
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
					key = reader.ReadInt32();
					break;
				case 2:
					value = reader.ReadInt32();
					break;
				default:
					reader.SkipField();
					break;
				}
			}
			pair = new KeyValuePair<int, int>(key, value);
			return pair;
		}

		/// <summary>
		/// Unlike the other enums here, FriendApplyState maps a member to wire 0, so None is still
		/// written explicitly under field 1.
		/// </summary>
		private static void Write(FriendApplyState value, ProtoWriter writer)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
			switch (value)
			{
			case FriendApplyState.None:
				ProtoBuf.ProtoWriter.WriteInt32(0, writer);
				break;
			case FriendApplyState.SelfApply:
				ProtoBuf.ProtoWriter.WriteInt32(1, writer);
				break;
			case FriendApplyState.OtherApply:
				ProtoBuf.ProtoWriter.WriteInt32(2, writer);
				break;
			case FriendApplyState.IsFriend:
				ProtoBuf.ProtoWriter.WriteInt32(3, writer);
				break;
			default:
				ProtoBuf.ProtoWriter.ThrowEnumException(writer, value);
				break;
			}
		}

		/// <summary>
		/// Accepts wire 0 to 3 and maps them back to the four members. Any other number throws.
		/// </summary>
		private static FriendApplyState Read(FriendApplyState value, ProtoReader reader)
		{
			FriendApplyState result;
			int raw = reader.ReadInt32();
			switch (raw)
			{
			case 0:
				result = FriendApplyState.None;
				break;
			case 1:
				result = FriendApplyState.SelfApply;
				break;
			case 2:
				result = FriendApplyState.OtherApply;
				break;
			case 3:
				result = FriendApplyState.IsFriend;
				break;
			default:
				reader.ThrowEnumException(typeof(FriendApplyState), raw);
				result = default(FriendApplyState);
				break;
			}
			return result;
		}

		/// <summary>
		/// Only Give (1) and GetBackGive (2) are writable. Any other value throws.
		/// </summary>
		private static void Write(GiveGiftType value, ProtoWriter writer)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
			switch (value)
			{
			case GiveGiftType.Give:
				ProtoBuf.ProtoWriter.WriteInt32(1, writer);
				break;
			case GiveGiftType.GetBackGive:
				ProtoBuf.ProtoWriter.WriteInt32(2, writer);
				break;
			default:
				ProtoBuf.ProtoWriter.ThrowEnumException(writer, value);
				break;
			}
		}

		/// <summary>
		/// Wire 0 and anything above 2 throw, since only 1 and 2 map to members.
		/// </summary>
		private static GiveGiftType Read(GiveGiftType value, ProtoReader reader)
		{
			GiveGiftType result;
			int raw = reader.ReadInt32();
			switch (raw)
			{
			case 1:
				result = GiveGiftType.Give;
				break;
			case 2:
				result = GiveGiftType.GetBackGive;
				break;
			default:
				reader.ThrowEnumException(typeof(GiveGiftType), raw);
				result = default(GiveGiftType);
				break;
			}
			return result;
		}

		/// <summary>
		/// The key is a nested field 1 when non-null. Each server is a separate field-2
		/// sub-message, so an empty list emits nothing for field 2 and reads back as whatever list
		/// the reader started with.
		/// </summary>
		private static void Write(KeyValuePair<ServerListSysDataKey, List<ServerListSysData>> pair, ProtoWriter writer)
		{
			ServerListSysDataKey key = pair.Key;
			SubItemToken token;
			if (key == null)
				;
			else
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
				token = ProtoBuf.ProtoWriter.StartSubItem(key, writer);
				PublicSerializer.Write(key, writer);
				ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			List<ServerListSysData> servers = pair.Value;
			if (servers == null)
				;
			else
			{
				foreach (ServerListSysData server in servers)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
					token = ProtoBuf.ProtoWriter.StartSubItem(server, writer);
					PublicSerializer.Write(server, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
		}

		/// <summary>
		/// Starts from the incoming pair. If no field 2 arrives, the list stays as pair.Value,
		/// which may be null.
		/// </summary>
		private static KeyValuePair<ServerListSysDataKey, List<ServerListSysData>> Read(KeyValuePair<ServerListSysDataKey, List<ServerListSysData>> pair, ProtoReader reader)
		{
			ServerListSysDataKey key = pair.Key;
			List<ServerListSysData> list = pair.Value;
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
				case 1:
				{
					ServerListSysDataKey current = key;
					SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
					ServerListSysDataKey readKey = PublicSerializer.Read(current, reader);
					ProtoBuf.ProtoReader.EndSubItem(token, reader);
					if (readKey == null)
						;
					else
						key = readKey;
					break;
				}
				case 2:
				{
					// A new list is created only when the incoming one is null. Otherwise servers
					// are appended to the existing list.
					List<ServerListSysData> original = list;
					if (list == null)
						list = new List<ServerListSysData>();
					int field = reader.FieldNumber;
					do
					{
						SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
						// Passing null makes the server-list reader create a fresh instance for
						// every element, so entries never share an object.
						ServerListSysData server = PublicSerializer.Read((ServerListSysData) null, reader);
						ProtoBuf.ProtoReader.EndSubItem(token, reader);
						list.Add(server);
					} while (reader.TryReadFieldHeader(field));
					List<ServerListSysData> result = original == list ? null : list;
					if (result == null)
						;
					else
						list = result;
					break;
				}
				default:
					reader.SkipField();
					break;
				}
			}
			pair = new KeyValuePair<ServerListSysDataKey, List<ServerListSysData>>(key, list);
			return pair;
		}

		/// <summary>
		/// The key is always written. Each dictionary entry is written as a nested field-2 message
		/// through the int/int pair writer, in the dictionary's enumeration order. A null
		/// dictionary writes only the key.
		/// </summary>
		private static void Write(KeyValuePair<int, Dictionary<int, int>> pair, ProtoWriter writer)
		{
			int key = pair.Key;
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
			ProtoBuf.ProtoWriter.WriteInt32(key, writer);
			Dictionary<int, int> entries = pair.Value;
			if (entries == null)
				;
			else
			{
				foreach (KeyValuePair<int, int> entry in entries)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
					SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
					PublicSerializer.Write(entry, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
		}
	}
}
