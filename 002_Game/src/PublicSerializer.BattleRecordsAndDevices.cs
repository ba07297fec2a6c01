/*
 * Converts several game data types to and from the protobuf wire format through pairs of static
 * Write and Read overloads on PublicSerializer. Each Write checks the exact runtime type. It then
 * emits fields in ascending field-number order and skips zero, false, empty-Guid and null values.
 * Nested objects, list elements and dictionary entries go into length-delimited sub-items written
 * by other overloads of the same class. Each Read loops over field headers until its message ends,
 * sends each field number to a setter and skips unknown numbers. Repeated fields are appended to
 * the existing collection, or to a new one that is assigned afterwards.
 */
using global::System;
using global::System.Collections.Generic;
using global::ProtoBuf;
using global::ProtoBuf.Meta;

namespace Game
{
    public sealed partial class PublicSerializer : TypeModel
    {
        /// <summary>
        /// Fills the given player from the current message, or builds one when null is passed. Each
        /// branch, including the skip branch, first makes sure an instance exists, so even a
        /// message with no fields returns a non-null player rather than null.
        /// </summary>
        private static global::Game.Data.BattleRecordPlayer Read(global::Game.Data.BattleRecordPlayer instance, ProtoReader source)
        {
            int num;
            // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends
            // the loop; any positive value is a field number to dispatch.
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        // The object is created only when the first field arrives, so an instance
                        // the caller supplied is filled in place. NoteObject registers the new
                        // object with the reader for its reference tracking.
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecordPlayer();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.ply_id = source.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecordPlayer();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.icon_id = source.ReadInt32();
                        continue;
                    case 3:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecordPlayer();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.BattleRecordPlayer namePlayer = instance;
                        string name = source.ReadString();
                        // A null string leaves the existing name untouched instead of clearing it,
                        // so a caller-supplied player keeps its previous value.
                        if (name == null)
                            continue;
                        namePlayer.name = name;
                        continue;
                    case 4:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecordPlayer();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.dead = source.ReadBoolean();
                        continue;
                    case 5:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecordPlayer();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.BattleRecordPlayer iconPlayer = instance;
                        string customIcon = source.ReadString();
                        if (customIcon == null)
                            continue;
                        iconPlayer.customIcon = customIcon;
                        continue;
                    case 6:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecordPlayer();
                            ProtoReader.NoteObject(instance, source);
                        }
                        // The Guid arrives as its own length-delimited block, matching WriteGuid
                        // on the write side, so field 6 must stay a String wire type in both
                        // directions.
                        instance.guid = BclHelpers.ReadGuid(source);
                        continue;
                    default:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecordPlayer();
                            ProtoReader.NoteObject(instance, source);
                        }
                        // Unknown field numbers are consumed and dropped, so data with extra
                        // fields still reads, but those fields do not survive a read and re-write.
                        source.SkipField();
                        continue;
                }
            // Reached when the message had no fields at all; a default player is returned so
            // callers never receive null from this overload.
            if (instance == null)
            {
                instance = new global::Game.Data.BattleRecordPlayer();
                ProtoReader.NoteObject(instance, source);
            }
            return instance;
        }

        /// <summary>
        /// Writes a battle record set as fields 1 to 6 in ascending order. Lists and dictionaries
        /// become one sub-item per element, numeric fields are written only when nonzero, and
        /// date_time is always written.
        /// </summary>
        private static void Write(global::Game.Data.BattleRecords instance, ProtoWriter dest)
        {
            // The exact-type check runs before any bytes are written. A derived type would
            // otherwise be written as its base type and lose whatever it adds.
            if (instance.GetType() != typeof(global::Game.Data.BattleRecords))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Game.Data.BattleRecords), instance.GetType());
            List<global::Game.Data.BattleData> battleDataList = instance.data_list;
            if (battleDataList != null)
            {
                // Each list element becomes its own field-1 record rather than one packed block. A
                // null list and an empty list both write nothing, so the reader cannot tell them
                // apart.
                foreach (global::Game.Data.BattleData battleData in battleDataList)
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                    // StartSubItem opens a length-prefixed block that EndSubItem closes with the
                    // same token. Passing the element lets the writer track it for recursion
                    // checks, and each start must be paired with its end or the output is
                    // malformed.
                    SubItemToken token = ProtoWriter.StartSubItem(battleData, dest);
                    PublicSerializer.Write(battleData, dest);
                    ProtoWriter.EndSubItem(token, dest);
                }
            }
            int num1 = instance.my_number;
            // Zero is the skipped default: a my_number of 0 writes no bytes, and on read the field
            // keeps whatever value the new object started with.
            if (num1 != 0)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
                ProtoWriter.WriteInt32(num1, dest);
            }
            Dictionary<int, global::Game.Data.BattleRecordPlayer> dictionary = instance.player_dic;
            if (dictionary != null)
            {
                // Every dictionary entry becomes a separate field-3 sub-item written by the
                // KeyValuePair overload. Entries come out in the dictionary's enumeration order.
                foreach (KeyValuePair<int, global::Game.Data.BattleRecordPlayer> keyValuePair in dictionary)
                {
                    ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
                    // A key/value pair is a value with no identity to track, so null is passed
                    // where the list branch passes the element.
                    SubItemToken token = ProtoWriter.StartSubItem(null, dest);
                    PublicSerializer.Write(keyValuePair, dest);
                    ProtoWriter.EndSubItem(token, dest);
                }
            }
            DateTime dateTime = instance.date_time;
            // Unlike the numeric fields, date_time has no default check, so every record carries
            // field 4 even when the value is default(DateTime).
            ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
            BclHelpers.WriteDateTime(dateTime, dest);
            int num2 = instance.win_group;
            if (num2 != 0)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
                ProtoWriter.WriteInt32(num2, dest);
            }
            int num3 = instance.room_id;
            // room_id is the last field, so a zero value simply returns. Any field numbered after
            // 6 added later must be written before this early return, or it is lost whenever
            // room_id is 0.
            if (num3 == 0)
                return;
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, dest);
            ProtoWriter.WriteInt32(num3, dest);
        }

        /// <summary>
        /// Rebuilds a record set from the current message. Repeated fields 1 and 3 collect into the
        /// object's existing list and dictionary when those are present, and into new ones assigned
        /// at the end of each run when they are not.
        /// </summary>
        private static global::Game.Data.BattleRecords Read(global::Game.Data.BattleRecords instance, ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecords();
                            ProtoReader.NoteObject(instance, source);
                        }
                        // items1 keeps the list the object already had, or null. The comparison
                        // after the loop uses it to decide whether a newly made list has to be
                        // assigned.
                        global::Game.Data.BattleRecords dataRecords = instance;
                        List<global::Game.Data.BattleData> dataList = dataRecords.data_list;
                        List<global::Game.Data.BattleData> items1 = dataList;
                        if (dataList == null)
                            dataList = new List<global::Game.Data.BattleData>();
                        int field1 = source.FieldNumber;
                        // The first element's header was already read by the outer loop.
                        // TryReadFieldHeader consumes the next header only if it carries the same
                        // field number, so a run of consecutive field-1 records is read in one
                        // pass.
                        do
                        {
                            List<global::Game.Data.BattleData> collection = dataList;
                            SubItemToken token1 = ProtoReader.StartSubItem(source);
                            // default(BattleData) passes null, so the element overload builds a
                            // fresh object for every record instead of merging records into one.
                            global::Game.Data.BattleData battleData = PublicSerializer.Read(default(global::Game.Data.BattleData), source);
                            ProtoReader.EndSubItem(token1, source);
                            collection.Add(battleData);
                        }
                        while (source.TryReadFieldHeader(field1));
                        // If the object already had a list, both references match, the result is
                        // null and nothing is reassigned, because the elements were appended in
                        // place. For example, with fields 1,1,6,1 and no list, the first run
                        // creates a two-item list and assigns it. The later field 1 then finds
                        // that list, appends a third item and skips reassignment.
                        List<global::Game.Data.BattleData> battleDataList = !object.ReferenceEquals(items1, dataList) ? dataList : null;
                        if (battleDataList == null)
                            continue;
                        dataRecords.data_list = battleDataList;
                        continue;
                    case 2:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecords();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.my_number = source.ReadInt32();
                        continue;
                    case 3:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecords();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.BattleRecords playerRecords = instance;
                        // Same pattern as the list: entries are added to the existing dictionary
                        // if there is one, otherwise to a new dictionary that is assigned after
                        // the run.
                        Dictionary<int, global::Game.Data.BattleRecordPlayer> playerDic = playerRecords.player_dic;
                        Dictionary<int, global::Game.Data.BattleRecordPlayer> items2 = playerDic;
                        if (playerDic == null)
                            playerDic = new Dictionary<int, global::Game.Data.BattleRecordPlayer>();
                        int field2 = source.FieldNumber;
                        do
                        {
                            // Adding through ICollection delegates to Dictionary.Add, which throws
                            // ArgumentException on a duplicate key. A stream that repeats a key
                            // therefore fails instead of overwriting the earlier entry.
                            ICollection<KeyValuePair<int, global::Game.Data.BattleRecordPlayer>> collection = playerDic;
                            // An empty pair is passed in and the pair returned by the reader is
                            // what gets added, because a KeyValuePair cannot be changed in place.
                            KeyValuePair<int, global::Game.Data.BattleRecordPlayer> keyValuePair = new KeyValuePair<int, global::Game.Data.BattleRecordPlayer>();
                            SubItemToken token2 = ProtoReader.StartSubItem(source);
                            KeyValuePair<int, global::Game.Data.BattleRecordPlayer> keyValuePair1 = PublicSerializer.Read(keyValuePair, source);
                            ProtoReader.EndSubItem(token2, source);
                            collection.Add(keyValuePair1);
                        }
                        while (source.TryReadFieldHeader(field2));
                        Dictionary<int, global::Game.Data.BattleRecordPlayer> dictionary = !object.ReferenceEquals(items2, playerDic) ? playerDic : null;
                        if (dictionary == null)
                            continue;
                        playerRecords.player_dic = dictionary;
                        continue;
                    case 4:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecords();
                            ProtoReader.NoteObject(instance, source);
                        }
                        // The DateTime is read with the same helper that writes it, so field 4
                        // must keep its String wire type on both sides.
                        instance.date_time = BclHelpers.ReadDateTime(source);
                        continue;
                    case 5:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecords();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.win_group = source.ReadInt32();
                        continue;
                    case 6:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecords();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.room_id = source.ReadInt32();
                        continue;
                    default:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleRecords();
                            ProtoReader.NoteObject(instance, source);
                        }
                        source.SkipField();
                        continue;
                }
            if (instance == null)
            {
                instance = new global::Game.Data.BattleRecords();
                ProtoReader.NoteObject(instance, source);
            }
            return instance;
        }

        /// <summary>
        /// Writes room sync data as fields 1 to 7. Guids are written only when not Guid.Empty,
        /// integers only when nonzero, the flag only when true, and each player becomes one field-2
        /// sub-item.
        /// </summary>
        private static void Write(global::Game.Data.BattleSceneAsyncData instance, ProtoWriter dest)
        {
            if (instance.GetType() != typeof(global::Game.Data.BattleSceneAsyncData))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Game.Data.BattleSceneAsyncData), instance.GetType());
            Guid sceneId = instance.scene_id;
            // Guid.Empty is treated as the default and omitted, so an unset scene_id costs no
            // bytes.
            if (sceneId != Guid.Empty)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                BclHelpers.WriteGuid(sceneId, dest);
            }
            List<global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo> players = instance.players;
            if (players != null)
            {
                foreach (global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo playerInfo in players)
                {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
                    // No object is passed for tracking here. The element overload works on a value
                    // it is given and then returns, so the list writer treats each player like a
                    // dictionary entry.
                    SubItemToken token = ProtoWriter.StartSubItem(null, dest);
                    PublicSerializer.Write(playerInfo, dest);
                    ProtoWriter.EndSubItem(token, dest);
                }
            }
            int resId = instance.res_id;
            if (resId != 0)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
                ProtoWriter.WriteInt32(resId, dest);
            }
            int number = instance.number;
            if (number != 0)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, dest);
                ProtoWriter.WriteInt32(number, dest);
            }
            int password = instance.password;
            // password is handled like any other integer: 0 is omitted, and any nonzero value,
            // negative ones included, is written as a varint.
            if (password != 0)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
                ProtoWriter.WriteInt32(password, dest);
            }
            bool isCreate = instance.isCreate;
            // Only true is written; false is the default and produces no bytes, so a missing field
            // 6 reads back as the object's initial value.
            if (isCreate)
            {
                ProtoWriter.WriteFieldHeader(6, WireType.Variant, dest);
                ProtoWriter.WriteBoolean(isCreate, dest);
            }
            Guid creatorGuid = instance.creatorGuid;
            // creatorGuid is the last field, so an empty Guid ends the method here. New
            // higher-numbered fields have to be written before this check.
            if (!(creatorGuid != Guid.Empty))
                return;
            ProtoWriter.WriteFieldHeader(7, WireType.String, dest);
            BclHelpers.WriteGuid(creatorGuid, dest);
        }

        /// <summary>
        /// Rebuilds room sync data. The players list uses the same in-place-or-assign logic as the
        /// other repeated fields, and other fields overwrite on each occurrence, so a repeated
        /// field 3 keeps its last value.
        /// </summary>
        private static global::Game.Data.BattleSceneAsyncData Read(global::Game.Data.BattleSceneAsyncData instance, ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleSceneAsyncData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.scene_id = BclHelpers.ReadGuid(source);
                        continue;
                    case 2:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleSceneAsyncData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.BattleSceneAsyncData sceneData = instance;
                        List<global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo> playerList = sceneData.players;
                        List<global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo> items1 = playerList;
                        if (playerList == null)
                            playerList = new List<global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo>();
                        int field1 = source.FieldNumber;
                        do
                        {
                            List<global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo> collection = playerList;
                            // A new BattlePlayerInfo is made for every element because the element
                            // reader fills the instance it is given without creating one.
                            global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo emptyInfo = new global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo();
                            SubItemToken token1 = ProtoReader.StartSubItem(source);
                            // The returned value is what gets stored, not emptyInfo, so the
                            // reader's result is used whether or not it works on a copy.
                            global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo battlePlayerInfo = PublicSerializer.Read(emptyInfo, source);
                            ProtoReader.EndSubItem(token1, source);
                            collection.Add(battlePlayerInfo);
                        }
                        while (source.TryReadFieldHeader(field1));
                        // The new list is assigned only when the object had none; otherwise the
                        // elements were already appended to the object's own list.
                        List<global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo> battlePlayerInfoList = !object.ReferenceEquals(items1, playerList) ? playerList : null;
                        if (battlePlayerInfoList == null)
                            continue;
                        sceneData.players = battlePlayerInfoList;
                        continue;
                    case 3:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleSceneAsyncData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.res_id = source.ReadInt32();
                        continue;
                    case 4:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleSceneAsyncData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.number = source.ReadInt32();
                        continue;
                    case 5:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleSceneAsyncData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.password = source.ReadInt32();
                        continue;
                    case 6:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleSceneAsyncData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.isCreate = source.ReadBoolean();
                        continue;
                    case 7:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleSceneAsyncData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        instance.creatorGuid = BclHelpers.ReadGuid(source);
                        continue;
                    default:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.BattleSceneAsyncData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        source.SkipField();
                        continue;
                }
            if (instance == null)
            {
                instance = new global::Game.Data.BattleSceneAsyncData();
                ProtoReader.NoteObject(instance, source);
            }
            return instance;
        }

        /// <summary>
        /// Writes one seat's player as fields 1 to 4: the nested player data, check_id,
        /// supportAnchor and isAnchor. Unlike the other writers it has no exact-type check.
        /// </summary>
        private static void Write(global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo instance, ProtoWriter dest)
        {
            global::Game.Data.PlayerInfo plyData = instance.plyData;
            // The nested player data is wrapped in a length-delimited block and written by the
            // PlayerInfo overload. A null plyData writes nothing.
            if (plyData != null)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                SubItemToken token = ProtoWriter.StartSubItem(plyData, dest);
                PublicSerializer.Write(plyData, dest);
                ProtoWriter.EndSubItem(token, dest);
            }
            int checkId = instance.check_id;
            if (checkId != 0)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
                ProtoWriter.WriteInt32(checkId, dest);
            }
            Guid supportAnchor = instance.supportAnchor;
            if (supportAnchor != Guid.Empty)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
                BclHelpers.WriteGuid(supportAnchor, dest);
            }
            bool isAnchor = instance.isAnchor;
            // isAnchor is last, so false returns early; any later field must be written before
            // this check.
            if (!isAnchor)
                return;
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, dest);
            ProtoWriter.WriteBoolean(isAnchor, dest);
        }

        /// <summary>
        /// Reads a seat's player into the given value and returns it. There is no null check or
        /// creation here, so callers must pass an instance, as the room reader does with a fresh
        /// one per element.
        /// </summary>
        private static global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo Read(global::Game.Data.BattleSceneAsyncData.BattlePlayerInfo instance, ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        // The current plyData is handed to the nested reader so fields merge into
                        // it. If it is null, the PlayerInfo overload receives null and builds its
                        // own.
                        global::Game.Data.PlayerInfo plyData = instance.plyData;
                        SubItemToken token1 = ProtoReader.StartSubItem(source);
                        global::Game.Data.PlayerInfo playerInfo = PublicSerializer.Read(plyData, source);
                        ProtoReader.EndSubItem(token1, source);
                        // A null result leaves the previous plyData in place rather than clearing
                        // it.
                        if (playerInfo == null)
                            continue;
                        instance.plyData = playerInfo;
                        continue;
                    case 2:
                        instance.check_id = source.ReadInt32();
                        continue;
                    case 3:
                        instance.supportAnchor = BclHelpers.ReadGuid(source);
                        continue;
                    case 4:
                        instance.isAnchor = source.ReadBoolean();
                        continue;
                    // Unknown fields are skipped, so a seat written with extra fields still reads.
                    default:
                        source.SkipField();
                        continue;
                }
            return instance;
        }

        /// <summary>
        /// Writes a chat profile using field numbers 1, 4 and 5 only. The gap at 2 and 3 means the
        /// reader's default branch skips any data still carrying those numbers.
        /// </summary>
        private static void Write(global::Game.Data.ChatPlayerInfo instance, ProtoWriter dest)
        {
            if (instance.GetType() != typeof(global::Game.Data.ChatPlayerInfo))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Game.Data.ChatPlayerInfo), instance.GetType());
            global::Game.Data.PlayerInfo info = instance.info;
            if (info != null)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                SubItemToken token = ProtoWriter.StartSubItem(info, dest);
                PublicSerializer.Write(info, dest);
                ProtoWriter.EndSubItem(token, dest);
            }
            Dictionary<int, global::Game.Battles.Datas.BattleResult> battleResult = instance.battle_result;
            if (battleResult != null)
            {
                foreach (KeyValuePair<int, global::Game.Battles.Datas.BattleResult> keyValuePair in battleResult)
                {
                    ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
                    // Each battle result entry becomes a field-4 sub-item written by the matching
                    // KeyValuePair overload, in dictionary enumeration order.
                    SubItemToken token = ProtoWriter.StartSubItem(null, dest);
                    PublicSerializer.Write(keyValuePair, dest);
                    ProtoWriter.EndSubItem(token, dest);
                }
            }
            Dictionary<int, int> receiveGifts = instance.receive_gifts;
            // receive_gifts is the last field, so a null dictionary ends the method. An empty one
            // writes nothing, the same as null.
            if (receiveGifts == null)
                return;
            foreach (KeyValuePair<int, int> keyValuePair in receiveGifts)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
                SubItemToken token = ProtoWriter.StartSubItem(null, dest);
                PublicSerializer.Write(keyValuePair, dest);
                ProtoWriter.EndSubItem(token, dest);
            }
        }

        /// <summary>
        /// Rebuilds a chat profile. The nested info merges into any existing value, and the two
        /// dictionaries collect their entries in place or into new ones assigned after each run.
        /// </summary>
        private static global::Game.Data.ChatPlayerInfo Read(global::Game.Data.ChatPlayerInfo instance, ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.ChatPlayerInfo();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.ChatPlayerInfo chatInfo = instance;
                        // The existing info is passed so the nested reader merges into it.
                        // Repeated field-1 blocks merge into the same object rather than replacing
                        // it.
                        global::Game.Data.PlayerInfo info = chatInfo.info;
                        SubItemToken token1 = ProtoReader.StartSubItem(source);
                        global::Game.Data.PlayerInfo playerInfo = PublicSerializer.Read(info, source);
                        ProtoReader.EndSubItem(token1, source);
                        if (playerInfo == null)
                            continue;
                        chatInfo.info = playerInfo;
                        continue;
                    case 4:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.ChatPlayerInfo();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.ChatPlayerInfo resultInfo = instance;
                        Dictionary<int, global::Game.Battles.Datas.BattleResult> battleResults = resultInfo.battle_result;
                        Dictionary<int, global::Game.Battles.Datas.BattleResult> items1 = battleResults;
                        if (battleResults == null)
                            battleResults = new Dictionary<int, global::Game.Battles.Datas.BattleResult>();
                        // The field number is saved before the loop so TryReadFieldHeader only
                        // continues while the following records are still field 4.
                        int field1 = source.FieldNumber;
                        do
                        {
                            ICollection<KeyValuePair<int, global::Game.Battles.Datas.BattleResult>> collection = battleResults;
                            KeyValuePair<int, global::Game.Battles.Datas.BattleResult> keyValuePair = new KeyValuePair<int, global::Game.Battles.Datas.BattleResult>();
                            SubItemToken token2 = ProtoReader.StartSubItem(source);
                            KeyValuePair<int, global::Game.Battles.Datas.BattleResult> keyValuePair1 = PublicSerializer.Read(keyValuePair, source);
                            ProtoReader.EndSubItem(token2, source);
                            // Dictionary.Add behind this call throws on a repeated key, so the
                            // same result key twice in the data aborts the read.
                            collection.Add(keyValuePair1);
                        }
                        while (source.TryReadFieldHeader(field1));
                        // Reassigns only when a new dictionary was created. For example, with no
                        // battle_result and three consecutive field-4 records, the new three-entry
                        // dictionary is assigned here.
                        Dictionary<int, global::Game.Battles.Datas.BattleResult> battleResultDictionary = !object.ReferenceEquals(items1, battleResults) ? battleResults : null;
                        if (battleResultDictionary == null)
                            continue;
                        resultInfo.battle_result = battleResultDictionary;
                        continue;
                    case 5:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.ChatPlayerInfo();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.ChatPlayerInfo giftInfo = instance;
                        Dictionary<int, int> gifts = giftInfo.receive_gifts;
                        Dictionary<int, int> items2 = gifts;
                        if (gifts == null)
                            gifts = new Dictionary<int, int>();
                        int field2 = source.FieldNumber;
                        do
                        {
                            ICollection<KeyValuePair<int, int>> collection = gifts;
                            KeyValuePair<int, int> keyValuePair = new KeyValuePair<int, int>();
                            SubItemToken token2 = ProtoReader.StartSubItem(source);
                            // Each gift entry is read into an empty int pair, and the returned
                            // pair is added. A repeated gift key throws just as with the battle
                            // results.
                            KeyValuePair<int, int> keyValuePair1 = PublicSerializer.Read(keyValuePair, source);
                            ProtoReader.EndSubItem(token2, source);
                            collection.Add(keyValuePair1);
                        }
                        while (source.TryReadFieldHeader(field2));
                        Dictionary<int, int> dictionary = !object.ReferenceEquals(items2, gifts) ? gifts : null;
                        if (dictionary == null)
                            continue;
                        giftInfo.receive_gifts = dictionary;
                        continue;
                    // This branch also handles fields 2 and 3, which the writer never emits, so
                    // they are dropped without error.
                    default:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.ChatPlayerInfo();
                            ProtoReader.NoteObject(instance, source);
                        }
                        source.SkipField();
                        continue;
                }
            if (instance == null)
            {
                instance = new global::Game.Data.ChatPlayerInfo();
                ProtoReader.NoteObject(instance, source);
            }
            return instance;
        }

        /// <summary>
        /// Writes device data as two string fields. Each is omitted only when null, so an empty
        /// string is still written and reads back as a value.
        /// </summary>
        private static void Write(global::Game.Data.DevicesData instance, ProtoWriter dest)
        {
            if (instance.GetType() != typeof(global::Game.Data.DevicesData))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Game.Data.DevicesData), instance.GetType());
            string devices = instance.devices;
            if (devices != null)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                ProtoWriter.WriteString(devices, dest);
            }
            string cusdevices = instance.cusdevices;
            // cusdevices is last, so null returns early; any later field must be written before
            // this check.
            if (cusdevices == null)
                return;
            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
            ProtoWriter.WriteString(cusdevices, dest);
        }

        /// <summary>
        /// Rebuilds device data from two string fields. Other field numbers are skipped, and a
        /// message with no fields still yields a new object.
        /// </summary>
        private static global::Game.Data.DevicesData Read(global::Game.Data.DevicesData instance, ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.DevicesData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.DevicesData devicesOwner = instance;
                        string devices = source.ReadString();
                        // A null read leaves devices as it was on the object, so a caller-supplied
                        // instance keeps its previous value.
                        if (devices == null)
                            continue;
                        devicesOwner.devices = devices;
                        continue;
                    case 2:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.DevicesData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.DevicesData cusdevicesOwner = instance;
                        string cusdevices = source.ReadString();
                        // Same null handling as field 1, applied to cusdevices.
                        if (cusdevices == null)
                            continue;
                        cusdevicesOwner.cusdevices = cusdevices;
                        continue;
                    default:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.DevicesData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        source.SkipField();
                        continue;
                }
            if (instance == null)
            {
                instance = new global::Game.Data.DevicesData();
                ProtoReader.NoteObject(instance, source);
            }
            return instance;
        }

        /// <summary>
        /// Writes device details as type and model string fields, each omitted only when null.
        /// </summary>
        private static void Write(global::Game.Data.DevicesDetailData instance, ProtoWriter dest)
        {
            if (instance.GetType() != typeof(global::Game.Data.DevicesDetailData))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Game.Data.DevicesDetailData), instance.GetType());
            string type = instance.type;
            if (type != null)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                ProtoWriter.WriteString(type, dest);
            }
            string model = instance.model;
            // model is last, so null ends the method; any new field must be written before this
            // check.
            if (model == null)
                return;
            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
            ProtoWriter.WriteString(model, dest);
        }

        /// <summary>
        /// Rebuilds device details. It creates the object on the first field, skips unknown
        /// numbers, and ignores null strings so existing values survive.
        /// </summary>
        private static global::Game.Data.DevicesDetailData Read(global::Game.Data.DevicesDetailData instance, ProtoReader source)
        {
            int num;
            while ((num = source.ReadFieldHeader()) > 0)
                switch (num)
                {
                    case 1:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.DevicesDetailData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.DevicesDetailData typeOwner = instance;
                        string type = source.ReadString();
                        if (type == null)
                            continue;
                        typeOwner.type = type;
                        continue;
                    case 2:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.DevicesDetailData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        global::Game.Data.DevicesDetailData modelOwner = instance;
                        string model = source.ReadString();
                        if (model == null)
                            continue;
                        modelOwner.model = model;
                        continue;
                    default:
                        if (instance == null)
                        {
                            instance = new global::Game.Data.DevicesDetailData();
                            ProtoReader.NoteObject(instance, source);
                        }
                        source.SkipField();
                        continue;
                }
            // An empty message still produces a registered, non-null object, so callers always
            // receive an instance.
            if (instance == null)
            {
                instance = new global::Game.Data.DevicesDetailData();
                ProtoReader.NoteObject(instance, source);
            }
            return instance;
        }
    }
}
