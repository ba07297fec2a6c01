/*
 * The rules the lobby and social screens rest on, as the servers' stand-in keeps them: rankings
 * and their weekly start, supporting streamers, the friend limit and the ends of a request, and
 * the gift pack timer and day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Battles.Datas;
using Game.Data;
using GameServer;
using Xunit;

namespace Game.Tests
{
    [Collection("net")]
    public class WorldRuleTests
    {
        static World New(params string[] anchors)
        {
            if (TimeMgr.singleton == null)
                new TimeMgr();
            TimeMgr.singleton.Update();
            return new World(new Settings { anchors = anchors });
        }

        static Account Enter(World world, string name)
        {
            var login = world.Login(new GameToLoginDataV2 { config = new List<KVInfo> { new KVInfo { key = "account", v = name } } });
            Account a = world.Verify(login.account, login.check);
            world.CreatePlayer(a, name, "", 1);
            return a;
        }

        [Fact]
        public void RankingsListPlayersWithAScoreBestFirstAndTheWeeklyOnesStartAgainEachWeek()
        {
            World world = New();
            Account alpha = Enter(world, "alpha1"), bravo = Enter(world, "bravo1");
            Enter(world, "charlie1");
            alpha.ranks[(int)RankingType.Ranking_All_Win] = new BattleResult { win = 3, fail = 1 };
            bravo.ranks[(int)RankingType.Ranking_All_Win] = new BattleResult { win = 5 };
            bravo.ranks[(int)RankingType.Ranking_Week_Win] = new BattleResult { win = 2 };
            var all = world.Rankings((int)RankingType.Ranking_All_Win);
            Assert.Equal(new[] { "bravo1:1", "alpha1:2" }, all.Select(r => r.name + ":" + r.ranking));
            Assert.Equal(75f, all[1].rate);
            Assert.Equal("bravo1", world.Rankings((int)RankingType.Ranking_Week_Win).Single().name);
            bravo.rankWeek--;
            Assert.Empty(world.Rankings((int)RankingType.Ranking_Week_Win));
            Assert.Equal(2, world.Rankings((int)RankingType.Ranking_All_Win).Count);

            alpha.battleDatas[13] = 4;
            bravo.battleDatas[13] = 9;
            Assert.Equal(new[] { "bravo1:1:9", "alpha1:2:4" }, world.DataRankings(13).Select(r => r.name + ":" + r.ranking + ":" + r.score));
        }

        [Fact]
        public void OnlyAListedStreamerIsSupportedOnceByEachOtherPlayer()
        {
            World world = New("star");
            Account fan = Enter(world, "fan1"), star = Enter(world, "star"), other = Enter(world, "other1");
            world.Support(fan, other.info.guid);
            world.Support(star, star.info.guid);
            world.Support(fan, star.info.guid);
            world.Support(fan, star.info.guid);
            var anchor = world.Anchors().Single();
            Assert.Equal(new object[] { "star", 1 }, new object[] { anchor.anchorName, anchor.supportCount });
            Assert.Equal(new[] { star.info.guid }, fan.supports);
            Assert.Empty(star.supports);
        }

        [Fact]
        public void FriendRequestsKeepTheLimitAndEndOnBothSides()
        {
            World world = New();
            world.values.max_friend_count = 1;
            Account alpha = Enter(world, "alpha1"), bravo = Enter(world, "bravo1"), charlie = Enter(world, "charlie1");
            Guid a = alpha.info.guid, b = bravo.info.guid, c = charlie.info.guid;
            world.ApplyFriend(a, a);
            world.ApplyFriend(a, b);
            Assert.Equal(new[] { FriendApplyState.SelfApply, FriendApplyState.OtherApply }, new[] { alpha.friends[b].state, bravo.friends[a].state });
            Assert.Single(alpha.friends);
            world.FriendAgree(b, a);
            Assert.Equal(new[] { FriendApplyState.IsFriend, FriendApplyState.IsFriend }, new[] { alpha.friends[b].state, bravo.friends[a].state });

            // At the limit a request can still come, but not be agreed; ignored, it goes on both sides.
            world.ApplyFriend(c, a);
            world.FriendAgree(a, c);
            Assert.Equal(FriendApplyState.OtherApply, alpha.friends[c].state);
            world.FriendIgnore(a, c);
            Assert.False(alpha.friends.ContainsKey(c) || charlie.friends.ContainsKey(a));
            world.RemoveFriend(b, a);
            Assert.Empty(alpha.friends);
            Assert.Empty(bravo.friends);
        }

        [Fact]
        public void GiftPackWaitsItsTimeAndANewDayCountsAgain()
        {
            World world = New();
            Account alpha = Enter(world, "alpha1");
            var pack = world.giftPacks.GetPacks(0);
            Assert.Null(world.OpenGiftPack(alpha));
            alpha.data.giftPack.lastGetTime -= pack.time;
            var got = world.OpenGiftPack(alpha);
            Assert.Equal(new[] { 1, 1 }, new[] { got.getDayCount, got.nextGiftPack });
            Assert.Equal(world.packs.GetItemByID(pack.packid).items[0].number, alpha.Items(1)[1]);
            Assert.Null(world.OpenGiftPack(alpha));

            Assert.False(world.NewGiftDay(alpha));
            alpha.giftDay--;
            Assert.True(world.NewGiftDay(alpha));
            Assert.Equal(new[] { 0, 0 }, new[] { alpha.data.giftPack.getDayCount, alpha.data.giftPack.nextGiftPack });
        }
    }
}
