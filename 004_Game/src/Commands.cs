/*
 * Commands are waits that run over several frames: a command starts when it is added to a
 * CommandSet, is updated each frame, and ends once, by finishing, by being cancelled, or when its
 * timeout (in seconds, none by default) runs out, which cancels it.
 */
using System;
using System.Collections.Generic;

namespace Game.Commands
{
    /// <summary>
    /// A command ends through ToEnd once only: isEnd is set before OnEnd runs, so a later ToFinish,
    /// ToCancel or timeout does nothing. hasFinished tells a finish from a cancel.
    /// </summary>
    public class BaseCommand
    {
        /// <summary>
        /// A value of -1 means no timeout, and any value of 0 or more counts.
        /// </summary>
        float mTimeout = -1;
        float mElapsed;

        public bool isEnd { get; private set; }

        public bool hasFinished { get; private set; }

        public BaseCommand()
        {
        }

        public BaseCommand(float timeout)
        {
            mTimeout = timeout;
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnUpdate(FrameTimer ft)
        {
        }

        protected virtual void OnEnd()
        {
        }

        internal void Start()
        {
            OnStart();
        }

        internal void Update(FrameTimer ft)
        {
            if (!isEnd)
                OnUpdate(ft);
            // Time counts only while the command is still running after OnUpdate. With a timeout
            // of 2 and 0.5-second frames, it cancels on the fourth update; a timeout of 0 cancels
            // on the first update, after one OnUpdate.
            if (!isEnd && mTimeout >= 0 && (mElapsed += ft.deltaTime) >= mTimeout)
                ToCancel();
        }

        public void ToFinish()
        {
            // The flag is set only if the command had not yet ended, so a cancelled command stays
            // unfinished.
            if (!isEnd)
                hasFinished = true;
            ToEnd();
        }

        public void ToCancel()
        {
            ToEnd();
        }

        public void ToEnd()
        {
            if (isEnd)
                return;
            isEnd = true;
            OnEnd();
        }
    }

    public class CommandSet
    {
        List<BaseCommand> mCommands = new List<BaseCommand>();
        ILog mLog;

        public CommandSet()
        {
        }

        public CommandSet(ILog log)
        {
            mLog = log;
        }

        public T AddCommand<T>(T cmd) where T : BaseCommand
        {
            mCommands.Add(cmd);
            // OnStart runs at once, before any Update. If it ends the command, the next Update
            // drops it.
            cmd.Start();
            return cmd;
        }

        public void Update(FrameTimer ft)
        {
            // The loop runs over a copy, so an update may add commands to this set; those added
            // get their first Update next frame.
            foreach (var cmd in mCommands.ToArray())
            {
                try
                {
                    cmd.Update(ft);
                }
                catch (Exception e)
                {
                    (mLog ?? MyLog._log).LogError("command {0} error:{1}", cmd.GetType().Name, e);
                    // Cancelling here means OnEnd still runs for a command that threw, and the
                    // RemoveAll below drops it.
                    cmd.ToCancel();
                }
            }
            mCommands.RemoveAll(cmd => cmd.isEnd);
        }

        public void Clear()
        {
            // Each command is cancelled from a copy, so OnEnd may touch this set, and every
            // command gets its OnEnd before the list is emptied.
            foreach (var cmd in mCommands.ToArray())
                cmd.ToCancel();
            mCommands.Clear();
        }
    }
}
