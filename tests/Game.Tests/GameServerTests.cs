/*
 * The servers' stand-in as the client meets it: the login service's answer, the game server's
 * verify, create and enter, and the player's calls (rename rules, friends and world calls through
 * the tunnel, gift packs) on a queue chained behind the connection as the client's Player does.
 * They use free ports and share the process-wide clock with the net tests, so they run alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Game.Data;
using Game.Messages;
using Game.NetObject;
using GameServer;
using Xunit;

namespace Game.Tests
{
    [Collection("net")]
    public class GameServerTests
    {
        // Records the calls the server makes on the client; tunnel answers go to their helper.
        public class Recorder : DispatchProxy
        {
            public Client client;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                client.calls.Add(new KeyValuePair<string, object[]>(method.Name, args));
                if (method.Name.StartsWith("World"))
                    client.tunnel.Result(null, (Guid)args[0], (SysBuffer)args[1]);
                return null;
            }
        }

        public class Client
        {
            public List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();
            public ClientNet net;
            public IMessageSender login, player, friend, world;
            public TranseSenderHelper tunnel;
            public Guid guid;

            public Client(int port)
            {
                var types = new RemotingTypeCatchMgr();
                types.RegAssembly(typeof(IPlayer).Assembly);
                net = new ClientNet(new ArrayPool<byte>(2048), types, "game");
                net.AddReciver(typeof(NetInterface.IClientPlayerNet), Receiver<NetInterface.IClientPlayerNet>());
                login = net.AddSender(typeof(NetInterface.IServerPlayerNet));
                var service = net.AddSender(typeof(IServerService));
                net.onConnected += n => service.PostSend("UseService", "Player", Guid.NewGuid(), new Dictionary<string, string>());
                var queue = new NetQueueBaseObject(new ArrayPool<byte>(2048), types, eNetQueueType.SendRecive);
                queue.AddReciver(typeof(IClientPlayer), Receiver<IClientPlayer>());
                player = queue.AddSender(typeof(IPlayer));
                friend = queue.AddSender(typeof(IWorldFriendFromServer));
                world = queue.AddSender(typeof(IWorldFromClient));
                tunnel = new TranseSenderHelper(types);
                net.Next = queue;
                net.Connect("127.0.0.1", port);
            }

            object Receiver<T>()
            {
                object proxy = DispatchProxy.Create<T, Recorder>();
                ((Recorder)proxy).client = this;
                return proxy;
            }

            public object[] Last(string name)
            {
                return calls.LastOrDefault(c => c.Key == name).Value;
            }

            public IAsyncCall Tunnel(IMessageSender to, string name, params object[] args)
            {
                var call = to.Make(name, args);
                var info = tunnel.MakeSend(call);
                player.PostSend(to == friend ? "SendToWorldFriend" : "SendToWorld", info.guid, info.buff);
                return call;
            }
        }

        class Server : IDisposable
        {
            public Settings settings = new Settings { loginPort = ServerProcess.FreePort(), gamePort = ServerProcess.FreePort(), battlePort = ServerProcess.FreePort() };
            public Servers servers;
            List<Client> clients = new List<Client>();

            public Server(Action<Settings> set = null)
            {
                if (set != null)
                    set(settings);
                servers = new Servers(settings);
            }

            public void Pump(Func<bool> done)
            {
                var watch = Stopwatch.StartNew();
                while (!done())
                {
                    Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
                    servers.Update();
                    clients.ForEach(c => c.net.Update(TimeMgr.singleton.curTime));
                    Thread.Sleep(1);
                }
            }

            // As GameMain.CurSDK_onLoginCallback asks the login service.
            public LoginData_V1 Login(string key, string value, string exeVersion = "1.0")
            {
                var options = new JsonSerializerOptions { IncludeFields = true };
                var arg = new GameToLoginDataV2 { config = new List<KVInfo> { new KVInfo { key = key, v = value } }, platformid = 0, systemType = "PC", exeVersion = exeVersion, resVersion = "" };
#pragma warning disable SYSLIB0013
                string url = string.Format("http://127.0.0.1:{0}/api/Login_V2?arg={1}", settings.loginPort, Uri.EscapeUriString(JsonSerializer.Serialize(arg, options)));
#pragma warning restore SYSLIB0013
                Task<string> answer = new HttpClient().GetStringAsync(url);
                Pump(() => answer.IsCompleted);
                return JsonSerializer.Deserialize<LoginData_V1>(answer.Result, options);
            }

            public Client Connect(LoginData_V1 data)
            {
                var client = new Client(data.port);
                clients.Add(client);
                client.net.onConnected += n => client.login.PostSend("Verify", data.account, data.check, 0, new DevicesData());
                return client;
            }

            public Client Enter(string account, string name)
            {
                var client = Connect(Login("account", account));
                Pump(() => client.Last("RequestCreatePlayer") != null);
                client.login.PostSend("CreatePlayer", name, "", 1);
                Pump(() => client.Last("EnterGame") != null);
                client.guid = ((PlayerAsyncData)client.Last("EnterGame")[0]).baseInfo.guid;
                return client;
            }

            public object Ask(Client client, string name, params object[] args)
            {
                object result = null;
                bool done = false;
                client.player.Send(name, args).OnResult = r => { result = r; done = true; };
                Pump(() => done);
                return result;
            }

            public void Dispose()
            {
                clients.ForEach(c => c.net.Dispose());
                servers.Stop();
            }
        }

        [Fact]
        public void LoginAnswersACheckAndTheGameServerAndSendsOldClientsToTheUpdate()
        {
            using (var server = new Server(s => { s.exeVersion = "1.2"; s.exeUrl = "http://127.0.0.1/setup"; }))
            {
                var pc = server.Login("account", "pc 1", "1.2");
                Assert.Equal("pc 1", pc.account);
                Assert.NotEmpty(pc.check);
                Assert.Equal("127.0.0.1", pc.public_ip);
                Assert.Equal(server.settings.gamePort, pc.port);
                Assert.Equal("", pc.downloadData.exeUrl);
                // A token stands for one account; each login gives a new check.
                var sdk = server.Login("token", "t&k=1", "1.1.9");
                Assert.Equal("http://127.0.0.1/setup", sdk.downloadData.exeUrl);
                var again = server.Login("token", "t&k=1");
                Assert.Equal(sdk.account, again.account);
                Assert.NotEqual(sdk.check, again.check);
            }
        }

        [Fact]
        public void VerifyAsksForAPlayerThenCreatesItAndEntersTheGame()
        {
            using (var server = new Server())
            {
                var data = server.Login("account", "a1");
                var wrong = server.Connect(new LoginData_V1 { account = "a1", check = "old", port = data.port });
                server.Pump(() => wrong.Last("VerifyCallBack") != null);
                Assert.Equal(VerifyError.CheckFail, wrong.Last("VerifyCallBack")[0]);

                var client = server.Connect(data);
                server.Pump(() => client.Last("RequestCreatePlayer") != null);
                client.login.PostSend("CreatePlayer", "abc", "", 3);
                server.Pump(() => client.Last("CreatePlayerResult") != null);
                Assert.Equal(eCreatePlayerResult.LengthError, client.Last("CreatePlayerResult")[0]);
                client.login.PostSend("CreatePlayer", "wolfking", "", 3);
                server.Pump(() => client.Last("EnterGame") != null);
                Assert.Equal(eCreatePlayerResult.Success, client.Last("CreatePlayerResult")[0]);
                var player = (PlayerAsyncData)client.Last("EnterGame")[0];
                Assert.Equal(new[] { "wolfking", "a1" }, new[] { player.baseInfo.name, player.baseInfo.account });
                Assert.Equal(3, player.baseInfo.icon_id);
                Assert.Equal(new[] { 9, 12 }, player.serverListData.Values.Single().Select(r => r.player_count));

                var other = server.Connect(server.Login("account", "a2"));
                server.Pump(() => other.Last("RequestCreatePlayer") != null);
                other.login.PostSend("CreatePlayer", "wolfking", "", 1);
                server.Pump(() => other.Last("CreatePlayerResult") != null);
                Assert.Equal(eCreatePlayerResult.SameName, other.Last("CreatePlayerResult")[0]);

                // The same check enters again at once; the connection the player was in through is told.
                var back = server.Connect(data);
                server.Pump(() => back.Last("EnterGame") != null && client.Last("VerifyCallBack") != null);
                Assert.Equal(player.baseInfo.guid, ((PlayerAsyncData)back.Last("EnterGame")[0]).baseInfo.guid);
                Assert.Equal(VerifyError.ReLogin, client.Last("VerifyCallBack")[0]);
            }
        }

        [Fact]
        public void RenameKeepsNamesUniqueAndWithinTheirLength()
        {
            using (var server = new Server())
            {
                var alpha = server.Enter("a1", "alpha");
                server.Enter("a2", "bravo");
                var names = new[] { "bravo", "fifteen-letters", "charlie" };
                for (int i = 0; i < names.Length; i++)
                {
                    alpha.player.PostSend("ChangePlayerName", names[i]);
                    server.Pump(() => alpha.calls.Count(c => c.Key == "PlayerNameChange") > i);
                }
                Assert.Equal(new object[] { false, false, true }, alpha.calls.Where(c => c.Key == "PlayerNameChange").Select(c => c.Value[0]));
                Assert.Equal("charlie", ((ChatPlayerInfo)server.Ask(alpha, "GetPlayerInfo")).info.name);
            }
        }

        [Fact]
        public void FriendsApplyAndAgreeAndWorldCallsAnswerThroughTheTunnel()
        {
            using (var server = new Server())
            {
                Client alpha = server.Enter("a1", "alpha"), bravo = server.Enter("a2", "bravo");
                alpha.Tunnel(alpha.friend, "ApplyFriend", alpha.guid, bravo.guid);
                server.Pump(() => bravo.Last("AddReceiveApplyFriend") != null && alpha.Last("WorldFriendResult") != null);
                Assert.Equal("alpha", ((FriendInfo)bravo.Last("AddReceiveApplyFriend")[0]).mFriend.name);
                bravo.Tunnel(bravo.friend, "FriendAgree", bravo.guid, alpha.guid);
                server.Pump(() => alpha.Last("AddPlayerToFriend") != null && bravo.Last("AddPlayerToFriend") != null);
                var friend = (FriendInfo)alpha.Last("AddPlayerToFriend")[0];
                Assert.Equal(new object[] { FriendApplyState.IsFriend, "bravo" }, new object[] { friend.state, friend.mFriend.name });

                object valid = null;
                alpha.Tunnel(alpha.world, "DateIsValid").OnResult = r => valid = r;
                alpha.Tunnel(alpha.world, "GetChatPlayerInfo", bravo.guid);
                server.Pump(() => alpha.Last("SendChatPlayerInfo") != null && valid != null);
                Assert.Equal(false, valid);
                Assert.Equal("bravo", ((ChatPlayerInfo)alpha.Last("SendChatPlayerInfo")[0]).info.name);
            }
        }

        [Fact]
        public void GiftPacksOpenInTableOrderUpToTheDayCountAndTheirGiftsCanBeGiven()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Table");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "value.txt"), "id\tvalue\n63\t2");
            File.WriteAllText(Path.Combine(dir, "giftpack.txt"), "id\ttime\tpackid\n0\t0\t7\n1\t0\t8\n2\t0\t7");
            File.WriteAllText(Path.Combine(dir, "packs.txt"), "id\tprops1\ttype1\tnumber1\tprops2\ttype2\tnumber2\n7\t5\t1\t2\t0\t0\t0\n8\t6\t1\t1\t0\t0\t0");
            using (var server = new Server(s => s.resources = Path.GetDirectoryName(dir)))
            {
                Client alpha = server.Enter("a1", "alpha"), bravo = server.Enter("a2", "bravo");
                var first = (GiftPackData)server.Ask(alpha, "OpenGiftPacks");
                Assert.Equal(new[] { 1, 1 }, new[] { first.getDayCount, first.nextGiftPack });
                var second = (GiftPackData)server.Ask(alpha, "OpenGiftPacks");
                Assert.Equal(new[] { 2, -1 }, new[] { second.getDayCount, second.nextGiftPack });
                Assert.Null(server.Ask(alpha, "OpenGiftPacks"));
                Assert.Equal(new Dictionary<int, int> { { 5, 2 }, { 6, 1 } }, server.Ask(alpha, "GetPlayerGift"));

                Assert.Equal(true, server.Ask(alpha, "GivePlayerGift", bravo.guid, 6));
                Assert.Equal(false, server.Ask(alpha, "GivePlayerGift", bravo.guid, 6));
                Assert.Equal(1, ((ChatPlayerInfo)server.Ask(bravo, "GetPlayerInfo")).receive_gifts[6]);
            }
            Directory.Delete(Path.GetDirectoryName(dir), true);
        }
    }
}
