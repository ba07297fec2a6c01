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
    // A player as a raw client: logs in on the game server, follows EnterBattleScene to the battle
    // server and records what both call on it.
    public class Bot : DispatchProxy
    {
        public static List<Bot> all = new List<Bot>();
        public GameServerTests.Client game;
        public ClientNet battle;
        public NetQueueBaseObject queue;
        public IMessageSender verify, player;
        public List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();
        Bot owner;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            owner.calls.Add(new KeyValuePair<string, object[]>(method.Name, args));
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

        public static Bot Enter(ServerProcess server, string name)
        {
            var options = new JsonSerializerOptions { IncludeFields = true };
            var arg = new GameToLoginDataV2 { config = new List<KVInfo> { new KVInfo { key = "account", v = name } }, systemType = "PC" };
            Task<string> answer = new HttpClient().GetStringAsync(string.Format("http://127.0.0.1:{0}/api/Login_V2?arg={1}", server.loginPort, Uri.EscapeDataString(JsonSerializer.Serialize(arg, options))));
            Until(() => answer.IsCompleted);
            var login = JsonSerializer.Deserialize<LoginData_V1>(answer.Result, options);
            var bot = (Bot)Create<IDisposable, Bot>();
            bot.owner = bot;
            bot.game = new GameServerTests.Client(login.port);
            bot.game.net.onConnected += n => bot.game.login.PostSend("Verify", login.account, login.check, 0, new DevicesData());
            all.Add(bot);
            Until(() => bot.game.Last("RequestCreatePlayer") != null);
            bot.game.login.PostSend("CreatePlayer", name, "", 1);
            Until(() => bot.game.Last("EnterGame") != null);
            bot.game.guid = ((PlayerAsyncData)bot.game.Last("EnterGame")[0]).baseInfo.guid;
            return bot;
        }

        // Follows the game server's last EnterBattleScene to the battle server.
        public void Connect()
        {
            var to = game.Last("EnterBattleScene");
            var types = new RemotingTypeCatchMgr();
            types.RegAssembly(typeof(IPlayer).Assembly);
            battle = new ClientNet(new ArrayPool<byte>(2048), types, "battle");
            battle.AddReciver(typeof(IClientBattlePlayerNet), Receiver<IClientBattlePlayerNet>());
            battle.AddReciver(typeof(IClientBattleScene), Receiver<IClientBattleScene>());
            verify = battle.AddSender(typeof(IServerBattlePlayerNet));
            queue = new NetQueueBaseObject(new ArrayPool<byte>(2048), types, eNetQueueType.Ensure);
            queue.AddReciver(typeof(IClientBattlePlayer), Receiver<IClientBattlePlayer>());
            queue.AddReciver(typeof(IClientBattleScene), Receiver<IClientBattleScene>());
            player = queue.AddSender(typeof(IServerBattlePlayer));
            battle.onConnected += n => verify.Send("Verify", to[2], game.guid, to[3], true, 0u);
            battle.Connect((string)to[0], (int)to[1]);
            Until(() => Last("ReLogin") != null);
        }

        public object[] Last(string name)
        {
            return calls.LastOrDefault(c => c.Key == name).Value;
        }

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
            ClientHarness.Until(() => { Pump(); return done(); }, seconds);
        }

        public static void Stop()
        {
            all.ForEach(b => { b.game.net.Dispose(); if (b.battle != null) b.battle.Dispose(); });
            all.Clear();
            ClientHarness.Stop();
        }
    }

    [Collection("net")]
    public class BattleTests
    {
        const string Small = "-rooms 1;1;1;1;0;0 -timeScale 0.05";

        static BattleMainUI Battle()
        {
            return ClientHarness.Screen<BattleMainUI>("BattleMainUI");
        }

        // The test's player creates a room of the first set from the lobby and enters its scene.
        static BattleMainUI CreateRoom(ServerProcess server)
        {
            ClientHarness.EnterLobby(server, "Tester");
            ClientHarness.Screen<MainUI>("MainUI").OnCreateGameClick();
            ClientHarness.WaitScreen<RoomSetUI>("RoomSetUI").OnConfirmClick();
            Bot.Until(() => Battle() != null && Battle().talk_ui.gameObject.activeSelf);
            return Battle();
        }

        // Bots join the test player's room, follow it to the battle server and get ready.
        static List<Bot> Join(ServerProcess server, BattleMainUI ui, int count)
        {
            var bots = new List<Bot>();
            for (int i = 0; i < count; i++)
            {
                var bot = Bot.Enter(server, "bot " + (i + 2));
                bot.game.player.PostSend("JoinRoom", int.Parse(ui.talk_ui.room_id.text), ui.talk_ui.password.text);
                Bot.Until(() => bot.game.Last("EnterBattleScene") != null);
                bot.Connect();
                bot.player.Send("BattleReady", true);
                bots.Add(bot);
            }
            Bot.Until(() => ui.mPlayerDic.Count == count + 1);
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
                    Assert.Equal(2, ui.mMyInfo.ply_id);
                    Bot.Until(() => ui.choose_ui.gameObject.activeSelf && ClientHarness.Screen<WolfTalkUI>("WolfTalkUI") != null);
                    var talk = ClientHarness.Screen<WolfTalkUI>("WolfTalkUI");
                    talk.icon_panel.GetComponentsInChildren<WolfTalkIcon>()[0].OnClick();
                    talk.number_panel.GetComponentsInChildren<WolfTalkIcon>()[2].OnClick();
                    Bot.Until(() => talk.talk_back.activeSelf);
                    ui.mBattleIcons.icon_list[1].OnClick();
                    Bot.Until(() => bots[1].Last("StartSeer") != null && !ui.choose_ui.gameObject.activeSelf);
                    bots[1].player.Send("UseSkill", 2, 1);
                    Bot.Until(() => bots[1].Last("PlayerGroup") != null);
                    Assert.Equal(new object[] { 1, 2 }, bots[1].Last("PlayerGroup"));
                    Bot.Until(() => bots[2].Last("StartWitchSave") != null);
                    Assert.Equal(2, bots[2].Last("StartWitchSave")[0]);
                    bots[2].player.Send("UseSkill", 3, -1);
                    Bot.Until(() => bots[2].Last("StartWitchDrug") != null);
                    bots[2].player.Send("UseSkill", 4, -1);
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
            Bot.Until(() => ui.choose_ui.gameObject.activeSelf && ui.choose_ui.ui_res != null && ui.choose_ui.ui_res.id == id);
            return ui.choose_ui;
        }

        // The bot ends its speech when its turn comes.
        static void Speak(Bot bot, int pos)
        {
            Bot.Until(() => bot.Last("PlayerTalk") != null && (int)bot.Last("PlayerTalk")[0] == pos);
            bot.player.Send("TalkEnd");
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
                    bots[0].player.Send("UseSkill", 1, 3);
                    bots[2].player.Send("UseSkill", 2, -1);
                    Choose(ui, 3).OnRBtnClick();
                    Choose(ui, 9).OnRBtnClick();
                    Choose(ui, 22).OnRBtnClick();
                    Choose(ui, 16).OnRBtnClick();
                    Assert.True(ui.mMyInfo.police && !ui.mPlayerDic[3].dead);
                    for (int pos = 2; pos <= 4; pos++)
                        Speak(bots[pos - 2], pos);
                    Choose(ui, 21).OnMBtnClick();
                    Bot.Until(() => bots[1].Last("PlayerVote") != null);
                    Assert.Equal(new List<int> { 1, 2, 4 }, bots[1].Last("PlayerVote")[1]);
                    bots[0].player.Send("UseSkill", 9, 1);
                    bots[1].player.Send("UseSkill", 9, 2);
                    bots[2].player.Send("UseSkill", 9, 2);
                    Choose(ui, 12);
                    ui.mBattleIcons.icon_list[1].OnClick();
                    Bot.Until(() => ui.vote_rst_ui.gameObject.activeSelf);
                    var counts = ui.vote_rst_ui.content.GetComponentsInChildren<VoteIconsUI>().Select(v => v.count.text).ToList();
                    Bot.Until(() => ClientHarness.Screen<WinloseUI>("winlose") != null);
                    Assert.True(ui.mPlayerDic[2].dead);
                    Assert.True(ClientHarness.Screen<WinloseUI>("winlose").win.activeSelf);
                    Assert.Equal(2, counts.Count);
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }

        [Fact]
        public void CreatedRoomIsEnteredAndOthersJoinItByNumberAndPassword()
        {
            using (var server = new ServerProcess(Small))
            {
                try
                {
                    var ui = CreateRoom(server);
                    int number = int.Parse(ui.talk_ui.room_id.text);
                    var bot = Bot.Enter(server, "bot one");
                    bot.game.player.PostSend("JoinRoom", number, ui.talk_ui.password.text);
                    Bot.Until(() => bot.game.Last("EnterBattleScene") != null);
                    bot.Connect();
                    Bot.Until(() => ui.mPlayerDic.Count == 2);
                    Assert.Equal("bot one", ui.mPlayerDic[2].info.name);
                }
                finally
                {
                    Bot.Stop();
                }
            }
        }
    }
}
