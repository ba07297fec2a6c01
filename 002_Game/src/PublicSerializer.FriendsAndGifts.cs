/*
 * Converts several player data types to and from the protobuf wire format by hand, with one Write
 * and one Read overload per type, each tied to fixed field numbers. Write sends the fields in
 * ascending field-number order and skips most default values, so a missing field on read leaves
 * the target's current value in place. Read loops over field headers until the current message or
 * sub-item ends and creates the target object on first use. Nested objects and dictionary entries
 * are written as length-prefixed sub-items, bracketed by a StartSubItem/EndSubItem token pair, and
 * are handled by the PlayerInfo, GiftPackData and key-value-pair overloads. Write and Read must
 * agree on every field number and enum number, or data will not round-trip.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Game {
	public sealed partial class PublicSerializer : TypeModel {

		/// <summary>
		/// Throws for any runtime subtype of FriendInfo, because only the fields of this exact type
		/// would be written and a subtype's extra state would be lost.
		/// </summary>
		private static void Write(Game.Data.FriendInfo value, ProtoWriter writer){
			if ((object)((object)value).GetType() != (object)typeof(Game.Data.FriendInfo)) {
				ThrowUnexpectedSubtype(typeof(Game.Data.FriendInfo), ((object)value).GetType());
			}
			// An empty Guid is not written, so a reader sees no field 1 and dbId keeps whatever
			// the read target already holds.
			System.Guid dbId = value.dbId;
			if (dbId != System.Guid.Empty) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteGuid(dbId, writer);
			}
			bool isOnline = value.isOnline;
			if (isOnline) {
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(isOnline, writer);
			}
			// createTime has no default check and is written every time, including
			// DateTime.MinValue.
			System.DateTime createTime = value.createTime;
			ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
			BclHelpers.WriteDateTime(createTime, writer);
			Game.Data.PlayerInfo friend = value.mFriend;
			if ((object)friend != null) {
				ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
				// The token from StartSubItem must be handed to the matching EndSubItem, which
				// finishes the length prefix for the nested PlayerInfo; the calls must nest in
				// this order.
				SubItemToken token = ProtoWriter.StartSubItem((object)friend, writer);
				Write(friend, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			FriendApplyState state = value.state;
			if (state != FriendApplyState.None) {
				ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
				// The None case cannot be reached, because the guard above skips None. Any state
				// outside the four listed values, such as (FriendApplyState)7, throws instead of
				// writing an unknown number.
				switch (state) {
				case FriendApplyState.None:
					ProtoWriter.WriteInt32(0, writer);
					break;
				case FriendApplyState.SelfApply:
					ProtoWriter.WriteInt32(1, writer);
					break;
				case FriendApplyState.OtherApply:
					ProtoWriter.WriteInt32(2, writer);
					break;
				case FriendApplyState.IsFriend:
					ProtoWriter.WriteInt32(3, writer);
					break;
				default:
					ProtoWriter.ThrowEnumException(writer, (object)state);
					break;
				}
			}
			// Only null is skipped, so an empty guild name is still written as a zero-length
			// string.
			string guildName = value.mGuildName;
			if ((object)guildName != null) {
				ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
				ProtoWriter.WriteString(guildName, writer);
			}
			// Field numbers 4 and 8 are never written by this method, and Read skips them as
			// unknown fields.
			int teamId = value.mTeamID;
			if (teamId != 0) {
				ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
				ProtoWriter.WriteInt32(teamId, writer);
			}
		}

		/// <summary>
		/// Fills an existing FriendInfo when one is passed in. Otherwise it creates one at the
		/// first field, or at the end if the message is empty, so it never returns null. NoteObject
		/// registers each new instance with the reader before any of its fields are set.
		/// </summary>
		private static Game.Data.FriendInfo Read(Game.Data.FriendInfo value, ProtoReader reader){
			int field;
			// ReadFieldHeader returns 0 at the end of the current message or sub-item, and that
			// ends the loop.
			while ((field = reader.ReadFieldHeader()) > 0) {
				switch (field) {
				case 1:
					if ((object)value == null) {
						Game.Data.FriendInfo created = new Game.Data.FriendInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.dbId = BclHelpers.ReadGuid(reader);
					break;
				case 2:
					if ((object)value == null) {
						Game.Data.FriendInfo created = new Game.Data.FriendInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.isOnline = reader.ReadBoolean();
					break;
				case 3:
					if ((object)value == null) {
						Game.Data.FriendInfo created = new Game.Data.FriendInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.createTime = BclHelpers.ReadDateTime(reader);
					break;
				case 5:
					if ((object)value == null) {
						Game.Data.FriendInfo created = new Game.Data.FriendInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						// The current mFriend is passed in so the nested Read can fill that object
						// in place. The field is reassigned only when the nested Read returns a
						// non-null result.
						Game.Data.FriendInfo target = value;
						Game.Data.PlayerInfo friend = value.mFriend;
						SubItemToken token = ProtoReader.StartSubItem(reader);
						Game.Data.PlayerInfo result = Read(friend, reader);
						ProtoReader.EndSubItem(token, reader);
						if ((object)result != null) {
							target.mFriend = result;
						}
					}
					break;
				case 6:
					if ((object)value == null) {
						Game.Data.FriendInfo created = new Game.Data.FriendInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.FriendInfo target = value;
						// Maps wire numbers 0 to 3 back to the enum, mirroring Write. Any other
						// number, such as 4, throws instead of being stored.
						int number = reader.ReadInt32();
						switch (number) {
						case 0:
							target.state = FriendApplyState.None;
							break;
						case 1:
							target.state = FriendApplyState.SelfApply;
							break;
						case 2:
							target.state = FriendApplyState.OtherApply;
							break;
						case 3:
							target.state = FriendApplyState.IsFriend;
							break;
						default:
							reader.ThrowEnumException(typeof(FriendApplyState), number);
							break;
						}
					}
					break;
				case 7:
					if ((object)value == null) {
						Game.Data.FriendInfo created = new Game.Data.FriendInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.FriendInfo target = value;
						string guildName = reader.ReadString();
						// The field is assigned only for a non-null string, so an empty string
						// read from the stream replaces the guild name but a null does not.
						if ((object)guildName != null) {
							target.mGuildName = guildName;
						}
					}
					break;
				case 9:
					if ((object)value == null) {
						Game.Data.FriendInfo created = new Game.Data.FriendInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.mTeamID = reader.ReadInt32();
					break;
				// Unknown field numbers are skipped, which lets a newer writer add fields without
				// breaking this reader.
				default:
					if ((object)value == null) {
						Game.Data.FriendInfo created = new Game.Data.FriendInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					reader.SkipField();
					break;
				}
			}
			// An empty message still yields a fresh FriendInfo.
			if ((object)value == null) {
				Game.Data.FriendInfo created = new Game.Data.FriendInfo();
				ProtoReader.NoteObject((object)created, reader);
				value = created;
			}
			return value;
		}

		/// <summary>
		/// Writes the nested PlayerInfo as sub-item 1 and isSucceed as field 2. A null PlayerInfo
		/// or a false flag is left out.
		/// </summary>
		private static void Write(Game.Data.FriendPlayerInfo value, ProtoWriter writer){
			if ((object)((object)value).GetType() != (object)typeof(Game.Data.FriendPlayerInfo)) {
				ThrowUnexpectedSubtype(typeof(Game.Data.FriendPlayerInfo), ((object)value).GetType());
			}
			Game.Data.PlayerInfo playInfo = value.playInfo;
			if ((object)playInfo != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem((object)playInfo, writer);
				Write(playInfo, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			bool isSucceed = value.isSucceed;
			if (isSucceed) {
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(isSucceed, writer);
			}
		}

		/// <summary>
		/// Uses the same lazy-create pattern as the FriendInfo reader: an empty sub-item still
		/// returns a new FriendPlayerInfo.
		/// </summary>
		private static Game.Data.FriendPlayerInfo Read(Game.Data.FriendPlayerInfo value, ProtoReader reader){
			int field;
			while ((field = reader.ReadFieldHeader()) > 0) {
				switch (field) {
				case 1:
					if ((object)value == null) {
						Game.Data.FriendPlayerInfo created = new Game.Data.FriendPlayerInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.FriendPlayerInfo target = value;
						// Reads into the existing playInfo so that its fields are merged rather
						// than replaced, then stores the result only when it is non-null.
						Game.Data.PlayerInfo playInfo = value.playInfo;
						SubItemToken token = ProtoReader.StartSubItem(reader);
						Game.Data.PlayerInfo result = Read(playInfo, reader);
						ProtoReader.EndSubItem(token, reader);
						if ((object)result != null) {
							target.playInfo = result;
						}
					}
					break;
				case 2:
					if ((object)value == null) {
						Game.Data.FriendPlayerInfo created = new Game.Data.FriendPlayerInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.isSucceed = reader.ReadBoolean();
					break;
				default:
					if ((object)value == null) {
						Game.Data.FriendPlayerInfo created = new Game.Data.FriendPlayerInfo();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					reader.SkipField();
					break;
				}
			}
			if ((object)value == null) {
				Game.Data.FriendPlayerInfo created = new Game.Data.FriendPlayerInfo();
				ProtoReader.NoteObject((object)created, reader);
				value = created;
			}
			return value;
		}

		/// <summary>
		/// Unlike the other types, this one gets no subtype check, and its Read never creates an
		/// instance. Fields go straight into the value that is passed in, and that value is
		/// returned.
		/// </summary>
		private static void Write(Game.Data.FriendReceiveGiftKey value, ProtoWriter writer){
			System.Guid guid = value.guid;
			if (guid != System.Guid.Empty) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteGuid(guid, writer);
			}
			int day = value.day;
			// A day of 0 is not written, so a reader leaves day unchanged.
			if (day != 0) {
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteInt32(day, writer);
			}
		}

		/// <summary>
		/// Assigns each field found to the given value and skips any field number other than 1 and
		/// 2.
		/// </summary>
		private static Game.Data.FriendReceiveGiftKey Read(Game.Data.FriendReceiveGiftKey value, ProtoReader reader){
			int field;
			while ((field = reader.ReadFieldHeader()) > 0) {
				switch (field) {
				case 1:
					value.guid = BclHelpers.ReadGuid(reader);
					break;
				case 2:
					value.day = reader.ReadInt32();
					break;
				default:
					reader.SkipField();
					break;
				}
			}
			return value;
		}

		/// <summary>
		/// All three counters are ints that are written as varints only when they are nonzero. A
		/// GiftPackData with every counter at zero becomes an empty sub-item.
		/// </summary>
		private static void Write(Game.Data.GiftPackData value, ProtoWriter writer){
			if ((object)((object)value).GetType() != (object)typeof(Game.Data.GiftPackData)) {
				ThrowUnexpectedSubtype(typeof(Game.Data.GiftPackData), ((object)value).GetType());
			}
			int lastGetTime = value.lastGetTime;
			if (lastGetTime != 0) {
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteInt32(lastGetTime, writer);
			}
			int nextGiftPack = value.nextGiftPack;
			if (nextGiftPack != 0) {
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteInt32(nextGiftPack, writer);
			}
			int getDayCount = value.getDayCount;
			if (getDayCount != 0) {
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteInt32(getDayCount, writer);
			}
		}

		/// <summary>
		/// Any counter left out of the stream keeps the value the target already holds, or the new
		/// object's default when the reader creates it.
		/// </summary>
		private static Game.Data.GiftPackData Read(Game.Data.GiftPackData value, ProtoReader reader){
			int field;
			while ((field = reader.ReadFieldHeader()) > 0) {
				switch (field) {
				case 1:
					if ((object)value == null) {
						Game.Data.GiftPackData created = new Game.Data.GiftPackData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.lastGetTime = reader.ReadInt32();
					break;
				case 2:
					if ((object)value == null) {
						Game.Data.GiftPackData created = new Game.Data.GiftPackData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.nextGiftPack = reader.ReadInt32();
					break;
				case 3:
					if ((object)value == null) {
						Game.Data.GiftPackData created = new Game.Data.GiftPackData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.getDayCount = reader.ReadInt32();
					break;
				default:
					if ((object)value == null) {
						Game.Data.GiftPackData created = new Game.Data.GiftPackData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					reader.SkipField();
					break;
				}
			}
			if ((object)value == null) {
				Game.Data.GiftPackData created = new Game.Data.GiftPackData();
				ProtoReader.NoteObject((object)created, reader);
				value = created;
			}
			return value;
		}

		/// <summary>
		/// Writes the player Guid, the date and the gift type, in that order, as fields 1 to 3.
		/// </summary>
		private static void Write(Game.Data.GiveGiftDate value, ProtoWriter writer){
			if ((object)((object)value).GetType() != (object)typeof(Game.Data.GiveGiftDate)) {
				ThrowUnexpectedSubtype(typeof(Game.Data.GiveGiftDate), ((object)value).GetType());
			}
			System.Guid playerGuid = value.playerGuid;
			if (playerGuid != System.Guid.Empty) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteGuid(playerGuid, writer);
			}
			System.DateTime giveDateTime = value.giveDateTime;
			// giveDateTime is always written, whatever its value.
			ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
			BclHelpers.WriteDateTime(giveDateTime, writer);
			GiveGiftType state = value.state;
			// A state of 0 is not written. Give becomes 1 and
			// GetBackGive becomes 2, and any other nonzero value, such as 3, throws.
			if (state != 0) {
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				switch (state) {
				case GiveGiftType.Give:
					ProtoWriter.WriteInt32(1, writer);
					break;
				case GiveGiftType.GetBackGive:
					ProtoWriter.WriteInt32(2, writer);
					break;
				default:
					ProtoWriter.ThrowEnumException(writer, (object)state);
					break;
				}
			}
		}

		/// <summary>
		/// Creates the GiveGiftDate when the first field arrives or at the end of the message, so
		/// the result is never null.
		/// </summary>
		private static Game.Data.GiveGiftDate Read(Game.Data.GiveGiftDate value, ProtoReader reader){
			int field;
			while ((field = reader.ReadFieldHeader()) > 0) {
				switch (field) {
				case 1:
					if ((object)value == null) {
						Game.Data.GiveGiftDate created = new Game.Data.GiveGiftDate();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.playerGuid = BclHelpers.ReadGuid(reader);
					break;
				case 2:
					if ((object)value == null) {
						Game.Data.GiveGiftDate created = new Game.Data.GiveGiftDate();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.giveDateTime = BclHelpers.ReadDateTime(reader);
					break;
				case 3:
					if ((object)value == null) {
						Game.Data.GiveGiftDate created = new Game.Data.GiveGiftDate();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.GiveGiftDate target = value;
						// Only 1 and 2 are accepted. A field 3 that holds 0 throws here, while a
						// missing field 3 leaves state unchanged.
						int number = reader.ReadInt32();
						switch (number) {
						case 1:
							target.state = GiveGiftType.Give;
							break;
						case 2:
							target.state = GiveGiftType.GetBackGive;
							break;
						default:
							reader.ThrowEnumException(typeof(GiveGiftType), number);
							break;
						}
					}
					break;
				default:
					if ((object)value == null) {
						Game.Data.GiveGiftDate created = new Game.Data.GiveGiftDate();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					reader.SkipField();
					break;
				}
			}
			if ((object)value == null) {
				Game.Data.GiveGiftDate created = new Game.Data.GiveGiftDate();
				ProtoReader.NoteObject((object)created, reader);
				value = created;
			}
			return value;
		}

		/// <summary>
		/// Writes id as a varint only when it is nonzero. name, url and version are written only
		/// when they are not null.
		/// </summary>
		private static void Write(Game.Data.PlatformData value, ProtoWriter writer){
			if ((object)((object)value).GetType() != (object)typeof(Game.Data.PlatformData)) {
				ThrowUnexpectedSubtype(typeof(Game.Data.PlatformData), ((object)value).GetType());
			}
			int id = value.id;
			if (id != 0) {
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteInt32(id, writer);
			}
			string name = value.name;
			if ((object)name != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			string url = value.url;
			if ((object)url != null) {
				ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
				ProtoWriter.WriteString(url, writer);
			}
			string version = value.version;
			if ((object)version != null) {
				ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
				ProtoWriter.WriteString(version, writer);
			}
		}

		/// <summary>
		/// Each string is assigned only when it is non-null. A string field missing from the stream
		/// keeps the target's current value.
		/// </summary>
		private static Game.Data.PlatformData Read(Game.Data.PlatformData value, ProtoReader reader){
			int field;
			while ((field = reader.ReadFieldHeader()) > 0) {
				switch (field) {
				case 1:
					if ((object)value == null) {
						Game.Data.PlatformData created = new Game.Data.PlatformData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.id = reader.ReadInt32();
					break;
				case 2:
					if ((object)value == null) {
						Game.Data.PlatformData created = new Game.Data.PlatformData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.PlatformData target = value;
						string name = reader.ReadString();
						if ((object)name != null) {
							target.name = name;
						}
					}
					break;
				case 3:
					if ((object)value == null) {
						Game.Data.PlatformData created = new Game.Data.PlatformData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.PlatformData target = value;
						string url = reader.ReadString();
						if ((object)url != null) {
							target.url = url;
						}
					}
					break;
				case 4:
					if ((object)value == null) {
						Game.Data.PlatformData created = new Game.Data.PlatformData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.PlatformData target = value;
						string version = reader.ReadString();
						if ((object)version != null) {
							target.version = version;
						}
					}
					break;
				default:
					if ((object)value == null) {
						Game.Data.PlatformData created = new Game.Data.PlatformData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					reader.SkipField();
					break;
				}
			}
			if ((object)value == null) {
				Game.Data.PlatformData created = new Game.Data.PlatformData();
				ProtoReader.NoteObject((object)created, reader);
				value = created;
			}
			return value;
		}

		/// <summary>
		/// Writes the player's offline snapshot as fields 1, 15, 18, 21, 22, 23 and 24. Both
		/// dictionaries are written as repeated entry sub-items, one per key.
		/// </summary>
		private static void Write(Game.Data.PlayerAsyncData value, ProtoWriter writer){
			if ((object)((object)value).GetType() != (object)typeof(Game.Data.PlayerAsyncData)) {
				ThrowUnexpectedSubtype(typeof(Game.Data.PlayerAsyncData), ((object)value).GetType());
			}
			Game.Data.PlayerInfo baseInfo = value.baseInfo;
			if ((object)baseInfo != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				SubItemToken baseInfoToken = ProtoWriter.StartSubItem((object)baseInfo, writer);
				Write(baseInfo, writer);
				ProtoWriter.EndSubItem(baseInfoToken, writer);
			}
			// ServerOpenTime is written on every call, unlike the optional fields around it.
			System.DateTime serverOpenTime = value.ServerOpenTime;
			ProtoWriter.WriteFieldHeader(15, WireType.String, writer);
			BclHelpers.WriteDateTime(serverOpenTime, writer);
			Dictionary<ServerListSysDataKey, List<ServerListSysData>> serverListData = value.serverListData;
			if ((object)serverListData != null) {
				// Each dictionary entry becomes its own field-18 sub-item. Passing null to
				// StartSubItem means the entry is not tracked as an object. An empty dictionary
				// writes nothing, so a reader cannot tell an empty dictionary from a null one.
				foreach (KeyValuePair<ServerListSysDataKey, List<ServerListSysData>> entry in serverListData) {
					ProtoWriter.WriteFieldHeader(18, WireType.String, writer);
					SubItemToken entryToken = ProtoWriter.StartSubItem((object)null, writer);
					Write(entry, writer);
					ProtoWriter.EndSubItem(entryToken, writer);
				}
			}
			Game.Data.GiftPackData giftPack = value.giftPack;
			if ((object)giftPack != null) {
				ProtoWriter.WriteFieldHeader(21, WireType.String, writer);
				SubItemToken giftPackToken = ProtoWriter.StartSubItem((object)giftPack, writer);
				Write(giftPack, writer);
				ProtoWriter.EndSubItem(giftPackToken, writer);
			}
			// The outer key and the inner Dictionary<int, int> for each entry are encoded by the
			// key-value-pair Write overload as one field-22 sub-item.
			Dictionary<int, Dictionary<int, int>> itemsDic = value.itemsDic;
			if ((object)itemsDic != null) {
				foreach (KeyValuePair<int, Dictionary<int, int>> entry in itemsDic) {
					ProtoWriter.WriteFieldHeader(22, WireType.String, writer);
					SubItemToken entryToken = ProtoWriter.StartSubItem((object)null, writer);
					Write(entry, writer);
					ProtoWriter.EndSubItem(entryToken, writer);
				}
			}
			if (value.manual) {
				ProtoWriter.WriteFieldHeader(23, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(true, writer);
			}
			if (value.areaid != 0) {
				ProtoWriter.WriteFieldHeader(24, WireType.Variant, writer);
				ProtoWriter.WriteInt32(value.areaid, writer);
			}
		}

		/// <summary>
		/// Merges into the given PlayerAsyncData when one is passed in. Repeated dictionary fields
		/// are gathered in one pass per run of matching headers.
		/// </summary>
		private static Game.Data.PlayerAsyncData Read(Game.Data.PlayerAsyncData value, ProtoReader reader){
			int field;
			while ((field = reader.ReadFieldHeader()) > 0) {
				switch (field) {
				case 1:
					if ((object)value == null) {
						Game.Data.PlayerAsyncData created = new Game.Data.PlayerAsyncData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.PlayerAsyncData target = value;
						Game.Data.PlayerInfo baseInfo = value.baseInfo;
						SubItemToken token = ProtoReader.StartSubItem(reader);
						Game.Data.PlayerInfo result = Read(baseInfo, reader);
						ProtoReader.EndSubItem(token, reader);
						if ((object)result != null) {
							target.baseInfo = result;
						}
					}
					break;
				case 15:
					if ((object)value == null) {
						Game.Data.PlayerAsyncData created = new Game.Data.PlayerAsyncData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					value.ServerOpenTime = BclHelpers.ReadDateTime(reader);
					break;
				case 18:
					if ((object)value == null) {
						Game.Data.PlayerAsyncData created = new Game.Data.PlayerAsyncData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.PlayerAsyncData target = value;
						// Reuses the target's existing dictionary when there is one, so the
						// entries read are added to what it already holds.
						Dictionary<ServerListSysDataKey, List<ServerListSysData>> dictionary = target.serverListData;
						Dictionary<ServerListSysDataKey, List<ServerListSysData>> original = dictionary;
						if ((object)dictionary == null) {
							dictionary = new Dictionary<ServerListSysDataKey, List<ServerListSysData>>();
						}
						// The loop reads the first entry, whose header is already consumed, and
						// then keeps going while the next header has the same field number. For
						// example, with fields 18, 18 and 21 the loop reads two entries and stops,
						// and 21 is left for the outer switch.
						int fieldNumber = reader.FieldNumber;
						do {
							KeyValuePair<ServerListSysDataKey, List<ServerListSysData>> entry = default(KeyValuePair<ServerListSysDataKey, List<ServerListSysData>>);
							SubItemToken token = ProtoReader.StartSubItem(reader);
							entry = Read(entry, reader);
							ProtoReader.EndSubItem(token, reader);
							// Dictionary.Add throws on a duplicate key, including a key already
							// present in a reused dictionary.
							dictionary.Add(entry.Key, entry.Value);
						} while (reader.TryReadFieldHeader(fieldNumber));
						// The property is set only when a new dictionary was created. A reused
						// dictionary was already filled in place, so it is not assigned again.
						Dictionary<ServerListSysDataKey, List<ServerListSysData>> assigned = (object)original == (object)dictionary ? null : dictionary;
						if ((object)assigned != null) {
							target.serverListData = assigned;
						}
					}
					break;
				case 21:
					if ((object)value == null) {
						Game.Data.PlayerAsyncData created = new Game.Data.PlayerAsyncData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.PlayerAsyncData target = value;
						Game.Data.GiftPackData giftPack = value.giftPack;
						SubItemToken token = ProtoReader.StartSubItem(reader);
						// Reads into the current giftPack so that counters missing from the
						// sub-item keep their present values.
						Game.Data.GiftPackData result = Read(giftPack, reader);
						ProtoReader.EndSubItem(token, reader);
						if ((object)result != null) {
							target.giftPack = result;
						}
					}
					break;
				case 22:
					if ((object)value == null) {
						Game.Data.PlayerAsyncData created = new Game.Data.PlayerAsyncData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					{
						Game.Data.PlayerAsyncData target = value;
						// Follows the same reuse-and-merge rule as serverListData. Each entry's
						// inner dictionary comes from the key-value-pair Read, and a repeated
						// outer key makes Add throw.
						Dictionary<int, Dictionary<int, int>> dictionary = target.itemsDic;
						Dictionary<int, Dictionary<int, int>> original = dictionary;
						if ((object)dictionary == null) {
							dictionary = new Dictionary<int, Dictionary<int, int>>();
						}
						int fieldNumber = reader.FieldNumber;
						do {
							KeyValuePair<int, Dictionary<int, int>> entry = default(KeyValuePair<int, Dictionary<int, int>>);
							SubItemToken token = ProtoReader.StartSubItem(reader);
							entry = Read(entry, reader);
							ProtoReader.EndSubItem(token, reader);
							dictionary.Add(entry.Key, entry.Value);
						} while (reader.TryReadFieldHeader(fieldNumber));
						Dictionary<int, Dictionary<int, int>> assigned = (object)original == (object)dictionary ? null : dictionary;
						if ((object)assigned != null) {
							target.itemsDic = assigned;
						}
					}
					break;
				case 23:
				case 24:
					if ((object)value == null) {
						Game.Data.PlayerAsyncData created = new Game.Data.PlayerAsyncData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					if (field == 23)
						value.manual = reader.ReadBoolean();
					else
						value.areaid = reader.ReadInt32();
					break;
				default:
					if ((object)value == null) {
						Game.Data.PlayerAsyncData created = new Game.Data.PlayerAsyncData();
						ProtoReader.NoteObject((object)created, reader);
						value = created;
					}
					reader.SkipField();
					break;
				}
			}
			// A PlayerAsyncData with no fields at all is still returned as a new instance rather
			// than null.
			if ((object)value == null) {
				Game.Data.PlayerAsyncData created = new Game.Data.PlayerAsyncData();
				ProtoReader.NoteObject((object)created, reader);
				value = created;
			}
			return value;
		}
	}
}
