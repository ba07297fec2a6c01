/*
 * The social screens run from the client against the servers' stand-in, the other players being
 * protocol clients: friends (requests, agree, the limit, ignore, remove, search), streamers
 * (support, the refusal for a listed one, joining the room), the profile (rename, head icon) and
 * the rankings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Game.Data;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Raw = Game.Tests.RawClient;

namespace Game.Tests
{
    /// <summary>
    /// Putting this class in the xUnit collection "net" stops its tests from running in parallel
    /// with other classes in that collection. Each test starts its own server process and drives
    /// the static ClientHarness.
    /// </summary>
    [Collection("net")]
    public class SocialTests
    {
        /// <summary>
        /// Every client made by Other is added here, so Until pumps its connection and Run disposes
        /// it. xUnit makes a new class instance for each test, so the list starts empty every time.
        /// </summary>
        readonly List<Raw> others = new List<Raw>();

        // Another player: a protocol client logged in with its own account, entered under name.
        Raw Other(ServerProcess server, string account, string name)
        {
            // IncludeFields makes System.Text.Json also write and read public fields, which it
            // skips by default. The same options are used for the request and the reply.
            var options = new JsonSerializerOptions { IncludeFields = true };
            var arg = new GameToLoginDataV2 { config = new List<KVInfo> { new KVInfo { key = "account", v = account } }, systemType = "PC" };
            // The serialized request is escaped into the arg query parameter of a GET to the
            // server's login port.
            string url = string.Format("http://127.0.0.1:{0}/api/Login_V2?arg={1}", server.loginPort, Uri.EscapeDataString(JsonSerializer.Serialize(arg, options)));
            // Result blocks until the HTTP reply arrives. The port, account and check it carries
            // are what the game connection below needs.
            var data = JsonSerializer.Deserialize<LoginData_V1>(new HttpClient().GetStringAsync(url).Result, options);
            var raw = Raw.Connect(data.port);
            // The client is registered before any waiting, so Until updates its connection from
            // the start.
            others.Add(raw);
            // Verify is only sent from the onConnected handler, which means after the connection
            // is up, using the account and check from the login reply.
            raw.net.onConnected += n => raw.login.PostSend("Verify", data.account, data.check, 0, new DevicesData());
            // The server must ask for player creation, so the account has to be new to this server
            // process.
            Until(() => raw.Last("RequestCreatePlayer") != null);
            raw.login.PostSend("CreatePlayer", name, "", 1);
            Until(() => raw.Last("EnterGame") != null);
            // The guid is taken from the first argument of EnterGame; the tests use it as a
            // friend-request target and lookup key.
            raw.guid = ((PlayerAsyncData)raw.Last("EnterGame")[0]).baseInfo.guid;
            return raw;
        }

        // Runs the client's frames and the other players' connections until done holds.
        void Until(Func<bool> done)
        {
            // Before each check of done, every other player's connection is updated with the
            // client's current time, so their replies are read while the client runs its frames.
            ClientHarness.Until(() =>
            {
                others.ForEach(o => o.net.Update(TimeMgr.singleton.curTime));
                return done();
            });
        }

        /// <summary>
        /// Sends a request from the client's own player and waits for its reply. Because the wait
        /// ends on result != null, the reply must be a non-null object.
        /// </summary>
        object Ask(string name, params object[] args)
        {
            object result = null;
            Player.Me.SendR(name, args).OnResult = r => result = r;
            Until(() => result != null);
            return result;
        }

        // Enters the lobby as a new player (whose device keeps the given account, if any) and runs
        // the job; the anchors' pictures are asked of the stand-in's storage.
        void Run(string args, string account, string name, Action<ServerProcess> job)
        {
            using (var server = new ServerProcess(args))
            {
                try
                {
                    // The client config gets an AnchorIconUrl element inserted before the closing
                    // </Config> tag, pointing at /anchor/ on the login port.
                    ClientHarness.Start(ClientHarness.PcConfig(server).Replace("</Config>",
                        string.Format("<AnchorIconUrl>http://127.0.0.1:{0}/anchor/</AnchorIconUrl></Config>", server.loginPort)));
                    // The account is only written to PlayerPrefs when one is given, and before the
                    // login screen is used.
                    if (account != null)
                        PlayerPrefs.SetString("account", account);
                    var login = ClientHarness.WaitScreen<LoginUI>("LoginUI");
                    // Entering the game is only clicked once the client has its login data.
                    ClientHarness.Until(() => GameMain.singleton.loginData != null);
                    login.OnEnterGameClick();
                    // Every test registers a new player here, so the name given must not already
                    // be taken on the fresh server.
                    var register = ClientHarness.WaitScreen<RegisterUI>("RegisterUI");
                    ((InputField)ClientHarness.Field(register, "inputName")).text = name;
                    register.OnOkClick();
                    ClientHarness.WaitScreen<MainUI>("MainUI");
                    // The job only runs once the main screen is shown.
                    job(server);
                }
                finally
                {
                    // This runs even when the job fails an assertion. The other clients are
                    // disposed and the harness stopped before the using block disposes the server.
                    others.ForEach(o => o.net.Dispose());
                    ClientHarness.Stop();
                }
            }
        }

        /// <summary>
        /// The main screen is looked up on every use rather than kept.
        /// </summary>
        static MainUI Main { get { return ClientHarness.Screen<MainUI>("MainUI"); } }

        static FriendItem Row(FriendUI ui, int tab, string name)
        {
            // Finds the one row in the tab's list whose name text starts with the name plus a
            // space; "Bravo" matches "Bravo …" but not "Bravos". Single throws when no row or more
            // than one row matches.
            return ui.content_list[tab].GetComponentsInChildren<FriendItem>().Single(r => r.Name.text.StartsWith(name + " "));
        }

        [Fact]
        public void FriendRequestsAreAgreedUpToTheLimitOrIgnoredFriendsRemovedAndPlayersFoundAndAsked()
        {
            // A new temp directory per run keeps its value table apart from other runs.
            string dir = Path.Combine(Path.GetTempPath(), "friends-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // A tab-separated value table with the header id/value and a single row, id 42 set to
            // 1.
            File.WriteAllText(Path.Combine(dir, "value.txt"), "id\tvalue\n42\t1");
            // The path passed to the server leaves out the .txt extension the file was written
            // with.
            Run("-valueTable " + Path.Combine(dir, "value"), null, "Keeper", server =>
            {
                Guid me = Player.Me.guid;
                Raw bravo = Other(server, "b", "Bravo"), charlie = Other(server, "c", "Charlie");
                // Both other players send a friend request to the client's player over their
                // friend channel.
                bravo.Tunnel(bravo.friend, "ApplyFriend", bravo.guid, me);
                charlie.Tunnel(charlie.friend, "ApplyFriend", charlie.guid, me);
                Until(() => Player.Me.friend_Receive_Apply.Count == 2);
                // The main screen's message count shows the two pending requests.
                Assert.Equal("2", LobbyTests.Text(Main, "txtMsgCount"));

                Main.OnFriendClick();
                var ui = ClientHarness.WaitScreen<FriendUI>("FriendUI");
                // With no friends yet, the count reads "online friends 0/0".
                Until(() => ui.friend_count.text == "在线好友 0/0");
                // Tab 1 lists the received requests, which have accept and refuse buttons.
                ui.OnFriendBtnClick(1);
                Row(ui, 1, "Bravo").OnAcceptBtnClick();
                Until(() => Player.Me.friendDic.ContainsKey(bravo.guid));
                // Bravo is told of the new friendship with state IsFriend.
                Assert.Equal(FriendApplyState.IsFriend, ((FriendInfo)bravo.Last("AddPlayerToFriend")[0]).state);
                // One friend is the limit: another request can't be agreed, only ignored.
                Row(ui, 1, "Charlie").OnAcceptBtnClick();
                // Waits for tip 50085 to be shown.
                Until(() => BattleTests.Tipped(50085));
                Row(ui, 1, "Charlie").OnRefuseBtnClick();
                // The wait covers both sides: the client's request list empties and Charlie is
                // sent DeleteApplyFriend.
                Until(() => Player.Me.friend_Receive_Apply.Count == 0 && charlie.Last("DeleteApplyFriend") != null);
                // Charlie never received AddPlayerToFriend, so the refused request made no
                // friendship.
                Assert.Null(charlie.Last("AddPlayerToFriend"));

                ui.OnFriendBtnClick(0);
                Until(() => ui.content_list[0].GetComponentsInChildren<FriendItem>().Length == 1);
                // Bravo's connection is still open, so its row shows as online and the count reads
                // 1/1.
                Assert.True(Row(ui, 0, "Bravo").Online.activeSelf);
                Assert.Equal("在线好友 1/1", ui.friend_count.text);
                Row(ui, 0, "Bravo").OnInfoBtnClick();
                var info = ClientHarness.WaitScreen<PlayerInfoUI>("PlayerInfoUI");
                // The delete button only shows on a friend's profile.
                Assert.True(info.delFriendBtn.activeSelf);
                info.OnDelClick();
                Until(() => Player.Me.friendDic.Count == 0 && bravo.Last("ReturnRemoveFriend") != null);

                // Search: a random pick of those not yet friends, then by id; asking one.
                ui.OnFriendBtnClick(2);
                // Tab 2 holds two rows, Bravo and Charlie, since neither is a friend after the
                // removal.
                Until(() => ui.content_list[2].GetComponentsInChildren<FriendItem>().Length == 2);
                var picked = Row(ui, 2, "Charlie");
                ui.search_input.text = "#" + ((PlayerAsyncData)charlie.Last("EnterGame")[0]).baseInfo.user_id;
                ui.OnSearchClick();
                // !picked uses Unity's object test, which is false once the old row is destroyed.
                // Waiting for this makes the Row lookup below find the search result, not the
                // earlier random pick.
                Until(() => ui.content_list[2].GetComponentsInChildren<FriendItem>().Length == 1 && !picked);
                Row(ui, 2, "Charlie").OnAddBtnClick();
                // Asking is seen on both sides: Charlie receives the request and the client
                // records it in friend_Apply.
                Until(() => charlie.Last("AddReceiveApplyFriend") != null && Player.Me.friend_Apply.ContainsKey(charlie.guid));
                ui.search_input.text = "Nobody";
                ui.OnSearchClick();
                // A search name that matches no player opens a message box with NotFindPlayerTip.
                Assert.Equal(MSGTipID.NotFindPlayerTip, ClientHarness.WaitScreen<MessageBox>("MessageBox").msgId);
            });
            Directory.Delete(dir, true);
        }

        [Fact]
        public void StreamerIsSupportedOnceAfterConfirmingAndItsRoomJoined()
        {
            // The server lists account "star" as the streamer and shows the activity text in the
            // panel.
            Run("-anchors star -activity \"Support your streamer\"", null, "Follower", server =>
            {
                // Logging in with account "star" makes this player the listed streamer.
                Raw star = Other(server, "star", "Starlet");
                Main.OnAnchoClick();
                var ui = ClientHarness.WaitScreen<AnchorUI>("AnchorUI");
                Assert.Equal("Support your streamer", ui.desc.text);
                var row = ui.m_contentParent.GetComponentInChildren<AnchorItemUI>();
                Assert.Equal("Starlet", row.anchor_name.text);
                // binding is active until the player has supported.
                Assert.True(row.binding.activeSelf);
                row.support();
                var box = ClientHarness.WaitScreen<MessageBox>("MessageBox");
                // Support first asks for confirmation in message box btn_text_42; nothing changes
                // until OK.
                Assert.Equal((int)Tables.MessageBoxType.btn_text_42, box.msgId);
                box.OnOKClick();
                Until(() => !row.binding.activeSelf);

                // Opened again, the rows start supported and the streamer counts the support; a
                // streamer waiting in a room can be joined there.
                star.player.PostSend("CreateRoom", 1);
                // The streamer is only in a room once it has received EnterBattleScene.
                Until(() => star.Last("EnterBattleScene") != null);
                ui.Close();
                // The closed panel must be gone before reopening, or WaitScreen could return the
                // old one.
                LobbyTests.Gone("AnchorUI");
                Main.OnAnchoClick();
                ui = ClientHarness.WaitScreen<AnchorUI>("AnchorUI");
                Assert.True(ui.HaveSupport);
                Assert.Equal(1, ui.anchorList.Single().supportCount);
                // The server reports one support and the state Confirming for the streamer.
                Assert.Equal((int)eAnchorState.Confirming, ui.anchorList.Single().state);
                // The reopened panel builds new rows, so the wait is for the new row's binding to
                // hide.
                Until(() => !ui.m_contentParent.GetComponentInChildren<AnchorItemUI>().binding.activeSelf);
                ui.m_contentParent.GetComponentInChildren<AnchorItemUI>().enterGame();
                Until(() => ClientHarness.Screen<BattleMainUI>("BattleMainUI") != null);
            });
        }

        [Fact]
        public void ListedStreamerCannotSupport()
        {
            // The device account "me" is itself listed, so the client's player is one of the two
            // streamers.
            Run("-anchors me,star", "me", "Streamer", server =>
            {
                Other(server, "star", "Starlet");
                Main.OnAnchoClick();
                var ui = ClientHarness.WaitScreen<AnchorUI>("AnchorUI");
                Assert.Equal(2, ui.anchorList.Count);
                ui.m_contentParent.GetComponentsInChildren<AnchorItemUI>().Single(r => r.anchor_name.text == "Starlet").support();
                var box = ClientHarness.WaitScreen<MessageBox>("MessageBox");
                // Trying to support another streamer gets message box btn_text_43 instead of the
                // confirmation.
                Assert.Equal((int)Tables.MessageBoxType.btn_text_43, box.msgId);
                box.OnOKClick();
                // After OK the server's GetPlayerDrabeViaInfo reply is an empty Guid list.
                Assert.Empty((List<Guid>)Ask("GetPlayerDrabeViaInfo"));
            });
        }

        [Fact]
        public void ProfileShowsThePlayerRenamesItWithinTheNameRulesAndSetsAHeadIcon()
        {
            Run("", null, "Profiler", server =>
            {
                // Bravo's player exists only so that its name is already taken.
                Other(server, "b", "Bravo");
                Main.OnPlayerInfoClick();
                var ui = ClientHarness.WaitScreen<PlayerInfoUI>("PlayerInfoUI");
                // A fresh player's profile shows its name, its user_id and "0%".
                Assert.Equal(new[] { "Profiler", Player.Me.baseInfo.user_id.ToString(), "0%" }, new[] { ui.playerNameTxt.text, ui.playerIdTxt.text, ui.shenglvTxt.text });
                // On the player's own profile the rename button shows and add-friend is hidden.
                Assert.True(ui.change_name_btn.activeSelf && !ui.addFriendBtn.activeSelf);
                // The panel has one child per Player_Table row.
                Assert.Equal(TableMgr.singleton._Player_Table.itemCount, ui.zheyezhanjiPanel.childCount);

                ui.OnClickChangeName();
                // Each name maps to the tip it should get: "abc" gets the length tip, "官方的人" the
                // sensitive-word tip, and the player's own current name and Bravo's name the
                // name-taken tip.
                var refused = new Dictionary<string, string> { { "abc", "名字长度不符合要求" }, { "官方的人", "名字包含敏感词" }, { "Profiler", "名字已被使用" }, { "Bravo", "名字已被使用" } };
                foreach (var name in refused)
                {
                    // Clearing the tip first makes the wait below end on this attempt's tip, not
                    // the previous one.
                    ui.txtTip.text = "";
                    ui.name_input.text = name.Key;
                    ui.OnChangeNameConfirm();
                    Until(() => ui.txtTip.text != "");
                    Assert.Equal(name.Value, ui.txtTip.text);
                }
                // The surrounding spaces are dropped; the name becomes "Renamed".
                ui.name_input.text = " Renamed ";
                ui.OnChangeNameConfirm();
                Until(() => Player.Me.baseInfo.name == "Renamed");
                Assert.Equal(new[] { "Renamed", "Renamed" }, new[] { ui.playerNameTxt.text, LobbyTests.Text(Main, "txtName") });
                // A successful rename closes the rename panel.
                Assert.False(ui.change_name_ui.activeSelf);

                ui.OnClickChangeIcon();
                var head = ClientHarness.WaitScreen<ChoseHead>("chosehead");
                var icons = head.iconRoot.GetComponentsInChildren<PlayerIcon>();
                // The chooser shows one icon per headIcon table row.
                Assert.Equal(TableMgr.singleton._headIcon.itemCount, icons.Length);
                // OK stays disabled until an icon is picked.
                Assert.False(head.okButton.interactable);
                icons[2].OnClick();
                Assert.True(head.okButton.interactable && icons[2].Ready.activeSelf);
                head.OnOK();
                LobbyTests.Gone("chosehead");
                var info = (ChatPlayerInfo)Ask("GetPlayerInfo");
                // The server's GetPlayerInfo reply shows the third icon as icon_id 3, together
                // with the new name.
                Assert.Equal(new object[] { 3, "Renamed" }, new object[] { info.info.icon_id, info.info.name });
                Assert.Equal(3, Player.Me.baseInfo.icon_id);

                // The view holds the new name, so the first one may be taken back in it.
                ui.OnClickChangeName();
                ui.name_input.text = "Profiler";
                ui.OnChangeNameConfirm();
                // The rename back to the first name is accepted.
                Until(() => Player.Me.baseInfo.name == "Profiler");
            });
        }

        [Fact]
        public void RankingsShowTheServersListsAndThePlayersOwnPlace()
        {
            Run("", null, "Ranker", server =>
            {
                Main.OnRankingClick();
                var ui = ClientHarness.WaitScreen<RankingsUI>("rankingsUI");
                // The player's own row is filled in once its name shows.
                Until(() => ui.my_ranking.Name.text == "Ranker");
                // A player on a fresh server shows "not ranked" and no list rows.
                Assert.Equal("未上榜", ui.my_ranking.Ranking.text);
                Assert.Empty(ui.content.GetComponentsInChildren<RankingWinsItem>());
                ui.OnBtnListClick((int)BtnType.NumberRanking);
                // Switching to NumberRanking shows "0 wins" for the player.
                Until(() => ui.my_ranking.Wins.text == "0胜");

                Main.OnBattleDataClick();
                var data = ClientHarness.WaitScreen<DatasRankingUI>("DatasRankingUI");
                // The battle-data screen starts with four items.
                Until(() => data.content.GetComponentsInChildren<DataRankingItem>().Length == 4);
                data.content.GetComponentsInChildren<DataRankingItem>()[0].OnClick();
                var small = ClientHarness.WaitScreen<RankingSamllUI>("RankingSamllUI");
                Until(() => small.my_ranking.Name.text == "Ranker");
                // The small ranking opened from the first item shows "not ranked" and a score of
                // 0.
                Assert.Equal(new[] { "未上榜", "0" }, new[] { small.my_ranking.Ranking.text, small.my_ranking.Score.text });
                data.OnRoleBtnClick();
                // The role button switches the list to two items.
                Until(() => data.content.GetComponentsInChildren<DataRankingItem>().Length == 2);
            });
        }
    }
}
