/*
 * Tests the table classes by loading small tab-separated texts whose first line names the columns.
 * They check: value settings read by row id with fallbacks, area look-ups after Init, refresh rows
 * turned into daily, yearly and monthly schedules, and generic row parsing into typed items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Xunit;

namespace Game.Tests
{
    public class TableTests
    {
        /// <summary>
        /// Joins the lines with "\n"; the first line is the column header.
        /// </summary>
        static string Text(params string[] lines) { return string.Join("\n", lines); }

        [Fact]
        public void ValueTableReadsItsSettingsByRowId()
        {
            var values = new Value_Table();
            // Load still returns true when row 40 holds "x", which no number can be read from.
            Assert.True(values.Load(Text("id\tvalue\tdesc", "1\t8\tplayers", "5\t45\tnight", "20\t4\talive", "31\t2.5\twait", "40\tx\tbad")));

            Assert.Equal(8, values.game_max_player_1);
            Assert.Equal(45, values.night_max_time);
            Assert.Equal(12, values.battle_client_alive_timeout);
            // Row 31 is read as the float 2.5.
            Assert.Equal(2.5f, values.battle_waite_all_player_connect);
            // A missing or unreadable row keeps the fallback.
            Assert.Equal(12, values.game_max_player_2);
            Assert.Equal(5, values.MaxPlayerCountSpeek);
            // The indexer looks rows up by id and gives the raw value text, "45" for row 5.
            Assert.Equal("45", values[5].value);
        }

        [Fact]
        public void AreaTableAnswersItsLookUps()
        {
            var areas = new Area_Table();
            areas.Load(Text("id\tneedlevel\tisprison\troomid\tdefaultlevel",
                "0\t0\t-1\t1\t0",
                "1\t10\t5\t2\t5",
                "2\t20\t3\t3\t10"));
            // Init runs after Load and before the look-ups.
            areas.Init(TableInitType.Client);

            Assert.Equal(3, areas.SafetyCount);
            // Row 1's roomid is 2.
            Assert.Equal(2, areas.GetSafetyArea(1).roomid);
            Assert.Equal(2, areas.GetLegalAreaId(12, 0));
            Assert.Equal(1, areas.GetLegalAreaId(12, 3));
            Assert.Equal(0, areas.GetLegalAreaId(12, 9));
            Assert.Equal(0, areas.GetLegalAreaId(4, 0));
            Assert.True(areas.isLegalAreaId(1, 10, 5));
            Assert.False(areas.isLegalAreaId(1, 11, 0));
            Assert.False(areas.isLegalAreaId(7, 0, 0));
        }

        [Fact]
        public void RefreshTableBuildsCycleMonthAndDaySchedules()
        {
            var refresh = new Refresh_Table();
            refresh.Load(Text("ID\ty\tm\td\th\tmn\ts\tcycle",
                "26\t2016\t1\t1\t4\t0\t0\t86400",
                "27\t-1\t3\t1\t0\t0\t0\t0",
                "28\t-1\t-1\t15\t0\t0\t0\t0",
                "29\t2016\t1\t1\t0\t0\t0\t0"));

            // Rows 26 to 28 become loop items; row 29 has a fixed date with no -1 field and no
            // cycle, so LoopItemMap finds nothing for it.
            Assert.Equal(3, refresh.m_LoopItems.Count);
            Assert.Null(refresh.LoopItemMap(29));
            var daily = refresh.LoopItemMap((int)Refresh_Table.eRefreshType.EveryDayFourClick);
            Func<int, int, int, Refresh_Table.TimeInfo> at = (d, h, m) => new Refresh_Table.TimeInfo(new DateTime(2024, 5, d, h, m, 0));
            // Row 26 starts at 4:00 with a cycle of 86400 seconds (one day). So 3:00 on the 2nd
            // and 5:00 on the 1st share the cycle that began at 4:00 on the 1st.
            Assert.True(daily.IsSameCycle(at(2, 3, 0), at(1, 5, 0)));
            // 4:00 opens a new cycle, so it and 3:59 the same day differ.
            Assert.False(daily.IsSameCycle(at(2, 4, 0), at(2, 3, 59)));
            // At 10:00 on the 2nd the current cycle began at 4:00 that day.
            Assert.Equal(new DateTime(2024, 5, 2, 4, 0, 0), daily.GetStartTime(at(2, 10, 0), 0).now);

            var yearly = refresh.LoopItemMap(27);
            // Row 27 (year -1, March 1) repeats yearly; from 1 December 2023 to 2 May 2024 one
            // March 1 passes.
            Assert.Equal(1, yearly.GetCycleCount(at(2, 0, 0), new Refresh_Table.TimeInfo(new DateTime(2023, 12, 1))));
            Assert.Equal(new DateTime(2024, 3, 1), yearly.GetStartTime(at(2, 0, 0), 0).now);
            var monthly = refresh.LoopItemMap(28);
            // Row 28 (only day 15 set) repeats monthly, so on 2 May the last start is 15 April.
            Assert.Equal(new DateTime(2024, 4, 15), monthly.GetStartTime(at(2, 0, 0), 0).now);
            // From the 14th to the 15th one start is crossed.
            Assert.Equal(1, monthly.GetCycleCount(at(15, 0, 0), at(14, 0, 0)));
        }

        [Fact]
        public void TableReadsRowsFromText()
        {
            var players = new _Table<Player_TableItem>();
            // The text starts with a byte-order mark, uses "\r\n" line ends and has a blank row;
            // two rows still load, in text order.
            players.Load("\uFEFFid\tnameid\ticon\tskillid1\tskillid2\tskillid3\r\n" +
                "3\t30\twolf.png\t7\t\t9\r\n" +
                "\r\n" +
                "1\t10\t\t\t\t\r\n");

            Assert.Equal(2, players.itemCount);
            Assert.Equal(new[] { 3, 1 }, players.items.Select(p => p.id));
            var wolf = players.GetItemByID(3);
            Assert.Equal(30, wolf.nameid);
            Assert.Equal("wolf.png", wolf.icon);
            // Blank or absent skill columns read as 0, so the skill array has four entries: 7, 0,
            // 9, 0.
            Assert.Equal(new[] { 7, 0, 9, 0 }, wolf.skills);
            Assert.Equal("", players[1].icon);
            Assert.Null(players.GetItemByID(2));
            // GetItemByID gives null for a missing id, while the indexer throws
            // KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => players[2]);

            // The table is made with a dictionary passed to its constructor.
            var packs = new _Table<Packs_TableItem>(new Dictionary<int, Packs_TableItem>());
            packs.Load(Text("id\tprops1\tnumber1\tprops6", "5\t101\t2\t106"));
            // Only props1 and props6 are in the text; the props columns in between read as 0.
            Assert.Equal(new[] { 101, 0, 0, 0, 0, 106 }, packs[5].items.Select(i => i.props));
            Assert.Equal(2, packs[5].items[0].number);

            // Rows keyed by an "ID" column and rows added in code.
            var names = new _Table<Refresh_s_TableItem>();
            names.Load(Text("ID\tname", "4\tdawn"));
            // AddData adds a row from code, which is found by its m_id 9 alongside the loaded
            // rows.
            names.AddData(new Refresh_s_TableItem { m_id = 9, m_name = "dusk" });
            Assert.Equal("dawn", names[4].m_name);
            Assert.Equal("dusk", names.GetItemByID(9).m_name);
        }
    }
}
