/*
 * Tests of the TCP remoting stack over 127.0.0.1: a ServerService hosting a logic that a ClientNet
 * uses and that calls the client back, the heartbeat that closes a silent connection, the relay,
 * tunnelled calls, and the framing, sequence numbers, acknowledgements and error paths under them.
 * They share the process-wide clock and pools, so they run alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Game.Messages;
using Game.Net;
using Game.NetObject;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test interface takes its own type number. MsgMethod gives each method's id within its
    /// interface.
    /// </summary>
    [MsgType8(245)]
    public interface ITestService
    {
        [MsgMethod(0)] int Add(int a, int b);
        [MsgMethod(1)] void Note(string text);
        [MsgMethod(2)] void SendToWorld(Guid guid, SysBuffer buff);
        /// <summary>
        /// Throws on the server; the bad-message test shows that such a failing call closes the
        /// caller's connection.
        /// </summary>
        [MsgMethod(3)] void Fail();
    }

    [MsgType8(246)]
    public interface ITestClient
    {
        [MsgMethod(0)] string Echo(string text);
        [MsgMethod(1)] void WorldResult(Guid guid, SysBuffer buff);
    }

    [MsgType8(247)]
    public interface ITestWorld
    {
        [MsgMethod(0)] List<PlayerRankData> Ranks(int count, string name);
    }

    /// <summary>
    /// Turns off parallel runs for every class in the "net" collection, because they share
    /// TimeMgr.singleton and ClientHarness.
    /// </summary>
    [CollectionDefinition("net", DisableParallelization = true)]
    public class NetCollection
    {
    }

    [Collection("net")]
    public class NetTests
    {
        /// <summary>
        /// One logic is made for each connection that asks for the "test" service. The instance
        /// given to RegCreator only serves as the factory through Create().
        /// </summary>
        class TestLogic : ServerServiceLogic, ITestService, ITestWorld, IServerServiceLogicCreator
        {
            public IMessageSender client;
            public string echoed;
            public List<string> notes = new List<string>();
            TranseSenderHelper world;
            /// <summary>
            /// Pending tunnelled calls wait up to this span. The overdue test finds them answered
            /// 16 seconds on, and not at once.
            /// </summary>
            TranseMessageHelper pending = new TranseMessageHelper(15);

            public string serviceType { get { return "test"; } }
            public ServerServiceLogic Create() { return new TestLogic(); }

            public override void Create(ServerNetChannelSink _net, ConnectInfoData info)
            {
                // Must run first, since the net used below is set by the base Create.
                base.Create(_net, info);
                net.AddReciver(typeof(ITestService), this);
                client = net.AddSender(typeof(ITestClient));
                world = new TranseSenderHelper(net.remotingTypes);
            }

            public int Add(int a, int b)
            {
                // Calls the client back before returning the sum. The echo arrives later, so tests
                // pump until both the sum and echoed are set.
                client.Send("Echo", "sum").OnResult = r => echoed = (string)r;
                return a + b;
            }

            public void Note(string text) { notes.Add(text); }
            public void Fail() { throw new InvalidOperationException("fail"); }

            public void SendToWorld(Guid guid, SysBuffer buff)
            {
                // The reply route for the guid is registered before the call runs, so
                // RemoveMessage finds it. The route then posts the answer buffer back as
                // WorldResult.
                pending.AddMessage(guid, (g, answer) => client.PostSend("WorldResult", g, answer));
                pending.RemoveMessage(guid, world.Call(this, false, buff));
            }

            public List<PlayerRankData> Ranks(int count, string name)
            {
                // Rankings run 1 to count; for example, count 2 gives rankings 1 and 2, both under
                // the given name.
                return Enumerable.Range(1, count).Select(i => new PlayerRankData { name = name, ranking = i }).ToList();
            }
        }

        class TestClient : ITestClient
        {
            public TranseSenderHelper world;
            public string Echo(string text) { return text + "!"; }
            /// <summary>
            /// Hands the buffer to the helper that made the call. The helper matches the guid and
            /// fires that call's OnResult.
            /// </summary>
            public void WorldResult(Guid guid, SysBuffer buff) { world.Result(this, guid, buff); }
        }

        /// <summary>
        /// Registers the library's assembly and this one, so INet, IServerService and the test
        /// interfaces all resolve. Each side gets its own catalog.
        /// </summary>
        static RemotingTypeCatchMgr Types()
        {
            var types = new RemotingTypeCatchMgr();
            types.RegAssembly(typeof(INet).Assembly);
            types.RegAssembly(typeof(NetTests).Assembly);
            return types;
        }

        /// <summary>
        /// With later 0, returns the freshly updated shared clock. Otherwise it returns wall time
        /// moved forward by that many seconds, which lets timeouts pass without sleeping.
        /// </summary>
        static TimeInfo Now(int later)
        {
            TimeMgr.singleton.Update();
            return later == 0 ? TimeMgr.singleton.curTime : TimeBaseMgr.makeTimeInfo(DateTime.Now.AddSeconds(later));
        }

        /// <summary>
        /// A ServerService on a free port with the test logic, and a ClientNet that asks for the
        /// service each time it connects.
        /// </summary>
        class Link : IDisposable
        {
            public ServerService server;
            public ClientNet client;
            public List<TestLogic> logics = new List<TestLogic>();
            public TestClient receiver = new TestClient();
            public IMessageSender test;
            public Guid guid = Guid.NewGuid();
            public int port = ServerProcess.FreePort(), connected, closed;

            public Link(Action<ServerNetChannelSink> onNet = null)
            {
                // Creates the clock once per process; the constructor is relied on to fill
                // TimeMgr.singleton.
                if (TimeMgr.singleton == null)
                    new TimeMgr();
                server = new ServerService(new ArrayPool<byte>(2048), Types());
                server.RegCreator(new TestLogic());
                // Records every logic in creation order, and lets a test set up the server side of
                // each new connection.
                server.onCreateLogic += l => { logics.Add((TestLogic)l); if (onNet != null) onNet(l.net); };
                server.Start("test", port);
                var types = Types();
                client = new ClientNet(new ArrayPool<byte>(2048), types, "test");
                receiver.world = new TranseSenderHelper(types);
                client.AddReciver(typeof(ITestClient), receiver);
                test = client.AddSender(typeof(ITestService));
                var service = client.AddSender(typeof(IServerService));
                // UseService is posted on every connect, so a reconnect creates a second logic
                // with the same guid and the parameter k=v.
                client.onConnected += n =>
                {
                    connected++;
                    service.PostSend("UseService", "test", guid, new Dictionary<string, string> { { "k", "v" } });
                };
                client.OnCloseEvent += n => closed++;
                client.Connect("127.0.0.1", port);
                // The constructor returns only after the server has made the first logic.
                Pump(() => logics.Count == 1);
            }

            public TestLogic logic { get { return logics.Last(); } }

            /// <summary>
            /// Drives server and client on this one thread with the same time, then sleeps briefly.
            /// If done stays false for 5 seconds, the test fails.
            /// </summary>
            public void Pump(Func<bool> done, int later = 0)
            {
                var watch = Stopwatch.StartNew();
                while (!done())
                {
                    Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
                    var t = Now(later);
                    server.Update(t);
                    client.Update(t);
                    Thread.Sleep(1);
                }
            }

            public void Dispose()
            {
                client.Dispose();
                server.Stop();
            }
        }

        [Fact]
        public void ClientUsesHostedServiceAndServerCallsBack()
        {
            using (var link = new Link())
            {
                Assert.Equal(link.guid, link.logic.guid);
                Assert.Equal("v", link.logic._params.ToString("k", null));
                object sum = null;
                link.test.Send("Add", 2, 3).OnResult = r => sum = r;
                link.Pump(() => sum != null && link.logic.echoed != null);
                Assert.Equal(5, sum);
                Assert.Equal("sum!", link.logic.echoed);
            }
        }

        [Fact]
        public void HeartbeatClosesSilentConnectionAndClientReconnects()
        {
            // The server side drops a connection that receives nothing for 2 time units, and the
            // client retries after 1.
            using (var link = new Link(net => net.SetReciveActiveTimeOut(2)))
            {
                link.client.SetReConnectInterval(1);
                int rounds = 0;
                // Twenty real-time rounds show that the heartbeat keeps the link open.
                link.Pump(() => ++rounds > 20);
                Assert.True(link.client.IsConnected);
                // Pumping with the clock 5 seconds ahead passes the timeout, so the server closes
                // the link and the client sees one close. Real-time pumping then lets it reconnect
                // and make a second logic.
                link.Pump(() => link.closed == 1, 5);
                link.Pump(() => link.logics.Count == 2);
                Assert.Equal(2, link.connected);
                Assert.True(link.logics[0].net.channel.IsClosed);
            }
        }

        [Fact]
        public void RelayPairsTwoSocketsByGuidAndPassesBytesBothWays()
        {
            int port = ServerProcess.FreePort();
            var relay = new ExchangeServer(2, 1024);
            relay.Start(port);
            // Bytes sent before a pairing are dropped, and the relay still sees their sender leave,
            // which frees its place for b.
            var c = new TcpClient("127.0.0.1", port) { NoDelay = true };
            // A socket introduces itself by sending its 16-byte guid first.
            c.Client.Send(Guid.NewGuid().ToByteArray());
            Thread.Sleep(100);
            c.Client.Send(new byte[20]);
            Thread.Sleep(100);
            c.Close();
            Guid ga = Guid.NewGuid(), gb = Guid.NewGuid();
            var a = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
            var b = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
            a.Client.Send(ga.ToByteArray());
            b.Client.Send(gb.ToByteArray());
            var watch = Stopwatch.StartNew();
            // Polls until the relay has both guids connected and pairs them.
            while (!relay.EstateP2PExchange(ga, gb))
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "not paired");
                Thread.Sleep(5);
            }
            a.Client.Send(new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, Receive(b.Client, 3));
            b.Client.Send(new byte[] { 4, 5, 6, 7, 8 });
            Assert.Equal(new byte[] { 4, 5, 6, 7, 8 }, Receive(a.Client, 5));
            a.Client.Send(new byte[] { 9 });
            Assert.Equal(new byte[] { 9 }, Receive(b.Client, 1));
            // A 20000-byte burst, far larger than one receive, must arrive complete and in order.
            // The byte cast makes the values repeat 0 to 255.
            var burst = Enumerable.Range(0, 20000).Select(i => (byte)i).ToArray();
            a.Client.Send(burst);
            Assert.Equal(burst, Receive(b.Client, burst.Length));
            relay.Stop();
            a.Close();
            b.Close();
        }

        /// <summary>
        /// Loops because one TCP receive may return fewer bytes than asked. On a and b, the
        /// 5-second receive timeout turns a stall into an exception.
        /// </summary>
        static byte[] Receive(Socket socket, int count)
        {
            var data = new byte[count];
            for (int n = 0; n < count; )
                n += socket.Receive(data, n, count - n, SocketFlags.None);
            return data;
        }

        [Fact]
        public void TunnelledCallRunsOnFarSideAndAnswersThroughBuffer()
        {
            using (var link = new Link())
            {
                // Make builds the call without sending it. MakeSend wraps it into a guid and
                // buffer, the server runs it through SendToWorld, and WorldResult resolves it.
                var call = link.client.AddSender(typeof(ITestWorld)).Make("Ranks", 2, "wolf");
                object answer = null;
                call.OnResult = r => answer = r;
                var info = link.receiver.world.MakeSend(call);
                link.test.Send("SendToWorld", info.guid, info.buff);
                link.Pump(() => answer != null);
                var ranks = Assert.IsType<List<PlayerRankData>>(answer);
                Assert.Equal(new[] { 1, 2 }, ranks.Select(r => r.ranking));
                Assert.All(ranks, r => Assert.Equal("wolf", r.name));
            }
        }

        [Fact]
        public void TunnelHelpersAnswerOverdueAndSkippedCallsWithNull()
        {
            if (TimeMgr.singleton == null)
                new TimeMgr();
            var types = Types();
            var sender = new TranseSenderHelper(types);
            var world = types.FindByType(typeof(ITestWorld));
            var first = MessageCall.Make(world, false, "Ranks", 1, "a");
            var second = MessageCall.Make(world, false, "Ranks", 1, "b");
            var answers = new List<object>();
            first.OnResult = answers.Add;
            second.OnResult = answers.Add;
            var info1 = sender.MakeSend(first);
            var info2 = sender.MakeSend(second);
            var pending = new TranseMessageHelper(15);
            var overdue = new List<Guid>();
            // An empty buffer is how the helper answers a call that is overdue.
            pending.AddMessage(info1.guid, (g, b) => { if (b.length == 0) overdue.Add(g); });
            pending.Update(Now(0));
            Assert.Empty(overdue);
            pending.Update(Now(16));
            Assert.Equal(new[] { info1.guid }, overdue);
            // The answer to the second call completes the unanswered first one with null.
            sender.Result(null, info2.guid, new TranseSenderHelper(types).Call(new TestLogic(), false, info2.buff));
            Assert.Null(answers[0]);
            Assert.Equal("b", Assert.IsType<List<PlayerRankData>>(answers[1])[0].name);
        }

        /// <summary>
        /// Writes the messages back to back in wire framing, so raw sockets can send them as a
        /// client would.
        /// </summary>
        static byte[] Frames(params IMessage[] msgs)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            foreach (var msg in msgs)
                ChannelSink.WriteMessage(writer, msg);
            return stream.ToArray();
        }

        /// <summary>
        /// Fixes the call id, so raw frames carry known ids. 255 is used for UseService.
        /// </summary>
        static MessageCall Call(RemotingTypeCatchMgr types, Type type, uint id, string name, params object[] args)
        {
            var call = MessageCall.Make(types.FindByType(type), false, name, args);
            call.SetID(id);
            return call;
        }

        [Fact]
        public void FramesSplitAcrossReadsAndChunksArriveWhole()
        {
            using (var link = new Link())
            {
                var types = Types();
                // A 9003-character note makes one frame that spans many reads.
                string text = new string('x', 9000) + "end";
                var bytes = Frames(
                    Call(types, typeof(IServerService), 255, "UseService", "test", Guid.NewGuid(), new Dictionary<string, string>()),
                    Call(types, typeof(ITestService), 0, "Note", "a"),
                    Call(types, typeof(ITestService), 1, "Note", text));
                var raw = new TcpClient("127.0.0.1", link.port) { NoDelay = true };
                int[] sizes = { 1, 2, 3, 5, 4093 };
                // Sends in pieces of 1, 2, 3, 5 and 4093 bytes in turn, with a pause after each.
                // Lengths and bodies are therefore split across reads and must be reassembled.
                for (int at = 0, i = 0; at < bytes.Length; i++)
                {
                    int n = Math.Min(sizes[i % sizes.Length], bytes.Length - at);
                    raw.Client.Send(bytes, at, n, SocketFlags.None);
                    at += n;
                    Thread.Sleep(1);
                }
                // The raw socket's UseService makes the second logic, which is the one logic now
                // names.
                link.Pump(() => link.logics.Count == 2 && link.logic.notes.Count == 2);
                Assert.Equal(new[] { "a", text }, link.logic.notes);
                // The queued client's long note travels through the chunked send queues too.
                link.test.PostSend("Note", text);
                link.Pump(() => link.logics[0].notes.Count == 1);
                Assert.Equal(text, link.logics[0].notes[0]);
                raw.Close();
            }
        }

        [Fact]
        public void CallIdsWrapAroundAndEachCallIsAnsweredOrAcknowledged()
        {
            using (var link = new Link())
            {
                var answers = new Dictionary<int, object>();
                int n = 0;
                // 300 calls in three pumped batches. Even k calls Add and gets k+1; odd k calls
                // the void Note, whose acknowledgement reaches OnResult as null and is recorded as
                // "acked".
                for (int batch = 0; batch < 3; batch++)
                {
                    for (int i = 0; i < 100; i++, n++)
                    {
                        // A copy per pass, so each callback records its own index.
                        int k = n;
                        if (k % 2 == 0)
                            link.test.Send("Add", k, 1).OnResult = r => answers[k] = r;
                        else
                            link.test.Send("Note", k.ToString()).OnResult = r => answers[k] = r ?? "acked";
                    }
                    link.Pump(() => answers.Count == n);
                }
                for (int k = 0; k < n; k++)
                    Assert.Equal(k % 2 == 0 ? (object)(k + 1) : "acked", answers[k]);
                // Notes arrive in the order sent: the odd numbers from 1 to 299.
                Assert.Equal(Enumerable.Range(0, n).Where(k => k % 2 == 1).Select(k => k.ToString()), link.logic.notes);
            }
        }

        [Fact]
        public void BadMessagesCloseTheConnection()
        {
            using (var link = new Link())
            {
                var types = Types();
                var useService = Call(types, typeof(IServerService), 255, "UseService", "test", Guid.NewGuid(), new Dictionary<string, string>());
                var unknownType = new byte[] { 3, 0, 0, 0, 199, 0, 0 };
                var tooLong = BitConverter.GetBytes(MessageHeder.MAX_BYTE_COUNT + 1);
                // Each case goes on its own raw socket: INet's Active, a call that throws after a
                // valid UseService, an unknown type, and a lone length one past
                // MessageHeder.MAX_BYTE_COUNT.
                var cases = new[]
                {
                    Frames(Call(types, typeof(INet), 5, "Active")),
                    Frames(useService, Call(types, typeof(ITestService), 0, "Fail")),
                    unknownType,
                    tooLong,
                };
                foreach (var bytes in cases)
                {
                    var raw = new TcpClient("127.0.0.1", link.port);
                    raw.Client.Send(bytes);
                    link.Pump(() => Closed(raw.Client));
                    raw.Close();
                }
                // Closing the bad sockets leaves the Link's own connection untouched.
                Assert.True(link.client.IsConnected);
            }
        }

        static bool Closed(Socket socket)
        {
            try
            {
                // Readable with zero bytes received means the peer closed. A socket error counts
                // as closed too.
                return socket.Poll(0, SelectMode.SelectRead) && socket.Receive(new byte[4096]) == 0;
            }
            catch (SocketException)
            {
                return true;
            }
        }

        [Fact]
        public void ArgumentsKeepNullsEnumsAndCollectionsAndMissingOnesReadAsDefaults()
        {
            // The serializer writes values by position against this type list. It includes a null
            // string, two enums and an empty string.
            var types = new[] { typeof(string), typeof(int), typeof(Guid), typeof(FriendApplyState), typeof(LogLevel),
                typeof(Dictionary<string, string>), typeof(List<PlayerRankData>), typeof(SysBuffer), typeof(string) };
            var values = new object[] { null, 7, Guid.NewGuid(), FriendApplyState.SelfApply, LogLevel.Error,
                new Dictionary<string, string> { { "a", "" } }, new List<PlayerRankData>(), new SysBuffer { data = new byte[] { 9 } }, "" };
            var serializer = new ArrayTypesSerializer(types);
            var stream = new MemoryStream();
            serializer.Serialize(stream, values);
            stream.Position = 0;
            var back = new object[types.Length];
            serializer.Deserialize(stream, back);
            Assert.Equal(values.Take(7), back.Take(7));
            // SysBuffer is compared by its bytes.
            Assert.Equal(new byte[] { 9 }, ((SysBuffer)back[7]).data);
            // The empty string comes back as empty, unlike the null at index 0.
            Assert.Equal("", back[8]);
            Assert.Equal(stream.Length, stream.Position);
            // Reading from only the first byte leaves the later arguments at their types'
            // defaults, as the next line checks.
            serializer.Deserialize(new MemoryStream(stream.ToArray(), 0, 1), back);
            Assert.Equal(new object[] { null, 0, Guid.Empty, FriendApplyState.None, LogLevel.Log }, back.Take(5));
        }
    }
}
