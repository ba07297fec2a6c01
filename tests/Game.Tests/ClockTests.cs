/*
 * Drives the game's clock and timers by hand, and each test asserts what one known step delivered.
 * At sets TimeMgr's time to a number of seconds past T0 and runs one Update, so every callback
 * fires inside that step. T0 is two seconds before 10:00:00, so the daily and weekly 10:00 windows
 * open between the samples at 1 and 3. Tests that create a TimeMgr or TimerMgr clear those
 * singletons at the end, so the next test can create them again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Game;
using Game.Period;
using Xunit;

namespace Game.Tests
{
    // TimeMgr and TimerMgr are process singletons, so every test that drives them lives here.
    public class ClockTests
    {
        // Monday 2024-01-01 09:59:58.
        static readonly DateTime T0 = new DateTime(2024, 1, 1, 9, 59, 58);

        static void At(TimeBaseMgr tm, int sec)
        {
            tm.SetTime(T0.AddSeconds(sec));
            tm.Update();
        }

        [Fact]
        public void TimeMgrEventsFireAtTheirSecondAndRepeat()
        {
            var tm = new TimeMgr();
            At(tm, 0);
            long t0 = tm.secondL, frameMs = 0;
            int once = 0, twice = 0;
            var every2 = new List<long>();
            // The frame callback gets the milliseconds since the previous Update. The last gap,
            // from 2 to 6, is about 4000, which is what the InRange below allows.
            tm.AddFrameUpdate(f => frameMs = f.lElapse);
            var handle = tm.AddEvent(2, t => every2.Add(t.secondL - t0));
            tm.AddOnceEvent(1, t => once++);
            // By the asserts, this fires at 1 and once more by 6, then no further.
            tm.AddEventEx(1, 2, t => twice++);

            At(tm, 1);
            Assert.Equal((1, 1, 0), (once, twice, every2.Count));
            At(tm, 2);
            At(tm, 6);
            // The 2 s event catches up on 4 and 6 within the one Update at 6.
            Assert.Equal(new long[] { 2, 6, 6 }, every2);
            Assert.Equal((1, 2), (once, twice));
            Assert.InRange(frameMs, 3990, 4100);

            tm.RemoveEvent(handle);
            At(tm, 10);
            // After RemoveEvent the 2 s event adds nothing, though 8 and 10 fall due by the Update
            // at 10.
            Assert.Equal(3, every2.Count);
            tm.ClearSingleton();
        }

        class Recorder : ITimerEventResponder
        {
            public List<string> log = new List<string>();
            public Func<long> now;
            public override void OnStart() { log.Add("start@" + now()); }
            public override void OnInterval() { log.Add("interval@" + now()); }
            public override void OnStop() { log.Add("stop@" + now()); }
            public override void OnDestroy() { log.Add("destroy@" + now()); }
        }

        [Fact]
        public void TimerMgrDailyWeeklyAndCountdownTimersFireAtTheirTime()
        {
            var tm = new TimeMgr();
            At(tm, 0);
            var timers = new TimerMgr();
            Func<long> now = () => tm.secondL - TimeBaseMgr.makeTimeInfo(T0).secondL;
            var daily = new Recorder { now = now };
            var weekly = new Recorder { now = now };
            var countdown = new Recorder { now = now };
            // Every day at 10:00:00 for 60 s, an interval every 20 s.
            timers.CreatePeriodTimer(new t_loop_time_point { year = -1, month = -1, day = -1, hour = 10 }, 60, 20)
                .AttachAndRegEventResponder(daily);
            // Mondays at 10:00:00 for 60 s.
            timers.CreatePeriodWeekTimer(new t_week_point { dayofweek = 1, hour = 10 }, 60, -1)
                .AttachAndRegEventResponder(weekly);
            // 5 s from now, for 10 s.
            var calc = timers.CreateCalculagraph(5, 10, -1);
            calc.AttachAndRegEventResponder(countdown);

            // The daily window runs from 2 to 62 s past T0 with 20 s intervals. Sampled at 23 and
            // then 64, it logs only one interval for that whole gap before stopping.
            foreach (int s in new[] { 1, 3, 5, 23, 64 })
                At(tm, s);

            // The tick that ends the window still delivers its due interval first.
            Assert.Equal(new[] { "start@3", "interval@23", "interval@64", "stop@64" }, daily.log);
            Assert.Equal(new[] { "start@3", "stop@64" }, weekly.log);
            // The countdown starts at 5 and is due to stop at 15. The next sample, 23, both stops
            // and destroys it.
            Assert.Equal(new[] { "start@5", "stop@23", "destroy@23" }, countdown.log);
            // A destroyed timer is gone from the manager but keeps the state eDestroy on the
            // object held here.
            Assert.Null(timers.GetTimerByID(calc.id));
            Assert.Equal(eTimerState.eDestroy, calc.state);

            timers.Distroy();
            timers.ClearSingleton();
            tm.ClearSingleton();
        }

        [Fact]
        public void DependentTimerWaitsForItsDependencyAndDestroyStopsItFirst()
        {
            var tm = new TimeMgr();
            At(tm, 0);
            var timers = new TimerMgr();
            var rec = new Recorder { now = () => tm.secondL - TimeBaseMgr.makeTimeInfo(T0).secondL };
            var window = timers.CreatePeriodWeekTimer(new t_week_point { dayofweek = 1, hour = 10 }, 60, -1);
            var dependent = timers.CreateCalculagraph(0, -1, -1);
            // This countdown starts at once and has no end, yet it waits for the window it depends
            // on. Nothing happens at 1, and it starts at 3, after the window opens at 2.
            dependent.SetDependTimer(window);
            dependent.AttachAndRegEventResponder(rec);

            At(tm, 1);
            Assert.Empty(rec.log);
            At(tm, 3);
            timers.DistroyTimer(dependent);
            // DistroyTimer does not stop the timer at once. It stops and is then destroyed in the
            // next Update, at 4.
            Assert.Equal(eTimerState.eRunning, dependent.state);
            At(tm, 4);

            Assert.Equal(new[] { "start@3", "stop@4", "destroy@4" }, rec.log);
            Assert.Null(timers.GetTimerByID(dependent.id));
            timers.Distroy();
            timers.ClearSingleton();
            tm.ClearSingleton();
        }

        [Fact]
        public void EventMgrCompletesOrTimesOutOnce()
        {
            var tm = new TimeBaseMgr();
            At(tm, 0);
            var mgr = new EventMgr(tm);
            var results = new List<string>();
            Action<EventMgr.IEvent, object, bool> record = (e, v, timeout) => results.Add(e.id + ":" + v + ":" + timeout);
            var answered = mgr.OpenEvent(2);
            answered.onResult += record;
            var late = mgr.OpenEvent(2);
            late.onResult += record;

            mgr.SetResult(answered.id, "ok");
            // Both events have a 2 s timeout. answered got its result in time, and late times out
            // in this Update with a null value, which prints as empty.
            At(tm, 3);
            mgr.SetResult(late.id, "too late");
            // Results for events that have already finished are dropped, so each event reports
            // once.
            mgr.SetResult(answered.id, "again");

            Assert.Equal(new[] { answered.id + ":ok:False", late.id + "::True" }, results);
        }

        [Fact]
        public void ThreadSafeEventMgrTakesResultsFromOtherThreadsAndTimesOut()
        {
            var tm = new TimeMgr();
            At(tm, 0);
            var mgr = new ThreadSafeEventMgr();
            var answered = mgr.OpenEvent(3);
            var unanswered = mgr.OpenEvent(3);

            // SetResult comes from a pool thread, and Wait returns true once the result is in,
            // within 5 s.
            Task.Run(() => mgr.SetResult(answered.id, 42));
            Assert.True(ThreadSafeEventMgr.Wait(answered, 5));
            Assert.Equal(42, answered.result);

            tm.SetTime(T0.AddSeconds(4));
            // The clock is now 4 s on, past the 3 s timeout. Each TimeMgr Update is fed to the
            // manager, which times the event out, so Wait returns false.
            Assert.False(ThreadSafeEventMgr.Wait(() => mgr.Update(tm.Update()), unanswered, 5));
            Assert.True(unanswered.isTimeout);
            mgr.SetResult(unanswered.id, 1);
            Assert.False(unanswered.hasResult);
            tm.ClearSingleton();
        }
    }
}
