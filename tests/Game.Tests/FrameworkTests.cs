/*
 * Exercises the framework's shared helpers with no game running. These are TaskMgr's worker
 * threads, the object and array pools, MainLogic's run queue, the file logger, the word checker,
 * the argument and config readers and the string helpers. Worker and Creater record what TaskMgr
 * does to each worker, so the asserts can read it after Stop. Logger.LogCreater and TestSpeed.log
 * are static and are set back to null once used, so later Logger.Get calls do not pick up this
 * test's file log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// data holds the per-worker list that GetOrCreateData makes on first use, which the sum
        /// over creater.made below relies on.
        /// </summary>
        class Worker : IWorker
        {
            public object data { get; set; }
            public bool willExit { get; set; }
            public List<string> errors = new List<string>();
            public bool closed;
            public void OnClose() { closed = true; }
            public void OnProUpdate() { }
            public void OnAfterUpdate() { }
            public void OnExcTaskError(ITask task, Exception e) { lock (errors) errors.Add(e.Message); }
            public void OnError(string name, Exception e) { }
        }

        class Creater : IWorkerCreater
        {
            public List<Worker> made = new List<Worker>();
            public IWorker Create() { var w = new Worker(); made.Add(w); return w; }
        }

        [Fact]
        public void TaskMgrRunsTasksOnItsWorkersAndStops()
        {
            var creater = new Creater();
            // Started with two workers and a maximum of two. Stop(true) returns only after the
            // queue has run, since done is read right after it.
            var mgr = new TaskMgr(creater, 2, 2);
            mgr.Start();
            int done = 0, testThread = Environment.CurrentManagedThreadId;
            var threads = new HashSet<int>();
            for (int i = 0; i < 20; i++)
                mgr.AddTask(w =>
                {
                    lock (threads) threads.Add(Environment.CurrentManagedThreadId);
                    // Each worker's list is made on its first task and reused, so the lists of all
                    // workers made hold 20 entries between them.
                    var perWorker = (List<int>)w.GetOrCreateData(() => new List<int>());
                    perWorker.Add(1);
                    Interlocked.Increment(ref done);
                });
            // The throwing task is reported to its worker's OnExcTaskError, and the other twenty
            // tasks still run.
            mgr.AddTask(w => throw new InvalidOperationException("bad task"));

            mgr.Stop(true);

            Assert.Equal(20, done);
            Assert.DoesNotContain(testThread, threads);
            Assert.Equal(20, creater.made.Sum(w => w.data == null ? 0 : ((List<int>)w.data).Count));
            Assert.Equal(new[] { "bad task" }, creater.made.SelectMany(w => w.errors));
            Assert.All(creater.made, w => Assert.True(w.closed));
            Assert.Equal(0, mgr.workerCount);
        }

        [Fact]
        public void TaskMgrUpdateGrowsOneWorkerPerCallUpToMax()
        {
            var creater = new Creater();
            // No workers at first and at most two. Each Update adds one while tasks are waiting,
            // and the third Update stays at two.
            var mgr = new TaskMgr(creater, 0, 2);
            var gate = new ManualResetEventSlim();
            for (int i = 0; i < 5; i++)
                mgr.AddTask(w => gate.Wait());
            try
            {
                mgr.Update();
                Assert.Equal(1, mgr.workerCount);
                mgr.Update();
                mgr.Update();
                Assert.Equal(2, mgr.workerCount);
            }
            finally
            {
                gate.Set();
                mgr.Stop(true);
            }
        }

        class Item { }

        [Fact]
        public void PoolsHandBackWhatWasTakenBack()
        {
            // Hands out 4-byte arrays and keeps at most one pushed back.
            var arrays = new ArrayPool<byte>(4, 1);
            byte[] a = arrays.Pop(), b = arrays.Pop();
            Assert.Equal(4, a.Length);
            arrays.Push(a);
            arrays.Push(b); // past the limit of one: dropped
            Assert.Same(a, arrays.Pop());
            // b was not kept, so this Pop makes a new array.
            Assert.NotSame(b, arrays.Pop());
            Assert.Same(ArrayPool<int>.zero, ArrayPool<int>.zero);

            int made = 0;
            var pool = new Pool<Item>(() => { made++; return new Item(); });
            var x = pool.Pop();
            pool.Push(x);
            Assert.Same(x, pool.Pop());
            // The pool is empty again, so this Pop calls the factory and made reaches 2.
            pool.Pop();
            Assert.Equal(2, made);

            var space = new ThreadSpacePool<Item>();
            var y = space.Pop();
            space.Push(y);
            // On the same thread, the next Pop does not return the object just pushed.
            Assert.NotSame(y, space.Pop());

            // A full block of pushed objects comes back once this thread's block is used up.
            var popped = Enumerable.Range(0, 100).Select(i => BlockPool<Item>.Pop()).ToList();
            Assert.Equal(100, popped.Distinct().Count());
            popped.ForEach(BlockPool<Item>.Push);
            BlockPool<Item>.Push(new Item());
            // After the hundred pushes and one more, the next Pop returns the first object pushed.
            Assert.Same(popped[0], BlockPool<Item>.Pop());

            var main = new MainLogic();
            // MainLogic carries pools of 2048- and 16384-byte buffers, and the 2K pool gives back
            // a pushed buffer on the next Pop.
            var k2 = main.pool_2K.Pop();
            Assert.Equal(2048, k2.Length);
            main.pool_2K.Push(k2);
            Assert.Same(k2, main.pool_2K.Pop());
            Assert.Equal(16384, main.pool_16K.Pop().Length);
        }

        [Fact]
        public void MainLogicRunsActionsFromOtherThreadsInOrderOnItsOwn()
        {
            var logic = new MainLogic();
            var ran = new List<int>();
            var threads = new HashSet<int>();
            // More than one 1024-entry block of the queue.
            Task.Run(() =>
            {
                for (int i = 0; i < 3000; i++)
                {
                    int n = i;
                    logic.AddRun(() => { ran.Add(n); threads.Add(Environment.CurrentManagedThreadId); });
                }
                logic.AddRun(null);
            }).Wait();

            // Actions run only inside UpdateRun, on the calling thread, so ran and threads need no
            // lock. After two calls, all 3000 have run in the order they were added.
            logic.UpdateRun();
            logic.UpdateRun();
            Assert.Equal(Enumerable.Range(0, 3000), ran);
            Assert.Equal(new[] { Environment.CurrentManagedThreadId }, threads);

            logic.AddRun(() => ran.Add(-1));
            // Clear drops the queued action before it can run.
            logic.Clear();
            logic.UpdateRun();
            Assert.Equal(3000, ran.Count);
        }

        [Fact]
        public void LoggerWritesLinesToTheFileAtTheFlushLevel()
        {
            string path = Path.Combine(Path.GetTempPath(), "fwlog-" + Guid.NewGuid() + "/game.log");
            // The file is opened with FileShare.ReadWrite because the file log still holds it open
            // for writing.
            Func<string> read = () =>
            {
                using (var s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    return new StreamReader(s).ReadToEnd();
            };
            ILog log;
            // Logger.Get builds a log through LogCreater on a name's first request and returns the
            // same log after that. The creater is reset to null in finally.
            Logger.LogCreater = name => new FileLog(path, false) { console = false, flushLevel = eLogFlushLevel.WARN };
            try
            {
                log = Logger.Get("fw-test");
                Assert.Same(log, Logger.Get("fw-test"));
            }
            finally
            {
                Logger.LogCreater = null;
            }
            var safe = log.ToThreadSafe();

            safe.Log("first {0}", 1);
            // A plain log line is below the WARN flush level, so nothing has reached the file yet.
            Assert.Equal("", read());
            safe.LogWarning("second {0} {1}", "a", 2);
            // The warning reaches the flush level and writes both buffered lines, in order.
            var lines = read().Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("[LOG] first 1", lines[0].TrimEnd());
            Assert.EndsWith("[WARN] second a 2", lines[1].TrimEnd());

            // TestSpeed logs a section that runs past its limit.
            TestSpeed.log = log;
            // With a limit of -1 the empty section is already over it, and its line reaches the
            // file with the LogError flush below.
            using (new TestSpeed("slow", -1)) { }
            TestSpeed.log = null;
            log.LogError("flush");
            Assert.Contains("test speed slow use time:", read());
            log.Close();
        }

        [Fact]
        public void StringCheckMgrFindsListedWordsButNotAllowedOnes()
        {
            var check = new StringCheckMgr();
            check.addBlackStr("ass");
            check.addBlackStr("狼人杀");
            check.addWhiteStr("class");
            check.addBlackStr("110");
            // Every character from 0 to 9 is listed, which is why "room 1" is caught.
            check.AddBlackChars('0', '9');

            Assert.True(check.is_black("bad ass"));
            Assert.True(check.is_black("我是狼人杀高手"));
            Assert.True(check.is_black("call 110"));
            Assert.True(check.is_black("room 1"));
            // The allowed word class covers the ass inside classy, and part of a listed word does
            // not count.
            Assert.False(check.is_black("classy"));
            Assert.False(check.is_black("狼人 good"));

            // The longest listed word from a position is what a mask covers.
            var node = new StringCheckBlockNode();
            node.addStr("ab");
            node.addStr("abcd");
            // From index 1 of xabcde the longer abcd matches, so the block ends at 5. In xabce
            // only ab matches, ending at 3. At index 0 nothing starts, giving 0.
            Assert.Equal(5, node.findBlockEnd("xabcde", 1));
            Assert.Equal(3, node.findBlockEnd("xabce", 1));
            Assert.Equal(0, node.findBlockEnd("xabcde", 0));
        }

        [Fact]
        public void ConfigAndParamsHelpersReadTypedValues()
        {
            var args = new ParseParamsHelper("-", new[] { "run", "-port", "8080", "-debug", "-rate", "1.5", "-when", "2024-01-02 03:04:05", "-big", "300" });
            Assert.Equal(8080, args.ToInt("port", 0));
            Assert.True(args.HasKey("debug"));
            // A key followed straight by another key has an empty value. ToString returns that
            // empty string, while ToInt cannot parse it and gives the default 7.
            Assert.Equal("", args.ToString("debug", "x"));
            Assert.Equal(7, args.ToInt("debug", 7));
            Assert.Equal(1.5f, args.ToFloat("rate", 0));
            Assert.Equal(1.5, args.ToDouble("rate", 0));
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), args.ToTime("when", DateTime.MinValue));
            // 300 does not fit in a byte, so ToByte gives its default 9, while ToUInt reads it.
            Assert.Equal((byte)9, args.ToByte("big", 9));
            Assert.Equal(300u, args.ToUInt("big", 0));
            Assert.Equal("run", args.args[0]);

            var config = new ConfigHelper(new Dictionary<string, string> { { "on", "True" }, { "n", "x" } });
            Assert.True(config.ToBool("on", false));
            Assert.Equal(3, config.ToInt("n", 3));
            Assert.Equal("d", config.ToString("missing", "d"));
            Assert.Throws<ArgumentException>(() => new ParseParamsHelper("-", new[] { "-a", "1", "-a", "2" }));
        }

        [Fact]
        public void StringHelpersHashAndParseAddresses()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", StringUtil.GetMD5ByANSI("abc"));
            Assert.Equal("ce1473cf80c6b3fda8e3dfc006adc315", StringUtil.GetMD5("abc"));
            Assert.Equal("EFFCDF6AE5EB2FA2D27416D5F184DF9C259A7C79",
                StringHelper.ToHexString(StringUtil.GetHMAC_SHA1("Jefe", "what do ya want for nothing?")));
            Assert.Equal(new byte[] { 10, 255 }, StringHelper.ToByteArray("0AFF"));
            Assert.Equal("a/b", StringUtil.RemoveFileExt("a/b.txt"));
            // The ASCII letter counts one and the Chinese character counts two.
            Assert.Equal(3, StringHelper.ComputNameCharCount("a中"));

            string ip;
            int port;
            Assert.True(StringHelper.PirsAddr("127.0.0.1:9000", 80, out ip, out port));
            Assert.Equal(("127.0.0.1", 9000), (ip, port));
            Assert.True(StringHelper.PirsAddr("localhost", 80, out ip, out port));
            Assert.Equal(("localhost", 80), (ip, port));
            // The port is taken after the last colon, so an IPv6 address keeps its own colons.
            Assert.True(StringHelper.PirsAddr("fe80::1:8080", 80, out ip, out port));
            Assert.Equal(("fe80::1", 8080), (ip, port));
            Assert.False(StringHelper.PirsAddr("a:b:c", 80, out ip, out port));
            Assert.False(StringHelper.PirsAddr("host:x", 80, out ip, out port));
        }
    }
}
