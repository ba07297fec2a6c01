/*
 * Runs queued tasks on a pool of worker threads. AddTask enqueues under a lock on the queue and
 * sets a manual-reset event. Each thread waits on that event for up to 100 ms, calls its worker's
 * pre-update hook, drains the queue, then calls the after-update hook. Update must be called
 * periodically from the owning thread. It prunes dead threads, adds one when the backlog exceeds
 * the live worker count, and retires one surplus worker after maxLifeTime idle seconds. The stop
 * methods raise exit flags and keep signalling until the threads end, and Stop(int) aborts any
 * thread still running after its grace period.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace Game
{
    public class TaskMgr : IDisposable
    {
        /// <summary>
        /// Enqueue and dequeue happen under a lock on this queue. Count is also read without the
        /// lock by Update, hasTaskWorking and the stop loops.
        /// </summary>
        Queue<ITask> mTasks = new Queue<ITask>();
        /// <summary>
        /// Second, per curTime, of the last enqueue or of the last Update that still saw a backlog.
        /// Idle retirement is measured from it.
        /// </summary>
        int mLastExcTime;

        /// <summary>
        /// Pairs one thread with its IWorker. mRunning is true while hooks or tasks are executing
        /// and is what hasTaskWorking reads.
        /// </summary>
        class ThreadWorker
        {
            public TaskMgr mgr;

            public Thread mThread;
            public bool mRunning = false;

            object _data;
            public object data
            {
                get
                {
                    return _data;
                }
                set
                {
                    _data = value;
                }
            }

            public IWorker worker;

            public bool willExit { get { return worker.willExit; } set { worker.willExit = value; } }

            /// <summary>
            /// Uses this wrapper's own _data field, which is separate from worker.data used by
            /// IWorkerExtern.GetOrCreateData.
            /// </summary>
            public object GetOrCreateData(Func<object> creator)
            {
                if(_data == null)
                {
                    _data = creator();
                }
                return _data;
            }

            /// <summary>
            /// Thread body: cycles until the exit flag is set, then calls OnClose once with
            /// mRunning held true so that hasTaskWorking reports the shutdown work.
            /// </summary>
            public void Start()
            {
                while(!willExit)
                {
                    _Run();
                }

                try
                {
                    mRunning = true;
                    worker.OnClose();
                }
                catch (Exception _e)
                {
                    worker.OnError("OnClose", _e);
                }
                mRunning = false;
            }

            private void _Run()
            {
                // Blocks until a task or stop signal arrives, or 100 ms pass. Without a signal,
                // OnProUpdate still runs about ten times a second.
                mgr.taskEvent.WaitOne(100);
                if (willExit)
                    return;

                try
                {
                    worker.OnProUpdate();
                }
                catch (Exception _e)
                {
                    worker.OnError("OnProUpdate", _e);
                }
                finally
                {
                    mRunning = false;
                }

                // Stays true while draining so that WaitAllFinish keeps waiting for tasks that
                // have been dequeued but are still running.
                mRunning = true;
                while (!willExit)
                {
                    // Exit is checked before each task, so tasks still queued when exit is set are
                    // left undone. A null result means the queue is empty, and FatchTask has then
                    // reset the event.
                    ITask task = mgr.FatchTask();
                    if (task == null)
                    {
                        break;
                    }
                    if (task != null)
                    {
                        try
                        {
                            task.Run(worker);
                        }
                        catch (Exception e)
                        {
                            // A throwing task is reported to the worker and the loop moves on to
                            // the next task.
                            worker.OnExcTaskError(task, e);
                        }
                    }
                }
                try
                {
                    worker.OnAfterUpdate();
                }
                catch (Exception _e)
                {
                    worker.OnError("OnAfterUpdate", _e);
                }
                finally
                {
                    mRunning = false;
                }
            }
        }

        
        /// <summary>
        /// Default worker used when no creator is given. Its hooks do nothing, and errors are
        /// written as warnings.
        /// </summary>
        public class Worker : IWorker
        {
            TaskMgr mgr;
            public Worker(TaskMgr _mgr)
            {
                mgr = _mgr;
            }

            public object data { get; set; }

            public bool willExit { get; set; }

            public void OnClose()
            {
			}

			public void OnProUpdate()
			{
			}

            public void OnAfterUpdate()
            {
            }

            public void OnExcTaskError(ITask task, Exception e)
            {
                SafeLog.LogWarning("Task Task Error: {0}, e:{1}", new object[] { task, e });
            }

            public void OnError(string name, Exception e)
            {
                SafeLog.LogWarning("Task Error:name {0}, e:{1}", new object[] { name, e });
            }
        }

        private class WorkerCreater : IWorkerCreater
        {
            public TaskMgr mgr;
            public IWorker Create()
            {
                return new Worker(mgr);
            }
        }

        /// <summary>
        /// A struct wrapping a delegate. It is boxed when queued as an ITask.
        /// </summary>
        struct FunctionTask : ITask
        {
            public Action<IWorker> mFun;
            public void Run(IWorker worker)
            {
                mFun(worker);
            }
        }

        List<ThreadWorker> mWorkers = new List<ThreadWorker>();
        /// <summary>
        /// Manual reset, so while set it wakes every waiting worker. It is set by AddTask and by
        /// stopping, and is reset only in FatchTask when the queue is empty and the pool is not
        /// exiting.
        /// </summary>
        ManualResetEvent mEvent = new ManualResetEvent(false);
        /// <summary>
        /// Seconds with no backlog before Update starts retiring workers above the minimum.
        /// </summary>
        int mMaxLifeTime = 30;

        int mMinWorkers;
        int mMaxWorkers;
        IWorkerCreater creater;

        bool mWillExit = false;

        public TaskMgr(int minWorkers, int maxWorkers)
            : this(null, minWorkers, maxWorkers)
        {   }

        public TaskMgr(IWorkerCreater _creater, int minWorkers, int maxWorkers)
        {
            // A null creator falls back to WorkerCreater, which makes the default Worker.
            if(_creater == null)
            {
                this.creater = new WorkerCreater {
                    mgr = this,
                };
            }
            else
            {
                this.creater = _creater;
            }
            
            this.mMinWorkers = minWorkers;
            this.mMaxWorkers = maxWorkers;
        }

        public int waitTaskCount
        {
            get { return this.mTasks.Count; }
        }

        public bool willExit
        {
            get { return mWillExit; }
        }

        public int minWorkerCount
        {
            get { return this.mMinWorkers; }
        }

        public int maxWorkerCount
        {
            get { return this.mMaxWorkers; }
        }

        internal ManualResetEvent taskEvent
        {
            get { return mEvent; }
        }

        public int maxLifeTime
        {
            get { return this.mMaxLifeTime; }
            set { this.mMaxLifeTime = value; }
        }

        public int workerCount
        {
            get { return this.mWorkers.Count; }
        }

        public void SetThreadCount(int min, int max)
        {
            this.mMinWorkers = min;
            this.mMaxWorkers = max;
        }

        public void Dispose()
        {
            NotifyStop();
            while (!IsAllStoped())
            {
                Thread.Sleep(100);
                taskEvent.Set();
            }

            if (mEvent != null)
            {
                mEvent.Close();
                mEvent = null;
            }
        }

        /// <summary>
        /// Spawns only the minimum count. More threads appear through Update or
        /// MakeWorkerToMaxLimit.
        /// </summary>
        public void Start()
        {
            for(int i=0; i<this.mMinWorkers; i++)
            {
                AddWorker();
            }
        }

        /// <summary>
        /// Whole seconds since TimeBaseMgr.cStartTime. It uses the TimeMgr singleton's value from
        /// its last Update when one exists, and otherwise the wall clock.
        /// </summary>
        public int curTime
        {
            get
            {
                TimeMgr timeMgr = TimeMgr.singleton;
                if (timeMgr != null)
                    return timeMgr.second;

                return (int)(DateTime.Now - TimeBaseMgr.cStartTime).TotalSeconds;
            }
        }

        public void AddTask(ITask task)
        {
            lock (this.mTasks)
            {
                this.mTasks.Enqueue(task);
                mLastExcTime = curTime;
                mEvent.Set();
            }
        }

        internal ITask FatchTask()
        {
            lock (this.mTasks)
            {
                if (this.mTasks.Count != 0)
                {
                    var task = this.mTasks.Dequeue();
                    return task;
                }
                else
                {
                    // While exiting, the event stays set so that stopping workers wake at once
                    // instead of after each 100 ms wait.
                    if(!mWillExit)
                        mEvent.Reset();
                    return null;
                }
            }
        }

        public void AddTask(Action<IWorker> doFun)
        {
            AddTask(new FunctionTask { mFun = doFun });
        }

        /// <summary>
        /// True if anything is queued or any worker is inside a hook or task. It does not lock, so
        /// the answer can be stale by the time it is used.
        /// </summary>
        public bool hasTaskWorking
        {
            get
            {
                if (mTasks.Count > 0)
                    return true;
                foreach (var worker in mWorkers)
                {
                    if (worker.mRunning)
                        return true;
                }
                return false;
            }
        }

        public void WaitAllFinish(DelegateT _update = null)
        {
            // Keeps signalling and calls Update on this thread so the pool can grow while the
            // backlog drains. The second loop then waits for in-flight work to end. There is no
            // time limit.
            while(mTasks.Count > 0)
            {
                taskEvent.Set();
                Thread.Sleep(100);
                Update();

                if (_update != null)
                    _update();
            }

            while(hasTaskWorking)
            {
                Thread.Sleep(100);
                taskEvent.Set();
                if (_update != null)
                    _update();
            }
        }

        /// <summary>
        /// Stops and waits with no time limit, polling every 100 ms until every thread has ended,
        /// then forgets the workers.
        /// </summary>
        public void Stop(bool bWaitFinish)
        {
            if (bWaitFinish)
                WaitAllFinish();

            NotifyStop();
            while (!IsAllStoped())
            {
                Thread.Sleep(100);
                taskEvent.Set();
            }

            mWorkers.Clear();
        }

        /// <summary>
        /// Flags the pool and every worker to exit, then sets the event so that blocked workers
        /// notice at once.
        /// </summary>
        public void NotifyStop()
        {
            mWillExit = true;
            foreach (var worker in this.mWorkers)
            {
                worker.willExit = true;
            }
            taskEvent.Set();
        }

        public void Stop(int _WaitTime)
        {
            // The queue is drained first with no limit before the grace period starts.
            while (this.mTasks.Count > 0)
            {
                Update();
                taskEvent.Set();
                Thread.Sleep(100);
            }

            NotifyStop();

            int lTime = Environment.TickCount;
            // _WaitTime is in milliseconds of Environment.TickCount. For example, 2000 gives the
            // threads about two seconds to end before they are aborted.
            int lMostWait = lTime + _WaitTime;
            while (Environment.TickCount < lMostWait)
            {
                if (IsAllStoped())
                    break;
                taskEvent.Set();
                Thread.Sleep(100);
            }

            foreach (var worker in this.mWorkers)
            {
                // ThreadState is a flag set, so this tests the Stopped bit rather than comparing
                // the whole value.
                if ((worker.mThread.ThreadState & ThreadState.Stopped) == 0)
                {
                    try
                    {
                        worker.mThread.Abort();
                    }
                    catch (Exception e)
                    {
                        SafeLog.Log("TaskMgr.Stop,{0}", new object[] { e });
                    }
                }
            }
            this.mWorkers.Clear();
        }

        /// <summary>
        /// Fills the pool to the maximum at once. For example, with 2 live workers and a maximum of
        /// 4, it adds 2 threads.
        /// </summary>
        public void MakeWorkerToMaxLimit()
        {
            int curWorkerCount = 0;
            for (int i = mWorkers.Count - 1; i >= 0; i--)
            {
                var worker = this.mWorkers[i];
                if (IsStoped(worker))
                {
                    this.mWorkers.RemoveAt(i);
                }
                else if (!worker.willExit)
                {
                    curWorkerCount++;
                }
            }

            for (; curWorkerCount < this.mMaxWorkers; curWorkerCount++)
            {
                AddWorker();
            }
        }

        /// <summary>
        /// mWorkers is not locked, so Update, Start and the stop methods must all run on the same
        /// owning thread.
        /// </summary>
        public void Update()
        {
            int curWorkerCount = 0;
            for(int i= mWorkers.Count - 1; i>=0; i--)
            {
                var worker = this.mWorkers[i];
                if (IsStoped(worker))
                {
                    this.mWorkers.RemoveAt(i);
                }
                else if (!worker.willExit)
                {
                    curWorkerCount++;
                }
            }

            //工作线程数需要调整
            if (mTasks.Count > 0)
            {
                // Grows by at most one thread per call. For example, 5 queued tasks with 2 live
                // workers and a maximum of 4 adds one thread now and possibly another on the next
                // call.
                if (mTasks.Count > curWorkerCount && curWorkerCount < this.mMaxWorkers)
                {
                    AddWorker();
                }

                mLastExcTime = curTime;
            }
            else if(curWorkerCount > this.mMinWorkers)
            {
                // For example, with mLastExcTime 100 and maxLifeTime 30, retirement starts at
                // second 130. Because mLastExcTime is not refreshed here, each later idle call
                // retires one more worker until only the minimum remain.
                if(curTime >= mLastExcTime + mMaxLifeTime)
                {
                    for (int i = mWorkers.Count - 1; i >= 0; i--)
                    {
                        var worker = this.mWorkers[i];
                        if (!worker.willExit)
                        {
                            // Only one worker is flagged per call. Setting the event wakes it so
                            // it can exit instead of waiting out its 100 ms timeout.
                            worker.willExit = true;
                            mEvent.Set();
                            break;
                        }
                    }
                }
            }
        }

        private void AddWorker()
        {
            var worker = new ThreadWorker
            {
                mgr = this,
                worker = creater.Create(),
            };
            worker.mThread = new Thread(()=> {
                worker.Start();
            });
            // The worker is added to the list only after its thread has started, and it is never
            // added when creation throws.
            worker.mThread.Start();

            this.mWorkers.Add(worker);
        }

        bool IsStoped(ThreadWorker worker)
        {
            ThreadState ts = worker.mThread.ThreadState;
            // Compares the whole ThreadState value with Stopped or Aborted, unlike the bit test in
            // Stop(int).
            return ts == ThreadState.Stopped || ts == ThreadState.Aborted;
        }

        bool IsAllStoped()
        {
            foreach(var worker in mWorkers)
            {
                if (!IsStoped(worker))
                    return false;
            }
            return true;
        }
    }
}
