/*
 * Battles against the servers' stand-in: the client (the test's player) and bots, raw protocol
 * clients on the game and battle interfaces, in one room of the battle server. The server runs with
 * small rooms (a villager, a wolf, a seer, a witch) and short stage times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Game.Battles.Datas;
using Game.Battles.Scenes;
using Game.Data;
using Game.Messages;
using Game.NetObject;
using Game.UI;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // A player as a raw client of the game server: records the calls the server makes on it (tunnel
    // answers go to their helper) and sends on a queue chained behind the connection as the
    // client's Player does.
    public class RawClient : DispatchProxy
    {
        /// <summary>
        /// Every call the server makes on any receiver proxy of this client is appended here, in
        /// arrival order, as its method name and arguments; Last and the tests read it, and the
        /// tests poll it for answers that have arrived.
        /// </summary>
        public List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();
        public ClientNet net;
        public IMessageSender login, player, friend;
        /// <summary>
        /// Matches tunnelled calls to their answers: Tunnel registers each outgoing call through
        /// MakeSend, and Invoke hands every incoming World answer to Result.
        /// </summary>
        public TranseSenderHelper tunnel;
        public Guid guid;
        /// <summary>
        /// Set by Receiver on each proxy it makes, so that calls arriving on the receiver
        /// interfaces land in the connecting client's list and tunnel helper; the client made in
        /// Connect leaves it unset, since nothing calls it.
        /// </summary>
        RawClient owner;

        /// <summary>
        /// Records the call on the owner, then treats any method whose name starts with "World" as
        /// a tunnel answer: the first argument must be a Guid and the second a SysBuffer, or the
        /// casts throw. Every call returns null.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args)
        {
            owner.calls.Add(new KeyValuePair<string, object[]>(method.Name, args));
            if (method.Name.StartsWith("World"))
                owner.tunnel.Result(null, (Guid)args[0], (SysBuffer)args[1]);
            return null;
        }

        /// <summary>
        /// Wires the whole game connection before opening it. Types come from the assembly of
        /// IPlayer. The raw connection carries the login interfaces and a service sender, and a
        /// send-and-receive queue chained behind it carries the player interfaces. The onConnected
        /// handler is attached before Connect is called.
        /// </summary>
        public static RawClient Connect(int port)
        {
            // DispatchProxy objects can only be made through Create, so the client itself is a
            // proxy for IDisposable that serves as the holder of the shared state.
            var c = (RawClient)Create<IDisposable, RawClient>();
            var types = new RemotingTypeCatchMgr();
            types.RegAssembly(typeof(IPlayer).Assembly);
            c.net = new ClientNet(new ArrayPool<byte>(2048), types, "game");
            c.net.AddReciver(typeof(NetInterface.IClientPlayerNet), c.Receiver<NetInterface.IClientPlayerNet>());
            c.login = c.net.AddSender(typeof(NetInterface.IServerPlayerNet));
            var service = c.net.AddSender(typeof(IServerService));
            // Each time the connection comes up, it asks for the "Player" service under a fresh
            // Guid with an empty option map.
            c.net.onConnected += n => service.PostSend("UseService", "Player", Guid.NewGuid(), new Dictionary<string, string>());
            var queue = new NetQueueBaseObject(new ArrayPool<byte>(2048), types, eNetQueueType.SendRecive);
            queue.AddReciver(typeof(IClientPlayer), c.Receiver<IClientPlayer>());
            // The player sender posts on the queue, not on the raw connection, so its messages go
            // the way the client's Player sends them.
            c.player = queue.AddSender(typeof(IPlayer));
            c.friend = queue.AddSender(typeof(IWorldFriendFromServer));
            c.tunnel = new TranseSenderHelper(types);
            // Chaining the queue as the connection's Next is what lets the queue's receiver and
            // senders use this connection.
            c.net.Next = queue;
            c.net.Connect("127.0.0.1", port);
            return c;
        }

        /// <summary>
        /// Makes a proxy for interface T whose calls are recorded on this client rather than on the
        /// proxy itself.
        /// </summary>
        object Receiver<T>()
        {
            object proxy = Create<T, RawClient>();
            ((RawClient)proxy).owner = this;
            return proxy;
        }

        /// <summary>
        /// Returns the arguments of the newest call with that name, or null if none has come.
        /// LastOrDefault yields a default pair whose Value is null, which is why the tests can poll
        /// it with != null.
        /// </summary>
        public object[] Last(string name)
        {
            return calls.LastOrDefault(c => c.Key == name).Value;
        }

        /// <summary>
        /// Builds the call with the target sender, lets the tunnel helper pack it into a guid and a
        /// buffer, and posts those as SendToWorldFriend through the player sender. The returned
        /// call is the one that Result completes when a World answer with that guid comes back
        /// through Invoke.
        /// </summary>
        public IAsyncCall Tunnel(IMessageSender to, string name, params object[] args)
        {
            var call = to.Make(name, args);
            var info = tunnel.MakeSend(call);
            player.PostSend("SendToWorldFriend", info.guid, info.buff);
            return call;
        }
    }

    // A player as a raw client: logs in on the game server, follows EnterBattleScene to the battle
    // server and records what both call on it.
    public class Bot : DispatchProxy
    {
        /// <summary>
        /// Every bot that Enter made since the last Stop. Pump updates their connections, and Stop
        /// disposes them and clears the list. Join also names bots from its count, so three bots
        /// joining with the list empty become "bot 2", "bot 3" and "bot 4".
        /// </summary>
        public static List<Bot> all = new List<Bot>();
        public RawClient game;
        public ClientNet battle;
        public NetQueueBaseObject queue;
        /// <summary>
        /// verify is sent on the raw battle connection. player goes through the queue, which is
        /// only chained behind the connection after ReLogin.
        /// </summary>
        public IMessageSender verify, player;
        public List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();
        // An idle bot passes on what it is asked (-1) and votes for vote; a bot ends its speeches at
        // once unless it talks.
        public bool idle, talks;
        /// <summary>
        /// The target an idle bot names when it answers PlayerVote; -1 for no one.
        /// </summary>
        public int vote = -1;
        /// <summary>
        /// Filled on EnterSceneEnd from the scene's player data, and used to tell which PlayerTalk
        /// call is this bot's own speech.
        /// </summary>
        public int pos;
        Bot owner;
        /// <summary>
        /// A position plus one is the skill number the bot uses for that call: StartWolfKill 1,
        /// StartSeer 2, StartWitchSave 3, StartWitchDrug 4, StartHunter 5, StartGuard 6,
        /// PoliceChange 8. The empty entry holds 7, which no call name can match. The tests send
        /// the same numbers by hand.
        /// </summary>
        static readonly string[] asks = { "StartWolfKill", "StartSeer", "StartWitchSave", "StartWitchDrug", "StartHunter", "StartGuard", "", "PoliceChange" };

        /// <summary>
        /// Runs for every call on any of the bot's receivers and answers some of them in order: it
        /// records the call, reads its seat from EnterSceneEnd, and makes an idle bot reply to each
        /// question. It also ends its own speech unless it talks, confirms EnterSceneStart, and on
        /// ReLogin chains the queue behind the battle connection.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args)
        {
            owner.calls.Add(new KeyValuePair<string, object[]>(method.Name, args));
            // The seat is that of the entry whose guid equals the game guid that Enter stored. If
            // the bot is missing from the data, First throws.
            if (method.Name == "EnterSceneEnd")
                owner.pos = ((ScenePlayersData)args[0]).PlayerDatas.Cast<PlayerBattleAsyncData>().First(p => p.info.guid == owner.game.guid).pos;
            // For PlayerVote the first argument is itself the skill to answer with. Other calls
            // map through asks, so StartSeer gives 1 + 1 = 2, and a name not in the table gives -1
            // + 1 = 0, which no bot answers.
            int skill = method.Name == "PlayerVote" ? (int)args[0] : Array.IndexOf(asks, method.Name) + 1;
            if (owner.idle && skill > 0)
                owner.player.Send("UseSkill", skill, method.Name == "PlayerVote" ? owner.vote : -1);
            // A bot that does not talk ends its speech as soon as its own seat is called.
            if (!owner.talks && method.Name == "PlayerTalk" && (int)args[0] == owner.pos)
                owner.player.Send("TalkEnd");
            if (method.Name == "EnterSceneStart")
                owner.verify.PostSend("EnterSceneSuccess");
            if (method.Name == "ReLogin")
                owner.battle.Next = owner.queue;
            return null;
        }

        object Receiver<T>()
        {
            object proxy = Create<T, Bot>();
            ((Bot)proxy).owner = this;
            return proxy;
        }

        /// <summary>
        /// Logs in over HTTP with the name as the account, connects to the game server the answer
        /// names, and creates the player. It returns once EnterGame has given the player's guid.
        /// Each wait pumps all bots and the client rather than blocking.
        /// </summary>
        public static Bot Enter(ServerProcess server, string name)
        {
            // IncludeFields makes the serializer read and write public fields as well as
            // properties, for both the query argument and the answer.
            var options = new JsonSerializerOptions { IncludeFields = true };
            var arg = new GameToLoginDataV2 { config = new List<KVInfo> { new KVInfo { key = "account", v = name } }, systemType = "PC" };
            Task<string> answer = new HttpClient().GetStringAsync(string.Format("http://127.0.0.1:{0}/api/Login_V2?arg={1}", server.loginPort, Uri.EscapeDataString(JsonSerializer.Serialize(arg, options))));
            // Polling with Until instead of blocking on Result keeps the client's frames and the
            // other bots' connections running while the request completes.
            Until(() => answer.IsCompleted);
            var login = JsonSerializer.Deserialize<LoginData_V1>(answer.Result, options);
            var bot = (Bot)Create<IDisposable, Bot>();
            bot.owner = bot;
            bot.game = RawClient.Connect(login.port);
            // Verify is sent only once the connection is up, with the account and check from the
            // login answer.
            bot.game.net.onConnected += n => bot.game.login.PostSend("Verify", login.account, login.check, 0, new DevicesData());
            // The bot must be in the list before the waits below, because Until only updates
            // connections of listed bots; otherwise RequestCreatePlayer would never arrive.
            all.Add(bot);
            Until(() => bot.game.Last("RequestCreatePlayer") != null);
            bot.game.login.PostSend("CreatePlayer", name, "", 1);
            Until(() => bot.game.Last("EnterGame") != null);
            // Invoke compares scene entries against this guid to find the bot's seat.
            bot.game.guid = ((PlayerAsyncData)bot.game.Last("EnterGame")[0]).baseInfo.guid;
            return bot;
        }

        // Follows the game server's last EnterBattleScene to the battle server.
        public void Connect()
        {
            // The arguments of EnterBattleScene are the host, the port, and two values that are
            // echoed in Verify. The test player's own EnterBattleScene call in this file passes
            // the room's guid and number in those places.
            var to = game.Last("EnterBattleScene");
            var types = new RemotingTypeCatchMgr();
            types.RegAssembly(typeof(IPlayer).Assembly);
            battle = new ClientNet(new ArrayPool<byte>(2048), types, "battle");
            battle.AddReciver(typeof(IClientBattlePlayerNet), Receiver<IClientBattlePlayerNet>());
            battle.AddReciver(typeof(IClientBattleScene), Receiver<IClientBattleScene>());
            verify = battle.AddSender(typeof(IServerBattlePlayerNet));
            // The battle queue is of the Ensure type, unlike the game client's send-and-receive
            // queue.
            queue = new NetQueueBaseObject(new ArrayPool<byte>(2048), types, eNetQueueType.Ensure);
            queue.AddReciver(typeof(IClientBattlePlayer), Receiver<IClientBattlePlayer>());
            // IClientBattleScene has a receiver on both the raw connection and the queue, so scene
            // calls are recorded whichever way the server sends them.
            queue.AddReciver(typeof(IClientBattleScene), Receiver<IClientBattleScene>());
            player = queue.AddSender(typeof(IServerBattlePlayer));
            battle.onConnected += n => verify.Send("Verify", to[2], game.guid, to[3], true, 0u);
            battle.Connect((string)to[0], (int)to[1]);
            // Returning only after ReLogin means the queue is already chained, so callers such as
            // Join can send on player at once.
            Until(() => Last("ReLogin") != null);
        }

        public object[] Last(string name)
        {
            return calls.LastOrDefault(c => c.Key == name).Value;
        }

        /// <summary>
        /// Advances each listed bot's game connection, and its battle connection once Connect has
        /// made one, to the client's current time.
        /// </summary>
        public static void Pump()
        {
            foreach (var bot in all)
            {
                bot.game.net.Update(TimeMgr.singleton.curTime);
                if (bot.battle != null)
                    bot.battle.Update(TimeMgr.singleton.curTime);
            }
        }

        // Runs the client's frames and the bots' connections until done holds.
        public static void Until(Func<bool> done, float seconds = 10)
        {
            // done is checked only after each pump, so a condition on the bots always sees their
            // latest messages.
            ClientHarness.Until(() => { Pump(); return done(); }, seconds);
        }

        /// <summary>
        /// The tests call this in finally, so connections and the bot list never carry over into
        /// the next test, even when an assertion fails.
        /// </summary>
        public static void Stop()
        {
            all.ForEach(b => { b.game.net.Dispose(); if (b.battle != null) b.battle.Dispose(); });
            all.Clear();
            ClientHarness.Stop();
        }
    }

    /// <summary>
    /// xUnit does not run tests in the same collection in parallel, so these tests never share the
    /// local ports and the client harness at the same time.
    /// </summary>
    [Collection("net")]
    public class BattleTests
    {
        /// <summary>
        /// Most tests add a -deal option to this string. Tests that need other rooms or stage times
        /// pass their own full options.
        /// </summary>
        const string Small = "-rooms 1;1;1;1;0;0 -timeScale 0.05";

        static BattleMainUI Battle()
        {
            // Null while the battle screen is not open, which is what the waits poll on.
            return ClientHarness.Screen<BattleMainUI>("BattleMainUI");
        }

        // The test's player creates a room of the first set from the lobby and enters its scene.
        static BattleMainUI CreateRoom(ServerProcess server)
        {
            ClientHarness.EnterLobby(server, "Tester");
            ClientHarness.Screen<MainUI>("MainUI").OnCreateGameClick();
            Wait<RoomSetUI>("RoomSetUI").OnConfirmClick();
            // The room counts as entered only once the battle screen exists and its talk panel is
            // shown.
            Bot.Until(() => Battle() != null && Battle().talk_ui.gameObject.activeSelf);
            return Battle();
        }

        // A screen once it is open, while the bots' connections run too.
        static T Wait<T>(string name) where T : View
        {
            Bot.Until(() => ClientHarness.Screen<T>(name) != null);
            return ClientHarness.Screen<T>(name);
        }

        internal static bool Tipped(int id)
        {
            // True only while the tip screen is open and one of its items shows the client string
            // with that id; a tip that has already closed is missed.
            var tips = ClientHarness.Screen<TipUI>("TipUI");
            return tips != null && tips.rootTrans.GetComponentsInChildren<TipItem>().Any(t => t.text.text == ClientString.singleton.GetClientString(id));
        }

        // A bot creates a room of the first set and enters it: the scene's data.
        static SceneAsyncData BotRoom(Bot bot)
        {
            bot.game.player.PostSend("CreateRoom", 1);
            Bot.Until(() => bot.game.Last("EnterBattleScene") != null);
            bot.Connect();
            return (SceneAsyncData)bot.Last("EnterSceneStart")[0];
        }

        static BattleMainUI InRoom(int players)
        {
            // Waits for exactly that many players, so the wait does not end while the player count
            // is still lower.
            Bot.Until(() => Battle() != null && Battle().mPlayerDic.Count == players);
            return Battle();
        }

        // Bots join the test player's room, follow it to the battle server and get ready.
        static List<Bot> Join(ServerProcess server, BattleMainUI ui, int count)
        {
            var bots = new List<Bot>();
            // The count before joining lets the final wait work in a room that already has
            // players.
            int before = ui.mPlayerDic.Count;
            for (int i = 0; i < count; i++)
            {
                var bot = Bot.Enter(server, "bot " + (Bot.all.Count + 2));
                // The room number and password are read from the test player's talk panel.
                bot.game.player.PostSend("JoinRoom", int.Parse(ui.talk_ui.room_id.text), ui.talk_ui.password.text);
                Bot.Until(() => bot.game.Last("EnterBattleScene") != null);
                bot.Connect();
                // Each bot is ready before the next one joins; the room only counts as full once
                // the client lists all of them.
                bot.player.Send("BattleReady", true);
                bots.Add(bot);
            }
            Bot.Until(() => ui.mPlayerDic.Count == before + count);
            return bots;
        }

        [Fact]
        public void NightShowsTheRoleAndTheWolfKillSeerCheckAndWitchAnswerDecideTheDeaths()
        {
            using (var server = new ServerProcess(Small + " -deal 2,1,3,4"))
            {
                try
                {
                    var ui = CreateRoom(server);
                    var bots = Join(server, ui, 3);
                    ui.talk_ui.OnReadyClick();
                    Bot.Until(() => ClientHarness.Screen<PlayerRoleUI>("PlayerRoleUI") != null);
                    // The -deal option shows in the client's own info: the asserted ply_id is 2.
                    Assert.Equal(2, ui.mMyInfo.ply_id);
                    Bot.Until(() => ui.choose_ui.gameObject.activeSelf && ClientHarness.Screen<WolfTalkUI>("WolfTalkUI") != null);
                    var talk = ClientHarness.Screen<WolfTalkUI>("WolfTalkUI");
                    // The test player uses the wolf talk panel by clicking its first icon and its
                    // third number.
                    talk.icon_panel.GetComponentsInChildren<WolfTalkIcon>()[0].OnClick();
                    talk.number_panel.GetComponentsInChildren<WolfTalkIcon>()[2].OnClick();
                    Bot.Until(() => talk.talk_back.activeSelf);
                    ui.mBattleIcons.icon_list[1].OnClick();
                    // The seer is asked only once the test player's choice panel has closed.
                    Bot.Until(() => bots[1].Last("StartSeer") != null && !ui.choose_ui.gameObject.activeSelf);
                    // Skill 2 is the seer's (StartSeer in asks), aimed at seat 1.
                    bots[1].player.Send("UseSkill", 2, 1);
                    Bot.Until(() => bots[1].Last("PlayerGroup") != null);
                    Assert.Equal(new object[] { 1, 2 }, bots[1].Last("PlayerGroup"));
                    Bot.Until(() => bots[2].Last("StartWitchSave") != null);
                    // The witch's save question must name 2 as its first argument, which is the
                    // seat that dies later in this test.
                    Assert.Equal(2, bots[2].Last("StartWitchSave")[0]);
                    // The witch passes on both questions with -1, so the night's outcome rests on
                    // the wolf's choice alone.
                    bots[2].player.Send("UseSkill", 3, -1);
                    Bot.Until(() => bots[2].Last("StartWitchDrug") != null);
                    bots[2].player.Send("UseSkill", 4, -1);
                    // The death is allowed 20 seconds instead of the default 10.
                    Bot.Until(() => ui.mPlayerDic[2].dead, 20);
                    Assert.False(ui.mPlayerDic[3].dead);
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        // The choose panel once it shows the fightui row id.
        static ChooseUI Choose(BattleMainUI ui, int id)
        {
            // Panels are told apart by the id of the fightui row they show, not only by being
            // open.
            Bot.Until(() => ui.choose_ui.gameObject.activeSelf && ui.choose_ui.ui_res != null && ui.choose_ui.ui_res.id == id);
            return ui.choose_ui;
        }

        // The bot answers the nth time it is asked by call.
        static void Answer(Bot bot, string call, int nth, int skill, int pos)
        {
            // Counting the calls rather than testing Last lets a test wait for the second round of
            // the same question.
            Bot.Until(() => bot.calls.Count(c => c.Key == call) >= nth);
            bot.player.Send("UseSkill", skill, pos);
        }

        [Fact]
        public void DayElectsTheSheriffHearsTheSpeechesInOrderAndVotesTheWolfOut()
        {
            using (var server = new ServerProcess(Small + " -deal 4,2,1,3"))
            {
                try
                {
                    var ui = CreateRoom(server);
                    var bots = Join(server, ui, 3);
                    ui.talk_ui.OnReadyClick();
                    Bot.Until(() => bots[0].Last("StartWolfKill") != null && bots[2].Last("StartSeer") != null);
                    // The wolf kills seat 3 with skill 1; the seer passes with -1.
                    bots[0].player.Send("UseSkill", 1, 3);
                    bots[2].player.Send("UseSkill", 2, -1);
                    Choose(ui, 3).OnRBtnClick();
                    Choose(ui, 9).OnRBtnClick();
                    // bots[2] applies and then gives up, while bots[0] applies and stays; the
                    // give-up mark must show on seat 4.
                    bots[2].player.Send("PoliceApply");
                    bots[2].player.Send("PoliceGiveUp");
                    bots[0].player.Send("PoliceApply");
                    Bot.Until(() => ui.mPlayerDic[4].icon.GiveupPolice.activeSelf);
                    Choose(ui, 22).OnRBtnClick();
                    // bots[1] answers its first PlayerVote with skill 7, the number that no name
                    // in asks maps to, aimed at seat 1.
                    Answer(bots[1], "PlayerVote", 1, 7, 1);
                    Choose(ui, 16).OnRBtnClick();
                    // After panel 16 the test player must be sheriff, and seat 3, the wolf's
                    // target, must still be alive.
                    Assert.True(ui.mMyInfo.police && !ui.mPlayerDic[3].dead);
                    Choose(ui, 21).OnMBtnClick();
                    Bot.Until(() => bots[1].calls.Count(c => c.Key == "PlayerVote") == 2);
                    // The second vote's second argument lists the seats that can be voted for: 1,
                    // 2 and 4.
                    Assert.Equal(new List<int> { 1, 2, 4 }, bots[1].Last("PlayerVote")[1]);
                    bots[0].player.Send("UseSkill", 9, 1);
                    bots[1].player.Send("UseSkill", 9, 2);
                    bots[2].player.Send("UseSkill", 9, 2);
                    // Waiting for panel 12 makes sure the test player's click lands while the vote
                    // is open.
                    Choose(ui, 12);
                    ui.mBattleIcons.icon_list[1].OnClick();
                    Bot.Until(() => ui.vote_rst_ui.gameObject.activeSelf);
                    // The counts are read while the result panel is open, because the win screen
                    // follows.
                    var counts = ui.vote_rst_ui.content.GetComponentsInChildren<VoteIconsUI>().Select(v => v.count.text).ToList();
                    Bot.Until(() => ClientHarness.Screen<WinloseUI>("winlose") != null);
                    Assert.True(ui.mPlayerDic[2].dead);
                    Assert.True(ClientHarness.Screen<WinloseUI>("winlose").win.activeSelf);
                    // The last character of each count is cut off before comparing. Seat 1 has
                    // bots[0]'s single vote. Seat 2 has the two other bots' votes plus the test
                    // player's, which as sheriff must weigh 1.5 to give 3.5.
                    Assert.Equal(new[] { "3.5", "1" }, counts.Select(c => c.Substring(0, c.Length - 1)));
                    Assert.Equal("再赢2场升到2级", ClientHarness.Screen<WinloseUI>("winlose").uplv.text);
                    // The win is also checked on the game server, through the player's experience
                    // reaching 1.
                    Bot.Until(() => Player.Me.baseInfo.exp == 1);
                    object datas = null, ranks = null;
                    // The two requests run at the same time, and each result is stored from its
                    // own callback.
                    Player.Me.SendR("GetBattleDatas").OnResult = r => datas = r;
                    Player.Me.SendR("AskRinking", (int)RankingType.Ranking_Week_God_Win).OnResult = r => ranks = r;
                    Bot.Until(() => datas != null && ranks != null);
                    Assert.Equal(1, ((Dictionary<int, int>)datas)[(int)BattleDataType.Witch_Win_Times]);
                    Assert.Equal(100, ((Dictionary<int, int>)datas)[(int)BattleDataType.Join_Game_Win_Rate]);
                    // The names are sorted ordinally, so the result does not depend on the order
                    // in which the ranking lists them.
                    Assert.Equal(new[] { "Tester", "bot 4" }, ((List<PlayerRanking>)ranks).Select(r => r.name).OrderBy(n => n, StringComparer.Ordinal));
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void FindRoomJoinsTheTypedNumberAndRefusesOneThatIsNoNumber()
        {
            using (var server = new ServerProcess(Small))
            {
                try
                {
                    ClientHarness.EnterLobby(server, "Tester");
                    var room = BotRoom(Bot.Enter(server, "owner"));
                    ClientHarness.Screen<MainUI>("MainUI").OnFindTeamClick();
                    var find = Wait<FindRoomUI>("FindRoomUI");
                    // A number with a letter appended must be refused with the box whose msgId is
                    // 6 before any join is tried.
                    find.name_input.text = room.number + "x";
                    find.OnConfirmClick();
                    var box = Wait<MessageBox>("MessageBox");
                    Assert.Equal(6, box.msgId);
                    box.OnOKClick();
                    find.name_input.text = room.number.ToString();
                    find.pwd_input.text = room.password.ToString();
                    find.OnConfirmClick();
                    // Seat 1 in the room belongs to the bot that created it.
                    Assert.Equal("owner", InRoom(2).mPlayerDic[1].info.name);
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void ClickedInvitationJoinsTheRoomItNames()
        {
            using (var server = new ServerProcess(Small))
            {
                try
                {
                    ClientHarness.EnterLobby(server, "Tester");
                    var room = BotRoom(Bot.Enter(server, "owner"));
                    // The invitation is a RoomMessage serialized with Unity's JsonUtility;
                    // clicking it must join the room with that guid.
                    Player.Me.OnMessageClick(UnityEngine.JsonUtility.ToJson(new RoomMessage { roomid = room.number, password = room.password.ToString() }));
                    Assert.Equal(room.guid, InRoom(2).scene.guid);
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void RoomLobbyReadiesOpensTheEmptySeatsToTheMatchAndOnlyTheOwnerKicks()
        {
            using (var server = new ServerProcess(Small))
            {
                try
                {
                    ClientHarness.EnterLobby(server, "Tester");
                    var owner = Bot.Enter(server, "owner");
                    var room = BotRoom(owner);
                    // The test player joins the bot's room directly with a request, without going
                    // through the lobby screens.
                    Player.Me.SendR("JoinRoom", room.number, room.password.ToString());
                    var ui = InRoom(2);
                    // Seat 2's ready mark must be off before the player readies.
                    Assert.False(ui.mBattleIcons.icon_list[1].Ready.activeSelf);
                    ui.talk_ui.OnReadyClick();
                    Bot.Until(() => owner.Last("PlayerBattleReady") != null);
                    // The owner must see seat 2 become ready with true.
                    Assert.Equal(new object[] { 2, true }, owner.Last("PlayerBattleReady"));
                    // The test player tries to remove the owner in seat 1; the test expects only
                    // tip 50084 as the outcome.
                    ui.mBattleIcons.icon_list[0].OnRemoveClick();
                    Bot.Until(() => Tipped(50084));
                    owner.player.Send("BattleStartMatch", true);
                    // mWorldMatch is read through ClientHarness.Field, which reaches a field the
                    // screen does not expose.
                    Bot.Until(() => (bool)ClientHarness.Field(ui, "mWorldMatch"));
                    var comer = Bot.Enter(server, "comer");
                    comer.game.player.PostSend("JoinBattle", 1);
                    InRoom(3);
                    // A player who asks for a match must be seated in the owner's open room, whose
                    // guid comes back as the third argument of EnterBattleScene.
                    Assert.Equal(room.guid, comer.game.Last("EnterBattleScene")[2]);
                    // The owner removes seat 2, the test player, which sends the client back to
                    // the main screen with tip 50079.
                    owner.player.Send("RemovePlayer", 2);
                    Wait<MainUI>("MainUI");
                    Bot.Until(() => Tipped(50079));
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void QuickMatchSeatsTheWaitingPlayersTogetherAndLeavingItCostsACooldown()
        {
            using (var server = new ServerProcess(Small))
            {
                try
                {
                    ClientHarness.EnterLobby(server, "Tester");
                    var main = ClientHarness.Screen<MainUI>("MainUI");
                    main.OnJoinGameClick();
                    // No area picked yet: the match is in the one the area list shows the player.
                    Assert.StartsWith("4人局", LobbyTests.Text(Wait<QuicklyLoadingUI>("QuicklyLoadingUI"), "txtDesc"));
                    // Range(2, 3) gives 2, 3 and 4, so the bots are named "bot 2" to "bot 4".
                    var bots = Enumerable.Range(2, 3).Select(i => Bot.Enter(server, "bot " + i)).ToList();
                    bots.ForEach(b => b.game.player.PostSend("JoinBattle", 1));
                    // The bots' calls come on three connections, in any order: the second queued counts 3.
                    Bot.Until(() => bots.Any(b => b.game.Last("QuicklyCount") is object[] c && Equals(c[0], 3)));
                    var ui = InRoom(4);
                    // Once the four players are seated, the match loading screen must have closed.
                    Assert.Null(ClientHarness.Screen<QuicklyLoadingUI>("QuicklyLoadingUI"));
                    ui.OnTalkExitClick();
                    Wait<MessageBox>("MessageBox").OnOKClick();
                    main = Wait<MainUI>("MainUI");
                    // Leaving the matched room sets a cooldown that ends after the current second,
                    // so a new match request opens the cooldown screen instead.
                    Bot.Until(() => Player.Me.quicklyCDTime > TimeMgr.singleton.second);
                    main.OnJoinGameClick();
                    Wait<QuicklyCdUI>("QuicklyCdUI");
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void CreatedRoomIsEnteredAndAFailedVerifyGoesBackToTheLobby()
        {
            using (var server = new ServerProcess(Small))
            {
                try
                {
                    ClientHarness.EnterLobby(server, "Tester");
                    var room = BotRoom(Bot.Enter(server, "owner"));
                    // The test player is sent to the battle server with the bot's room guid and
                    // number. The test waits until the battle connection is gone, the scene is
                    // Homeland and the main screen is back.
                    Player.Me.EnterBattleScene("127.0.0.1", server.battlePort, room.guid, room.number);
                    Bot.Until(() => ClientBattleNet.singleton == null && SceneMgr.singleton.curScene is Homeland && ClientHarness.Screen<MainUI>("MainUI") != null);
                    ClientHarness.Screen<MainUI>("MainUI").OnCreateGameClick();
                    Wait<RoomSetUI>("RoomSetUI").OnConfirmClick();
                    // Afterwards the player can still create a room of its own, which holds only
                    // the player.
                    var ui = InRoom(1);
                    var bot = Bot.Enter(server, "bot one");
                    bot.game.player.PostSend("JoinRoom", int.Parse(ui.talk_ui.room_id.text), ui.talk_ui.password.text);
                    Bot.Until(() => bot.game.Last("EnterBattleScene") != null);
                    bot.Connect();
                    // The bot that joined sits in seat 2, and its scene guid equals the one the
                    // client shows.
                    Assert.Equal("bot one", InRoom(2).mPlayerDic[2].info.name);
                    Assert.Equal(ui.scene.guid, ((SceneAsyncData)bot.Last("EnterSceneStart")[0]).guid);
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void BattleSettingsSwitchTheSoundAndTheRolesShownTellTheRoomTheModeAndQuit()
        {
            using (var server = new ServerProcess(Small))
            {
                try
                {
                    var ui = CreateRoom(server);
                    var bot = Join(server, ui, 1)[0];
                    ui.OnSystemClick();
                    var set = Wait<BattleSystemUI>("BattleSystemUI");
                    // The exit button of the settings is not interactable while the room has two
                    // players.
                    Assert.False(set.exit_btn.interactable);
                    // Switching the sound sets its slider to 0 and turns the game's audio off.
                    set.OnClickSound();
                    Assert.Equal(0f, set.SoundSlider.value);
                    Assert.False(GameMain.singleton.audioOpen);
                    Assert.True(ui.mBattleIcons.icon_list[0].RoleRoot.activeSelf);
                    // Switching the roles sets that slider to 0 and hides the role mark on seat
                    // 1's icon.
                    set.OnClickRole();
                    Assert.Equal(0f, set.RoleSlider.value);
                    Assert.False(ui.mBattleIcons.icon_list[0].RoleRoot.activeSelf);
                    set.OnModeClick(2);
                    Bot.Until(() => bot.Last("PlayerChangeGameMode") != null);
                    // Mode 2 must reach the other player as PlayerChangeGameMode with 1 and 2.
                    Assert.Equal(new object[] { 1, 2 }, bot.Last("PlayerChangeGameMode"));
                    set.OnQuitClick();
                    ClientHarness.WaitScreen<LoginUI>("LoginUI");
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void GiftGoesToTheSpeakerAndTheRoomSeesIt()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            // A gift pack table is written as tab-separated text with a header line and one row;
            // the server is given its path without the .txt extension.
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "giftpack.txt"), "id\ttime\tpackid\n0\t0\t1");
            using (var server = new ServerProcess(Small + " -deal 1,2,3,4 -giftPackTable " + System.IO.Path.Combine(dir, "giftpack")))
            {
                try
                {
                    var ui = CreateRoom(server);
                    bool opened = false;
                    // The pack must be opened before the gift screen is used, so the wait below
                    // includes the callback.
                    Player.Me.SendR("OpenGiftPacks").OnResult = r => opened = true;
                    var bots = Join(server, ui, 3);
                    // bots[1] and bots[2] answer every question themselves. bots[0] talks, so its
                    // speech does not end at once and there is time to give it a gift.
                    bots[1].idle = bots[2].idle = bots[0].talks = true;
                    ui.talk_ui.OnReadyClick();
                    Bot.Until(() => opened && bots[0].Last("StartWolfKill") != null);
                    // The wolf passes with -1 so that nobody dies in the night.
                    bots[0].player.Send("UseSkill", 1, -1);
                    Choose(ui, 21).OnMBtnClick();
                    // mTalkPos, read through ClientHarness.Field, is the seat whose speech is
                    // under way; a gift goes to that seat.
                    Bot.Until(() => (int)ClientHarness.Field(ui, "mTalkPos") == 2);
                    ui.OnClickGift();
                    var give = Wait<GiftGiveUI>("GiftGiveUI");
                    Bot.Until(() => give.content.GetComponentsInChildren<GiftItem>().Length > 0);
                    // The gift is picked by table row id 1, and the test expects its count to show
                    // "4" after giving.
                    var rose = give.content.GetComponentsInChildren<GiftItem>().First(g => g.res.id == 1);
                    rose.OnClick();
                    Bot.Until(() => bots[1].Last("PlayerGiveGift") != null && rose.Num.text == "4");
                    // Other players are told of the gift as PlayerGiveGift with 1, 2 and 1.
                    Assert.Equal(new object[] { 1, 2, 1 }, bots[1].Last("PlayerGiveGift"));
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void EndShowsTheResultReturnsToTheRoomAndTheLogListsTheRound()
        {
            using (var server = new ServerProcess(Small + " -deal 1,2,3,4"))
            {
                try
                {
                    var ui = CreateRoom(server);
                    var bots = Join(server, ui, 3);
                    // bots[0] is left to answer the wolf question by hand; the other two bots
                    // answer for themselves.
                    bots[1].idle = bots[2].idle = true;
                    ui.talk_ui.OnReadyClick();
                    Bot.Until(() => bots[0].Last("StartWolfKill") != null);
                    ui.OnExitClick();
                    // Leaving during the round is met with tip 50082.
                    Bot.Until(() => Tipped(50082));
                    // The wolf kills seat 1, the test player, which ends this small round with a
                    // loss for the player.
                    bots[0].player.Send("UseSkill", 1, 1);
                    Bot.Until(() => ui.player_rst_ui.gameObject.activeSelf);
                    Assert.True(Wait<WinloseUI>("winlose").lose.activeSelf);
                    // After the win screen closes, the room is shown again with its ready button.
                    Bot.Until(() => ClientHarness.Screen<WinloseUI>("winlose") == null && ui.talk_ui.ready_btn.activeSelf);
                    ui.OnTalkExitClick();
                    Wait<MessageBox>("MessageBox").OnOKClick();
                    Wait<MainUI>("MainUI").OnOpenBattleLog();
                    var logs = Wait<BattleLogUI>("BattleLogUI");
                    // The log is filled asynchronously, so the test waits for exactly one entry,
                    // which must show the loss.
                    Bot.Until(() => logs.parent.GetComponentsInChildren<BattleLog>().Length == 1);
                    Assert.True(logs.parent.GetComponentsInChildren<BattleLog>()[0].lose.activeSelf);
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void PlayerWhoLeftDeadGetsTheRecordInTheLobbyAndReplaysIt()
        {
            using (var server = new ServerProcess(Small + " -deal 3,1,2,4"))
            {
                try
                {
                    var ui = CreateRoom(server);
                    var bots = Join(server, ui, 3);
                    bots[0].idle = bots[2].idle = true;
                    ui.talk_ui.OnReadyClick();
                    Bot.Until(() => bots[1].Last("StartWolfKill") != null);
                    // bots[1] kills seat 1, then answers by itself and votes for seat 2 from then
                    // on.
                    bots[1].player.Send("UseSkill", 1, 1);
                    bots[1].idle = true;
                    bots[1].vote = 2;
                    Choose(ui, 2).OnMBtnClick();
                    // The test player is dead once the day's panel 2 has been passed, and may then
                    // leave the round.
                    Bot.Until(() => ui.mMyInfo.dead);
                    ui.OnExitClick();
                    Wait<MessageBox>("MessageBox").OnOKClick();
                    Wait<MainUI>("MainUI");
                    // Back in the lobby, the record of the round opens by itself, with the wolves
                    // as winners, one winning player and three losing ones.
                    var info = Wait<BattleLogInfo>("BattleLogInfo");
                    Assert.Equal((int)PlayerGroup.Wolf, info.battleRecord.win_group);
                    Assert.Equal(new[] { 1, 3 }, new[] { info.winPlayersPanel.childCount, info.losePlayersPanel.childCount });
                    info.OnBattlePlayBack();
                    var back = Wait<BattlePlayBack>("BattlePlayBack");
                    // Each line of the replay is the text of a Text component in the log panel.
                    var lines = back.parentLogPanel.GetComponentsInChildren<Text>().Select(t => t.text).ToList();
                    Assert.Contains(lines, l => l.Contains("狼人击杀了1号"));
                    Assert.Contains(lines, l => l.Contains("2号被放逐"));
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void LostBattleConnectionReconnectsAndARestartedClientIsLedBackIntoItsSeat()
        {
            // The stage times use 0.2 instead of Small's 0.05.
            using (var server = new ServerProcess("-rooms 1;1;1;1;0;0 -timeScale 0.2 -deal 3,1,2,4"))
            {
                try
                {
                    var ui = CreateRoom(server);
                    var bots = Join(server, ui, 3);
                    bots.ForEach(b => b.idle = true);
                    ui.talk_ui.OnReadyClick();
                    Bot.Until(() => ClientHarness.Screen<PlayerRoleUI>("PlayerRoleUI") != null);
                    // Closing the client's battle connection must show the other players that seat
                    // 1 is offline: PlayerOnLine's second argument becomes false.
                    ClientBattleNet.singleton.Close();
                    Bot.Until(() => bots[0].Last("PlayerOnLine") != null && !(bool)bots[0].Last("PlayerOnLine")[1]);
                    Choose(ui, 2);
                    // The test player can act after the reconnection. Clicking seat 3 opens the
                    // check screen, and the others see seat 1 back online with true.
                    ui.mBattleIcons.icon_list[2].OnClick();
                    Bot.Until(() => ClientHarness.Screen<CheckUI>("checkUI") != null);
                    Assert.Equal(new object[] { 1, true }, bots[0].Last("PlayerOnLine"));
                    // A client started again on its data folder is led back into its seat.
                    int seen = bots[0].calls.Count(c => c.Key == "PlayerOnLine");
                    ClientHarness.Stop();
                    ClientHarness.Start(ClientHarness.PcConfig(server), true);
                    var login = ClientHarness.WaitScreen<LoginUI>("LoginUI");
                    Bot.Until(() => GameMain.singleton.loginData != null);
                    login.OnEnterGameClick();
                    // After the restart the other players get two more PlayerOnLine calls, and the
                    // last must again mark seat 1 online.
                    Bot.Until(() => Battle() != null && bots[0].calls.Count(c => c.Key == "PlayerOnLine") == seen + 2, 20);
                    Assert.Equal(new object[] { 1, true }, bots[0].Last("PlayerOnLine"));
                    ClientHarness.Wait(1);
                    // A restarted client that is led back into its seat must not open the main or
                    // announcement windows.
                    Assert.DoesNotContain(UIMgr.singleton.mWindows, w => w.name == "MainUI" || w.name == "AnnouncementUI");
                    // Apart from the player's own seat, no icon may show the dead or ready mark
                    // after the reconnect.
                    Assert.All(Battle().mBattleIcons.icon_list.Skip(1), i => Assert.False(i.Dead.gameObject.activeSelf || i.Ready.activeSelf));
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void JoinRoomRefusesAMissingRoomAWrongPasswordAKickedPlayerAFullRoomAndAStartedRound()
        {
            using (var server = new ServerProcess(Small))
            {
                try
                {
                    var ui = CreateRoom(server);
                    int number = int.Parse(ui.talk_ui.room_id.text);
                    var late = Bot.Enter(server, "late one");
                    // The refusals the late player gets, in the order they come, as the first
                    // argument of each JoinRoomError.
                    Func<IEnumerable<object>> refused = () => late.game.calls.Where(c => c.Key == "JoinRoomError").Select(c => c.Value[0]);
                    Action<string> join = pwd =>
                    {
                        int n = refused().Count();
                        // A null password asks for room 1 with an empty password. Any other value
                        // asks for the test player's room with that password. Each call waits for
                        // one more refusal before returning, so the refusals line up with the
                        // attempts.
                        late.game.player.PostSend("JoinRoom", pwd == null ? 1 : number, pwd ?? "");
                        Bot.Until(() => refused().Count() > n);
                    };
                    join(null);
                    // The password "0" is expected to be refused as wrong.
                    join("0");
                    var bots = Join(server, ui, 1);
                    // The test player removes the bot in seat 2. When the bot tries to come back,
                    // it is refused with LeaveTime on its own game connection, so that refusal
                    // does not appear in the late player's list.
                    ui.mBattleIcons.icon_list[1].OnRemoveClick();
                    Bot.Until(() => bots[0].Last("PlayerRemove") != null && !ui.mPlayerDic.ContainsKey(2));
                    bots[0].game.player.PostSend("JoinRoom", number, ui.talk_ui.password.text);
                    Bot.Until(() => bots[0].game.Last("JoinRoomError") != null);
                    Assert.Equal(EnterRoomResult.LeaveTime, bots[0].game.Last("JoinRoomError")[0]);
                    // Three more bots fill the room to four, so the late player's next attempt
                    // meets a full room.
                    bots = Join(server, ui, 3);
                    join(ui.talk_ui.password.text);
                    ui.talk_ui.OnReadyClick();
                    // The round counts as started once bots[0] sees the Stage_Night_Before stage.
                    Bot.Until(() => bots[0].Last("BattleStage") != null && (int)bots[0].Last("BattleStage")[0] == (int)LangRenSha_Stage.Stage_Night_Before);
                    join(ui.talk_ui.password.text);
                    // The four refusals, in order: no such room, wrong password, room full, round
                    // started.
                    Assert.Equal(new object[] { EnterRoomResult.NotFindTeam, EnterRoomResult.PassError, EnterRoomResult.HasFull, EnterRoomResult.HasStart }, refused());
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void GuardAndSaveKeepTheVictimPoisonSilencesTheHunterATiedVoteOutsNobody()
        {
            // A room with five players, including a guard and a hunter.
            using (var server = new ServerProcess("-rooms 1;1;0;1;1;1 -timeScale 0.05 -deal 1,2,4,5,6"))
            {
                try
                {
                    var ui = CreateRoom(server);
                    var bots = Join(server, ui, 4);
                    ui.talk_ui.OnReadyClick();
                    // The first night: the wolf kills seat 3, the guard guards seat 3 with skill
                    // 6, and the witch saves and poisons seat 4.
                    Answer(bots[0], "StartWolfKill", 1, 1, 3);
                    Answer(bots[3], "StartGuard", 1, 6, 3);
                    Answer(bots[1], "StartWitchSave", 1, 3, -1);
                    Answer(bots[1], "StartWitchDrug", 1, 4, 4);
                    Bot.Until(() => ui.mPlayerDic[4].dead);
                    // Being both guarded and saved still leaves seat 3 alive.
                    Assert.False(ui.mPlayerDic[3].dead);
                    Choose(ui, 21).OnMBtnClick();
                    Answer(bots[0], "PlayerVote", 1, 9, 1);
                    Answer(bots[1], "PlayerVote", 1, 9, 2);
                    // The day's votes: bots[0] for seat 1, bots[1] for seat 2, and bots[3]
                    // abstains with -1.
                    Answer(bots[3], "PlayerVote", 1, 9, -1);
                    Choose(ui, 12).OnMBtnClick();
                    Bot.Until(() => bots[0].Last("VoteResult") != null);
                    // The vote result's second argument names seats 1 and 2, in any order, and
                    // nobody goes out.
                    Assert.Equal(new List<int> { 1, 2 }, ((List<int>)bots[0].Last("VoteResult")[1]).OrderBy(p => p).ToList());
                    Answer(bots[0], "StartWolfKill", 2, 1, 1);
                    // The second night: the guard first guards seat 3 and then sends guard 5. The
                    // record must keep 5 as the guard number of that night.
                    Answer(bots[3], "StartGuard", 2, 6, 3);
                    bots[3].player.Send("UseSkill", 6, 5);
                    Answer(bots[1], "StartWitchSave", 2, 3, -1);
                    Bot.Until(() => bots[0].Last("BattleOver") != null);
                    var record = (BattleRecords)bots[0].Last("BattleOver")[1];
                    // The wolves win, the first record entry has nobody voted out, and the second
                    // entry guarded seat 5.
                    Assert.Equal(new object[] { (int)PlayerGroup.Wolf, 0, 5 }, new object[] { bots[0].Last("BattleOver")[0], record.data_list[0].out_number, record.data_list[1].guard_number });
                    // The poisoned bots[2] is never asked to shoot.
                    Assert.Null(bots[2].Last("StartHunter"));
                    Assert.True(ui.mPlayerDic[1].dead && !ui.mPlayerDic[3].dead);
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void HunterKilledAtNightShootsAndTheShotStandsBeforeTheLastWords()
        {
            // Two villagers and five players; the -deal list has five entries.
            using (var server = new ServerProcess("-rooms 2;1;1;1;0;0 -timeScale 0.05 -deal 1,2,3,5,1"))
            {
                try
                {
                    var ui = CreateRoom(server);
                    var bots = Join(server, ui, 4);
                    ui.talk_ui.OnReadyClick();
                    // The wolf kills seat 4, and the hunter answers by shooting seat 5 with skill
                    // 5.
                    Answer(bots[0], "StartWolfKill", 1, 1, 4);
                    Answer(bots[2], "StartHunter", 1, 5, 5);
                    Bot.Until(() => ui.mPlayerDic[5].dead);
                    // The shot is shown while the result panel is open, and seat 1 stays alive.
                    Assert.True(ui.player_rst_ui.gameObject.activeSelf && !ui.mPlayerDic[1].dead);
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void OnlyAWolfBlowsHimselfUpAndOnlyInSpeechesAndThatEndsTheDay()
        {
            using (var server = new ServerProcess(Small + " -deal 2,1,3,4"))
            {
                try
                {
                    var ui = CreateRoom(server);
                    var bots = Join(server, ui, 3);
                    bots.ForEach(b => b.idle = true);
                    ui.talk_ui.OnReadyClick();
                    // The first KillSelf is tried during the night's panel 1, and the test expects
                    // it to have no effect.
                    Choose(ui, 1);
                    ui.KillSelf();
                    Choose(ui, 1).OnMBtnClick();
                    Choose(ui, 21);
                    // During the speeches at panel 21, bots[0] and the test player both try
                    // KillSelf. Only seat 1's self-kill may reach the others, and it ends the day
                    // before any vote.
                    bots[0].player.Send("KillSelf");
                    ui.KillSelf();
                    Bot.Until(() => bots[0].Last("BattleOver") != null);
                    Assert.Equal(new object[] { 1 }, bots[0].calls.Where(c => c.Key == "PlayerKillSelf").Select(c => c.Value[0]));
                    // The round ends with the good side winning.
                    Assert.Equal((int)PlayerGroup.GoodMan, bots[0].Last("BattleOver")[0]);
                    Assert.Null(bots[0].Last("PlayerVote"));
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }
    }
}
