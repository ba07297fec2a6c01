/*
 * The worker side of TaskMgr: an ITask runs on a worker thread with that thread's IWorker, which
 * an IWorkerCreater makes per thread. The worker's hooks run around each round of tasks, on close
 * and on errors; data keeps whatever the tasks of that thread share.
 */
using System;

namespace Game
{
    public interface ITask
    {
        void Run(IWorker worker);
    }

    public interface IWorker
    {
        object data { get; set; }
        bool willExit { get; set; }
        void OnClose();
        void OnProUpdate();
        void OnAfterUpdate();
        void OnExcTaskError(ITask task, Exception e);
        void OnError(string name, Exception e);
    }

    public interface IWorkerCreater
    {
        IWorker Create();
    }
}
