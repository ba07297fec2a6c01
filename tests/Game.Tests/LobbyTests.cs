/*
 * The lobby's screens run from the client against the servers' stand-in: the header, the area
 * list and its choice, the announcements, the daily gift packs with their timer and count, the
 * settings and the guide.
 */
using System.IO;
using System.Linq;
using Game.Data;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Joins the "net" collection, whose definition turns off parallel runs. These tests therefore
    /// never overlap the network tests or one another while they drive the single client held in
    /// ClientHarness's static state.
    /// </summary>
    [Collection("net")]
    public class LobbyTests
    {
        /// <summary>
        /// Reads the shown text of a view's field. The field may hold a Text itself or any
        /// Component whose GameObject carries one; any other value ends the test with an exception
        /// from the cast or the null lookup.
        /// </summary>
        internal static string Text(object view, string field)
        {
            object o = ClientHarness.Field(view, field);
            return (o as Text ?? ((Component)o).GetComponent<Text>()).text;
        }

        /// <summary>
        /// The field must hold a GameObject, and only its own active flag is read, so a hidden
        /// parent is not seen here.
        /// </summary>
        static bool Active(object view, string field)
        {
            return ((GameObject)ClientHarness.Field(view, field)).activeSelf;
        }

        // Runs the job against a fresh server and client in the lobby, and stops both.
        internal static void InLobby(string args, string name, System.Action job)
        {
            // The client is stopped in the finally before the using disposes the server. That
            // order holds even when the job's assertions throw.
            using (var server = new ServerProcess(args))
            {
                try
                {
                    ClientHarness.EnterLobby(server, name);
                    job();
                }
                finally
                {
                    ClientHarness.Stop();
                }
            }
        }

        // Waits until the window has left the open windows, as a closed one does a frame later.
        internal static void Gone(string name)
        {
            // Polls the open windows by name, so callers wait for the close rather than catching
            // the window while it is still in the list.
            ClientHarness.Until(() => UIMgr.singleton.Find(name) == null);
        }

        /// <summary>
        /// Looked up on each access rather than kept, so every use sees the main screen the harness
        /// currently holds.
        /// </summary>
        static MainUI Main { get { return ClientHarness.Screen<MainUI>("MainUI"); } }

        [Fact]
        public void HeaderShowsThePlayerAndThePassportPlayersActivity()
        {
            // The activity window given here spans the present, so the activity anchor is expected
            // to appear once the lobby is up.
            using (var server = new ServerProcess("-activityStart 2020-01-01 -activityEnd 2100-01-01"))
            {
                try
                {
                    // Started directly rather than through InLobby, because this test reaches the
                    // lobby by the passport login screens instead of EnterLobby.
                    ClientHarness.Start(PlatformTests.Config(server, false));
                    ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk").OnClickDrabeViaLogin();
                    var passport = ClientHarness.WaitScreen<HuJiaoPwdLoginUI>("HuJiaoPwdLogin");
                    PlatformTests.Type(passport, "txtMobile", "13800138000");
                    PlatformTests.Type(passport, "txtPassward", "123456");
                    passport.OnClickMobileLogin();
                    // The name given here is the one the header's name text must show, next to
                    // level 1.
                    ClientHarness.Enter("Header");
                    Assert.Equal(new[] { "Header", "1" }, new[] { Text(Main, "txtName"), Text(Main, "txtLv") });
                    // Level 1 takes three wins (Rolelevel), none yet.
                    Assert.Equal(new[] { false, false, false }, Main.GetComponentsInChildren<ExpIcon>().Select(e => e.star.activeSelf));
                    // Polls because the gift countdown is filled in after entry; a text starting
                    // with "00:" means a timer is shown.
                    ClientHarness.Until(() => Text(Main, "txtGiftTime").StartsWith("00:"));
                    Assert.False(Active(Main, "objFriendMsg"));
                    // Polled, not asserted at once, because the activity marker only turns on
                    // after the server's activity data arrives.
                    ClientHarness.Until(() => Active(Main, "AnchorActivity"));
                }
                finally
                {
                    ClientHarness.Stop();
                }
            }
        }

        [Fact]
        public void AreasAreListedUnderTheirTitleWithTheirLevelAndAChoiceMovesThePlayer()
        {
            // Three room specs and the area levels 1, 1 and 3 give three areas. The third needs
            // level 3, which a new player lacks, so only the first two read as enterable.
            InLobby("-rooms 3;3;1;1;1;0,4;4;1;1;1;1,4;4;1;1;1;1 -areaLevels 1,1,3", "Walker", () =>
            {
                Main.OnSelectAreaClick();
                var ui = ClientHarness.WaitScreen<AreaUI>("AreaUI");
                // The section header item carries the title above the area rows.
                Assert.Equal("Standard", Text(ui.GetComponentInChildren<AreaItemSpac>(), "txtName"));
                var areas = ui.GetComponentsInChildren<global::AreaItem>();
                Assert.Equal(new[] { "9 players", "12 players", "12 players" }, areas.Select(a => Text(a, "txtName")));
                Assert.Equal(new[] { "可进入", "可进入", "3级开放" }, areas.Select(a => Text(a, "txtStage")));
                // Until one is chosen, the player is in the last area its level has reached.
                Assert.Equal(new[] { false, true, false }, areas.Select(a => Active(a, "enableObj")));

                // Choosing an area marks the player's area as set by hand, which replaces the
                // level-based default shown before.
                areas[0].OnClickItem();
                // Waits for the closing window to leave. Otherwise the next WaitScreen could
                // return the old one.
                Gone("AreaUI");
                Assert.True(Player.Me.data.manual);
                // Reopened so the highlight is read from a fresh list built after the choice.
                Main.OnSelectAreaClick();
                areas = ClientHarness.WaitScreen<AreaUI>("AreaUI").GetComponentsInChildren<global::AreaItem>();
                Assert.Equal(new[] { true, false, false }, areas.Select(a => Active(a, "enableObj")));
            });
        }

        [Fact]
        public void AnnouncementsShowTheServersNoticesOnEntryAndFromTheLobby()
        {
            // Notices are separated by commas, and each one is a title and a body split by "|".
            InLobby("-notices \"Maintenance|Tonight at ten,Events|Double gifts\"", "Reader", () =>
            {
                // The announcements open by themselves on entry, so the test waits for them before
                // touching the lobby.
                var ui = ClientHarness.WaitScreen<AnnouncementUI>("AnnouncementUI");
                ui.OnCloseClick();
                Gone("AnnouncementUI");
                Main.OnAnnouncementClick();
                ui = ClientHarness.WaitScreen<AnnouncementUI>("AnnouncementUI");
                // The entry rows are the panel's children, in the order the server sent the
                // notices.
                var entries = ui.parentPanel.Cast<Transform>().ToList();
                Assert.Equal(new[] { "Maintenance", "Events" }, entries.Select(e => e.Find("timu").GetComponent<Text>().text));
                Assert.Equal("Double gifts", entries[1].Find("neirong").GetComponent<TextPic>().text);
                // The events tab lists only events; the server's notices are all general ones.
                ui.OnWondEventClick();
                // A fixed wait rather than a poll, since an empty panel is also the state before
                // the tab's list is drawn.
                ClientHarness.Wait(0.1f);
                Assert.Equal(0, ui.parentPanel.childCount);
            });
        }

        [Fact]
        public void GiftPackOpensOnceItsTimeHasPassedAndGivesItsItems()
        {
            // A unique folder per run, so leftover or concurrent runs do not share table files.
            string dir = Path.Combine(Path.GetTempPath(), "packs-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Tab-separated tables with a header row: three packs with ids 0 to 2, each with wait
            // 0, and the pack ids 1, 2 and 1. The server is given their paths without the .txt
            // suffix.
            File.WriteAllText(Path.Combine(dir, "giftpack.txt"), "id\ttime\tpackid\n0\t0\t1\n1\t0\t2\n2\t0\t1");
            File.WriteAllText(Path.Combine(dir, "value.txt"), "id\tvalue\n63\t2");
            InLobby("-giftPackTable " + Path.Combine(dir, "giftpack") + " -valueTable " + Path.Combine(dir, "value"), "Giver", () =>
            {
                // The shipped first pack waits a minute: the lobby counts down and the button is off.
                ClientHarness.Until(() => Text(Main, "txtGiftTime").StartsWith("00:"));
                Main.OnClickGift();
                var ui = ClientHarness.WaitScreen<GiftUI>("GiftUI");
                // While the countdown runs, the get button stays off.
                Assert.False(((Button)ClientHarness.Field(ui, "btnGet")).interactable);
                Assert.Equal("5", ui.GetComponentInChildren<GiftItem>().Num.text);
                ui.Close();
                Gone("GiftUI");

                // Zeroes the client's own wait for the first pack, so the lobby treats it as
                // ready. The server's table already has wait 0.
                TableMgr.singleton.giftpack_table.GetPacks(0).time = 0;
                Main.OnClickGift();
                ui = ClientHarness.WaitScreen<GiftUI>("GiftUI");
                ui.OnClickGet();
                // The count rises only once the server confirms the pack, and the next pack index
                // moves from 0 to 1.
                ClientHarness.Until(() => Player.Me.data.giftPack.getDayCount == 1);
                Assert.Equal(1, Player.Me.data.giftPack.nextGiftPack);
                ClientHarness.Until(() => ClientHarness.Screen<TipUI>("TipUI") != null);
                Assert.Equal("获得玫瑰 x5", ClientHarness.Screen<TipUI>("TipUI").rootTrans.GetComponentInChildren<TipItem>().text.text);
                // After a successful get, the gift window closes itself.
                Assert.Null(ClientHarness.Screen<GiftUI>("GiftUI"));

                // The packs come in table order up to the day's count: the second is the last today.
                TableMgr.singleton.giftpack_table.GetPacks(1).time = 0;
                // Raises the client's daily limit to 2. After the second get, the count reaches 2,
                // next becomes -1 and the gift button hides.
                TableMgr.singleton.values.get_gift_pack_day_count = 2;
                Main.OnClickGift();
                ClientHarness.WaitScreen<GiftUI>("GiftUI").OnClickGet();
                ClientHarness.Until(() => !Active(Main, "objGift"));
                Assert.Equal(new[] { 2, -1 }, new[] { Player.Me.data.giftPack.getDayCount, Player.Me.data.giftPack.nextGiftPack });
            });
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SettingsSwitchTheAudioAndTheGameModeTheServerKeeps()
        {
            // Empty arguments run the server with its defaults.
            InLobby("", "Setter", () =>
            {
                Main.OnSystemClick();
                var ui = ClientHarness.WaitScreen<SystemSetUI>("SystemSetUI");
                Assert.Equal(1f, ui.SoundSlider.value);
                // Clicking sound switches it off: the slider drops from 1 to 0 and the game's
                // audio flag turns off.
                ui.OnClickSound();
                Assert.Equal(0f, ui.SoundSlider.value);
                Assert.False(GameMain.singleton.audioOpen);

                Assert.False(ui.VideoMode.interactable);
                // Choosing mode 2 swaps which of the two mode buttons is disabled.
                ui.OnModeClick(2);
                Assert.True(ui.VideoMode.interactable && !ui.AudioMode.interactable);
                ChatPlayerInfo info = null;
                // Reads the player info back from the server to show that game mode 2 was stored
                // there and not only on screen.
                Player.Me.SendR("GetPlayerInfo").OnResult = r => info = (ChatPlayerInfo)r;
                ClientHarness.Until(() => info != null);
                Assert.Equal(2, info.info.game_mode);
            });
        }

        [Fact]
        public void GuidePagesShowTheirGroupsAndCardsFromTheGuideTable()
        {
            InLobby("", "Learner", () =>
            {
                Main.OnStudyClick();
                var ui = ClientHarness.WaitScreen<StudyUI>("StudyUI");
                // Opening the character page hides the guide's front panel.
                ui.OnCharacterClick();
                Assert.False(ui.originPanel.activeSelf);
                var groups = ui.characterPanel.GetComponent<StudyShow>().parentPanel.transform.GetComponentsInChildren<CharacterShow>();
                Assert.Equal(new[] { "好人阵营", "狼人阵营" }, groups.Select(g => g.CharacterTypeTxt.text));
                // The first group lists its five cards in the guide table's order.
                Assert.Equal(new[] { "村民", "预言家", "女巫", "猎人", "守卫" }, groups[0].parentPanel.transform.Cast<Transform>().Select(c => c.Find("TitleTxt").GetComponent<Text>().text));

                // Closing the character page brings the front panel back and leaves the judge page
                // hidden.
                ui.characterPanel.GetComponent<StudyShow>().OnCloseClick();
                Assert.True(ui.originPanel.activeSelf);
                Assert.False(ui.judgePanel.activeSelf);
                // A second open reuses the judge page's cards after the hidden template.
                for (int i = 0; i < 2; i++)
                {
                    ui.OnJudgeClick();
                    var judge = ui.judgePanel.GetComponent<StudyShow>().parentPanel.transform.GetComponentInChildren<OtherStudyShow>();
                    Assert.Equal("胜负判定", judge.CharacterTypeTxt.text);
                    // The first child is the hidden template with empty text, followed by two
                    // cards. A second open that added new cards would give more entries and fail
                    // this equality.
                    Assert.Equal(new[] { "", "所有狼人出局", "所有村民出局，或所有神职出局" }, judge.parentPanel.transform.Cast<Transform>().Select(c => c.Find("DecTxt").GetComponent<Text>().text));
                    Assert.False(judge.parentPanel.transform.GetChild(0).gameObject.activeSelf);
                    ui.judgePanel.GetComponent<StudyShow>().OnCloseClick();
                }
            });
        }
    }
}
