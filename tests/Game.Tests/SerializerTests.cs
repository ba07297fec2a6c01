/*
 * Checks that PublicSerializer brings battle and player data back unchanged. Derived states in a
 * base-typed list come back as themselves, unknown trailing fields are skipped, enums outside
 * their mapped values are refused, and dictionaries with struct values survive. Each test writes
 * with the one shared model, rewinds, and compares the copy it reads back with what went in.
 */
using System;
using System.IO;
using System.Linq;
using Game;
using Game.Battles.Datas;
using Game.Data;
using ProtoBuf;
using Xunit;

namespace Game.Tests
{
    public class SerializerTests
    {
        /// <summary>
        /// One model serves every test. RoundTrip reads the value back as T, with no existing
        /// object passed in to fill.
        /// </summary>
        static readonly PublicSerializer model = new PublicSerializer();

        static T RoundTrip<T>(T value)
        {
            var stream = new MemoryStream();
            model.Serialize(stream, value);
            stream.Position = 0;
            return (T)model.Deserialize(stream, null, typeof(T));
        }

        [Fact]
        public void SceneDataWithDerivedStatesRoundTrips()
        {
            var scene = new SceneAsyncData { room_id = 7, guid = Guid.NewGuid(), day = 2, stage = 5, video_room_id = "r7" };
            // The states list holds two different derived types, which must come back as
            // themselves and in the same order.
            scene.states.Add(new TalkData { talking_pos = 3, talkTime = 12.5f, next_talk_pos = 4 });
            scene.states.Add(new SeerData { seer_list = { 1, 6 } });
            scene.record.player_dic[3] = new BattleRecordPlayer { ply_id = 11, name = "wolf" };

            var back = RoundTrip(scene);

            Assert.Equal(scene.room_id, back.room_id);
            Assert.Equal(scene.guid, back.guid);
            Assert.Equal(scene.video_room_id, back.video_room_id);
            var talk = Assert.IsType<TalkData>(back.states[0]);
            Assert.Equal(3, talk.talking_pos);
            Assert.Equal(12.5f, talk.talkTime);
            Assert.Equal(4, talk.next_talk_pos);
            Assert.Equal(new[] { 1, 6 }, Assert.IsType<SeerData>(back.states[1]).seer_list);
            Assert.Equal("wolf", back.record.player_dic[3].name);
        }

        [Fact]
        public void ReaderSkipsFieldItDoesNotKnow()
        {
            var stream = new MemoryStream();
            model.Serialize(stream, new TalkData { talking_pos = 2, next_talk_pos = 5 });
            // Fields 42 and 43 are written after the message in the same stream. Protobuf reads
            // appended fields as part of that message, so the reader must skip these and keep the
            // known ones.
            using (var writer = ProtoWriter.Create(stream, model, null))
            {
                ProtoWriter.WriteFieldHeader(42, WireType.String, writer);
                ProtoWriter.WriteString("from a newer version", writer);
                ProtoWriter.WriteFieldHeader(43, WireType.Variant, writer);
                ProtoWriter.WriteInt32(9, writer);
            }
            stream.Position = 0;

            var back = (TalkData)model.Deserialize(stream, null, typeof(TalkData));

            Assert.Equal(2, back.talking_pos);
            Assert.Equal(5, back.next_talk_pos);
        }

        [Fact]
        public void EnumsTravelByWireCodeAndUnknownCodesAreRefused()
        {
            var players = new ScenePlayersData();
            players.PlayerDatas.Add(new PlayerBattleAsyncData { pos = 1, state = PlayerBattleState.Leave_State });
            Assert.Equal(PlayerBattleState.Leave_State, ((PlayerBattleAsyncData)RoundTrip(players).PlayerDatas[0]).state);

            // 9 is cast into PlayerBattleState without being one of its mapped values, so
            // serializing throws ProtoException.
            players.PlayerDatas.Add(new PlayerBattleAsyncData { pos = 2, state = (PlayerBattleState)9 });
            Assert.Throws<ProtoException>(() => model.Serialize(new MemoryStream(), players));
        }

        [Fact]
        public void DictionaryOfStructValuesRoundTrips()
        {
            var info = new ChatPlayerInfo();
            // The struct values in the dictionary must be read back under their key.
            info.battle_result[3] = new BattleResult { win = 4, fail = 1 };
            var back = RoundTrip(info);
            Assert.Equal(4, back.battle_result[3].win);
            Assert.Equal(1, back.battle_result[3].fail);
        }
    }
}
