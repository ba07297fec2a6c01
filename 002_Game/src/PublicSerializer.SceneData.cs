/*
 * Encodes and decodes match data in the protobuf wire format using protobuf-net's low-level
 * ProtoWriter and ProtoReader. Each type has a Write that emits only non-default members under
 * fixed field numbers, and a Read that loops over field headers, assigns the ones it knows and
 * skips the rest. Nested messages and list items are written as length-prefixed sub-items
 * bracketed by StartSubItem and EndSubItem tokens, and the Write and Read overloads call each
 * other for nested types, chosen by the static type of the argument. Most Read methods create
 * their target only when the first field arrives, register it with NoteObject, and merge into an
 * instance that is passed in. Field numbers and enum codes must match between each Write and its
 * Read, or data written by one will not be read back by the other.
 */
namespace Game
{
	using System;
	using ProtoBuf;
	using ProtoBuf.Meta;
	using System.Collections.Generic;

	public sealed partial class PublicSerializer : TypeModel
	{
		/// <summary>
		/// Writes fields 1 to 9 and leaves out any member still at its default (null, 0, false or
		/// the default state), so on reading an absent field just leaves that member as it was in
		/// the target.
		/// </summary>
		private static void Write(Game.Battles.Datas.PlayerBattleAsyncData data, ProtoWriter writer)
		{
			// Only the exact type is accepted; a subclass would lose its extra members on the
			// wire, so it is rejected with an exception instead.
			if (data.GetType() != typeof(Game.Battles.Datas.PlayerBattleAsyncData)) TypeModel.ThrowUnexpectedSubtype(typeof(Game.Battles.Datas.PlayerBattleAsyncData), data.GetType());
			Game.Data.PlayerInfo info = data.info;
			if (info != null)
			{
				// A nested message uses the length-delimited String wire type; StartSubItem
				// reserves room for the length, and EndSubItem fills it in once the inner Write
				// has finished, so every token must be ended in the order it was started.
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem(info, writer);
				Write(info, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			int pos = data.pos;
			// Zero is never written, so a seat of 0 and a missing seat look the same to the
			// reader.
			if (pos != 0)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteInt32(pos, writer);
			}
			int plyId = data.ply_id;
			if (plyId != 0)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteInt32(plyId, writer);
			}
			string videoSn = data.video_sn;
			if (videoSn != null)
			{
				ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
				ProtoWriter.WriteString(videoSn, writer);
			}
			bool dead = data.dead;
			// Only true is written; false is carried by the field's absence.
			if (dead)
			{
				ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(dead, writer);
			}
			string videoUid = data.video_uid;
			if (videoUid != null)
			{
				ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
				ProtoWriter.WriteString(videoUid, writer);
			}
			string videoUsign = data.video_usign;
			if (videoUsign != null)
			{
				ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
				ProtoWriter.WriteString(videoUsign, writer);
			}
			bool isReady = data.is_ready;
			if (isReady)
			{
				ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(isReady, writer);
			}
			PlayerBattleState state = data.state;
			// The default state is skipped; the three named states go out as varints 1, 2 and 3,
			// so Offline_State becomes field 9 with value 2.
			if (state != default(PlayerBattleState))
			{
				ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
				switch (state)
				{
					case PlayerBattleState.Game_State:
						ProtoWriter.WriteInt32(1, writer);
						break;
					case PlayerBattleState.Offline_State:
						ProtoWriter.WriteInt32(2, writer);
						break;
					case PlayerBattleState.Leave_State:
						ProtoWriter.WriteInt32(3, writer);
						break;
					default:
						// Any other non-default value has no wire code and makes the write fail
						// rather than emit a number Read would reject.
						ProtoWriter.ThrowEnumException(writer, state);
						break;
				}
			}
		}

		/// <summary>
		/// Reads fields until ReadFieldHeader returns 0 at the end of the message or sub-item. When
		/// data is an existing instance, the fields present overwrite its members and the others
		/// keep their values; when it is null, a new instance is built.
		/// </summary>
		private static Game.Battles.Datas.PlayerBattleAsyncData Read(Game.Battles.Datas.PlayerBattleAsyncData data, ProtoReader reader)
		{
			int field;
			while ((field = reader.ReadFieldHeader()) > 0)
			{
				if (field == 1)
				{
					// The instance is created only when a field arrives and is registered with the
					// reader through NoteObject before any of its members are filled; every branch
					// repeats this so whichever field comes first triggers it.
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					// The current info is handed to the nested Read so an existing object is
					// merged into rather than replaced; the result is stored only if it is not
					// null.
					Game.Data.PlayerInfo current = data.info;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					Game.Data.PlayerInfo info = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if (info != null)
					{
						data.info = info;
					}
				}
				else if (field == 2)
				{
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.pos = reader.ReadInt32();
				}
				else if (field == 3)
				{
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.ply_id = reader.ReadInt32();
				}
				else if (field == 4)
				{
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					// The result is assigned only when not null, so the previous value stays in
					// place otherwise.
					string videoSn = reader.ReadString();
					if (videoSn != null)
					{
						data.video_sn = videoSn;
					}
				}
				else if (field == 5)
				{
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.dead = reader.ReadBoolean();
				}
				else if (field == 6)
				{
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					string videoUid = reader.ReadString();
					if (videoUid != null)
					{
						data.video_uid = videoUid;
					}
				}
				else if (field == 7)
				{
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					string videoUsign = reader.ReadString();
					if (videoUsign != null)
					{
						data.video_usign = videoUsign;
					}
				}
				else if (field == 8)
				{
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.is_ready = reader.ReadBoolean();
				}
				else if (field == 9)
				{
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					// Maps wire codes back to states: 3 gives Leave_State. Any code other than 1, 2
					// or 3, including 0, makes the read throw instead of storing an unknown state.
					PlayerBattleState state = default(PlayerBattleState);
					int value = reader.ReadInt32();
					switch (value)
					{
						case 1:
							state = PlayerBattleState.Game_State;
							break;
						case 2:
							state = PlayerBattleState.Offline_State;
							break;
						case 3:
							state = PlayerBattleState.Leave_State;
							break;
						default:
							reader.ThrowEnumException(typeof(PlayerBattleState), value);
							break;
					}
					data.state = state;
				}
				else
				{
					// Unknown fields still cause the instance to be created, then SkipField uses
					// the wire type to consume their payload so the next header lines up.
					if (data == null)
					{
						Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					reader.SkipField();
				}
			}
			// An empty message still yields a new instance, so this method never returns null.
			if (data == null)
			{
				Game.Battles.Datas.PlayerBattleAsyncData created = new Game.Battles.Datas.PlayerBattleAsyncData();
				ProtoReader.NoteObject(created, reader);
				data = created;
			}
			return data;
		}

		/// <summary>
		/// Writes fields 2 to 16, each only when it differs from its default. The states list
		/// becomes repeated field 7 with one header and sub-item per element, so a null or empty
		/// list writes nothing at all.
		/// </summary>
		private static void Write(Game.Battles.Datas.SceneAsyncData data, ProtoWriter writer)
		{
			if (data.GetType() != typeof(Game.Battles.Datas.SceneAsyncData)) TypeModel.ThrowUnexpectedSubtype(typeof(Game.Battles.Datas.SceneAsyncData), data.GetType());
			bool battleStart = data.BattleStart;
			if (battleStart)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(battleStart, writer);
			}
			int roomId = data.room_id;
			if (roomId != 0)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteInt32(roomId, writer);
			}
			Guid guid = data.guid;
			// Guid.Empty is treated as unset; other Guids are written by BclHelpers as a
			// length-delimited field, which is why the header uses the String wire type.
			if (!(guid == Guid.Empty))
			{
				ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
				BclHelpers.WriteGuid(guid, writer);
			}
			int police = data.police;
			if (police != 0)
			{
				ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
				ProtoWriter.WriteInt32(police, writer);
			}
			string videoRoomId = data.video_room_id;
			if (videoRoomId != null)
			{
				ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
				ProtoWriter.WriteString(videoRoomId, writer);
			}
			// Elements are written in list order, and Read appends them in the order they arrive.
			List<Game.Battles.Datas.BattleStateData> states = data.states;
			if (states != null)
			{
				foreach (Game.Battles.Datas.BattleStateData item in states)
				{
					ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
					SubItemToken token = ProtoWriter.StartSubItem(item, writer);
					Write(item, writer);
					ProtoWriter.EndSubItem(token, writer);
				}
			}
			int day = data.day;
			if (day != 0)
			{
				ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer);
				ProtoWriter.WriteInt32(day, writer);
			}
			int stage = data.stage;
			if (stage != 0)
			{
				ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
				ProtoWriter.WriteInt32(stage, writer);
			}
			// The record is written as a nested sub-item by its own Write overload.
			Game.Data.BattleRecords record = data.record;
			if (record != null)
			{
				ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem(record, writer);
				Write(record, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			bool showVoted = data.ShowVoted;
			if (showVoted)
			{
				ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(showVoted, writer);
			}
			int ownerPos = data.OwnerPos;
			if (ownerPos != 0)
			{
				ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer);
				ProtoWriter.WriteInt32(ownerPos, writer);
			}
			int number = data.number;
			if (number != 0)
			{
				ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer);
				ProtoWriter.WriteInt32(number, writer);
			}
			// Like the other ints, 0 is left out, so a password of 0 cannot be told apart from no
			// password.
			int password = data.password;
			if (password != 0)
			{
				ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer);
				ProtoWriter.WriteInt32(password, writer);
			}
			bool isCreate = data.is_create;
			if (isCreate)
			{
				ProtoWriter.WriteFieldHeader(15, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(isCreate, writer);
			}
			bool worldMatch = data.world_match;
			if (worldMatch)
			{
				ProtoWriter.WriteFieldHeader(16, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(worldMatch, writer);
			}
		}

		/// <summary>
		/// Reads fields 2 to 16 into data, creating it on the first field if it is null and merging
		/// into it otherwise; unknown field numbers, including 1, are skipped.
		/// </summary>
		private static Game.Battles.Datas.SceneAsyncData Read(Game.Battles.Datas.SceneAsyncData data, ProtoReader reader)
		{
			int field;
			while ((field = reader.ReadFieldHeader()) > 0)
			{
				if (field == 2)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.BattleStart = reader.ReadBoolean();
				}
				else if (field == 3)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.room_id = reader.ReadInt32();
				}
				else if (field == 4)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					// BclHelpers.ReadGuid reads the length-delimited form written by WriteGuid.
					data.guid = BclHelpers.ReadGuid(reader);
				}
				else if (field == 5)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.police = reader.ReadInt32();
				}
				else if (field == 6)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					string videoRoomId = reader.ReadString();
					if (videoRoomId != null)
					{
						data.video_room_id = videoRoomId;
					}
				}
				else if (field == 7)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					// Entries are appended to the existing list when there is one, so a merge
					// grows it: a list of 2 items followed by 3 field-7 entries ends with 5. A new
					// list is created only when the member is null.
					List<Game.Battles.Datas.BattleStateData> states = data.states;
					List<Game.Battles.Datas.BattleStateData> original = states;
					if (states == null) states = new List<Game.Battles.Datas.BattleStateData>();
					// TryReadFieldHeader keeps taking headers while they carry the same field
					// number, so a run of consecutive elements is read in one pass; a later,
					// separate run enters this branch again and appends to the same list.
					int fieldNumber = reader.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(reader);
						// Each element is read into a new object, since null is passed instead of
						// an existing item.
						Game.Battles.Datas.BattleStateData item = Read((Game.Battles.Datas.BattleStateData)null, reader);
						ProtoReader.EndSubItem(token, reader);
						states.Add(item);
					}
					while (reader.TryReadFieldHeader(fieldNumber));
					// The list is assigned back only when it is newly created; an existing list
					// was already changed in place.
					List<Game.Battles.Datas.BattleStateData> newStates = original == states ? null : states;
					if (newStates != null)
					{
						data.states = newStates;
					}
				}
				else if (field == 8)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.day = reader.ReadInt32();
				}
				else if (field == 9)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.stage = reader.ReadInt32();
				}
				else if (field == 10)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					// The current record is passed down so it is merged rather than replaced, and
					// a null result leaves the member untouched.
					Game.Data.BattleRecords current = data.record;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					Game.Data.BattleRecords record = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if (record != null)
					{
						data.record = record;
					}
				}
				else if (field == 11)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.ShowVoted = reader.ReadBoolean();
				}
				else if (field == 12)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.OwnerPos = reader.ReadInt32();
				}
				else if (field == 13)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.number = reader.ReadInt32();
				}
				else if (field == 14)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.password = reader.ReadInt32();
				}
				else if (field == 15)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.is_create = reader.ReadBoolean();
				}
				else if (field == 16)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.world_match = reader.ReadBoolean();
				}
				else
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					reader.SkipField();
				}
			}
			if (data == null)
			{
				Game.Battles.Datas.SceneAsyncData created = new Game.Battles.Datas.SceneAsyncData();
				ProtoReader.NoteObject(created, reader);
				data = created;
			}
			return data;
		}

		/// <summary>
		/// Writes the Guid as field 1 unless it is Guid.Empty and the int as field 2 unless it is
		/// 0.
		/// </summary>
		private static void Write(Game.Battles.Datas.SceneAsyncInfo data, ProtoWriter writer)
		{
			if (data.GetType() != typeof(Game.Battles.Datas.SceneAsyncInfo)) TypeModel.ThrowUnexpectedSubtype(typeof(Game.Battles.Datas.SceneAsyncInfo), data.GetType());
			Guid guid = data.guid;
			if (!(guid == Guid.Empty))
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteGuid(guid, writer);
			}
			int resId = data.res_id;
			if (resId != 0)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteInt32(resId, writer);
			}
		}

		/// <summary>
		/// Reads fields 1 and 2 and skips any others, creating the instance on first use or
		/// returning a new empty one when there are no fields.
		/// </summary>
		private static Game.Battles.Datas.SceneAsyncInfo Read(Game.Battles.Datas.SceneAsyncInfo data, ProtoReader reader)
		{
			int field;
			while ((field = reader.ReadFieldHeader()) > 0)
			{
				if (field == 1)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncInfo created = new Game.Battles.Datas.SceneAsyncInfo();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.guid = BclHelpers.ReadGuid(reader);
				}
				else if (field == 2)
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncInfo created = new Game.Battles.Datas.SceneAsyncInfo();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					data.res_id = reader.ReadInt32();
				}
				else
				{
					if (data == null)
					{
						Game.Battles.Datas.SceneAsyncInfo created = new Game.Battles.Datas.SceneAsyncInfo();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					reader.SkipField();
				}
			}
			if (data == null)
			{
				Game.Battles.Datas.SceneAsyncInfo created = new Game.Battles.Datas.SceneAsyncInfo();
				ProtoReader.NoteObject(created, reader);
				data = created;
			}
			return data;
		}

		/// <summary>
		/// Each player entry becomes its own field-1 sub-item, so a null or empty list writes an
		/// empty message.
		/// </summary>
		private static void Write(Game.Battles.Datas.ScenePlayersData data, ProtoWriter writer)
		{
			if (data.GetType() != typeof(Game.Battles.Datas.ScenePlayersData)) TypeModel.ThrowUnexpectedSubtype(typeof(Game.Battles.Datas.ScenePlayersData), data.GetType());
			List<Game.Battles.Datas.ObjectBattleAsyncData> playerDatas = data.PlayerDatas;
			if (playerDatas != null)
			{
				foreach (Game.Battles.Datas.ObjectBattleAsyncData item in playerDatas)
				{
					ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
					SubItemToken token = ProtoWriter.StartSubItem(item, writer);
					Write(item, writer);
					ProtoWriter.EndSubItem(token, writer);
				}
			}
		}

		/// <summary>
		/// Reads repeated field 1 into the PlayerDatas list and skips all other fields.
		/// </summary>
		private static Game.Battles.Datas.ScenePlayersData Read(Game.Battles.Datas.ScenePlayersData data, ProtoReader reader)
		{
			int field;
			while ((field = reader.ReadFieldHeader()) > 0)
			{
				if (field == 1)
				{
					if (data == null)
					{
						Game.Battles.Datas.ScenePlayersData created = new Game.Battles.Datas.ScenePlayersData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					// As with the states list, entries are appended to an existing list and a new
					// list is assigned only when the member was null.
					List<Game.Battles.Datas.ObjectBattleAsyncData> playerDatas = data.PlayerDatas;
					List<Game.Battles.Datas.ObjectBattleAsyncData> original = playerDatas;
					if (playerDatas == null) playerDatas = new List<Game.Battles.Datas.ObjectBattleAsyncData>();
					int fieldNumber = reader.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(reader);
						// Each entry is read into a new object by its own Read overload.
						Game.Battles.Datas.ObjectBattleAsyncData item = Read((Game.Battles.Datas.ObjectBattleAsyncData)null, reader);
						ProtoReader.EndSubItem(token, reader);
						playerDatas.Add(item);
					}
					while (reader.TryReadFieldHeader(fieldNumber));
					List<Game.Battles.Datas.ObjectBattleAsyncData> newPlayerDatas = original == playerDatas ? null : playerDatas;
					if (newPlayerDatas != null)
					{
						data.PlayerDatas = newPlayerDatas;
					}
				}
				else
				{
					if (data == null)
					{
						Game.Battles.Datas.ScenePlayersData created = new Game.Battles.Datas.ScenePlayersData();
						ProtoReader.NoteObject(created, reader);
						data = created;
					}
					reader.SkipField();
				}
			}
			if (data == null)
			{
				Game.Battles.Datas.ScenePlayersData created = new Game.Battles.Datas.ScenePlayersData();
				ProtoReader.NoteObject(created, reader);
				data = created;
			}
			return data;
		}

		/// <summary>
		/// Writes fields 1, 4, 5 and 9, skipping 0, null and false; this Write has no exact-type
		/// check.
		/// </summary>
		private static void Write(ClientUseServerInfo data, ProtoWriter writer)
		{
			int id = data.id;
			if (id != 0)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteInt32(id, writer);
			}
			string ip = data.ip;
			if (ip != null)
			{
				ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
				ProtoWriter.WriteString(ip, writer);
			}
			int port = data.port;
			if (port != 0)
			{
				ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
				ProtoWriter.WriteInt32(port, writer);
			}
			bool isTest = data.isTest;
			if (isTest)
			{
				ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(isTest, writer);
			}
		}

		/// <summary>
		/// Unlike the other Read methods, no instance is created here: every field is assigned
		/// straight into the given data, which is then returned, so the caller supplies the target
		/// and uses the returned value.
		/// </summary>
		private static ClientUseServerInfo Read(ClientUseServerInfo data, ProtoReader reader)
		{
			int field;
			while ((field = reader.ReadFieldHeader()) > 0)
			{
				if (field == 1)
				{
					data.id = reader.ReadInt32();
				}
				else if (field == 4)
				{
					// A null string leaves the current ip in place.
					string ip = reader.ReadString();
					if (ip != null)
					{
						data.ip = ip;
					}
				}
				else if (field == 5)
				{
					data.port = reader.ReadInt32();
				}
				else if (field == 9)
				{
					data.isTest = reader.ReadBoolean();
				}
				else
				{
					// Fields other than 1, 4, 5 and 9 are consumed and dropped.
					reader.SkipField();
				}
			}
			return data;
		}

		/// <summary>
		/// Writes the service type as field 1, the Guid as field 2 unless it is Guid.Empty, and
		/// each map entry as a repeated field-3 sub-item; a null map writes no entries.
		/// </summary>
		private static void Write(ConnectInfoData data, ProtoWriter writer)
		{
			if (data.GetType() != typeof(ConnectInfoData)) TypeModel.ThrowUnexpectedSubtype(typeof(ConnectInfoData), data.GetType());
			string serviceType = data.ServiceType;
			if (serviceType != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				ProtoWriter.WriteString(serviceType, writer);
			}
			Guid guid = data.guid;
			if (!(guid == Guid.Empty))
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				BclHelpers.WriteGuid(guid, writer);
			}
			Dictionary<string, string> parameters = data._params;
			if (parameters != null)
			{
				// Entries go out in the dictionary's enumeration order, one header and sub-item
				// each, so an empty map writes nothing for field 3.
				foreach (KeyValuePair<string, string> pair in parameters)
				{
					ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
					// The pair is a value and not an object, so no object is given to
					// StartSubItem; the KeyValuePair overload writes the key and value inside the
					// length-prefixed block.
					SubItemToken token = ProtoWriter.StartSubItem(null, writer);
					Write(pair, writer);
					ProtoWriter.EndSubItem(token, writer);
				}
			}
		}
	}
}
