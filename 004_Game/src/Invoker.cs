/*
 * Runs a function once after a delay. Invoke gives a handle that can cancel the call before it
 * runs; TryUpdate, called each frame, runs the calls whose time has come, in the order of their
 * time; Clrea drops every call still waiting.
 */
using System.Collections.Generic;

namespace Invoker
{
    public interface IInvoke
    {
        void Cancel();
    }
}

namespace Game
{
    public class Invoker
    {
        public delegate void InvokeFun();

        class Call : global::Invoker.IInvoke
        {
            public double time;
            public InvokeFun fun;

            public void Cancel()
            {
                fun = null;
            }
        }

        List<Call> mCalls = new List<Call>();
        double mNow;

        public global::Invoker.IInvoke Invoke(float delaySeconds, InvokeFun fun)
        {
            Call call = new Call() { time = mNow + delaySeconds, fun = fun };
            int i = mCalls.FindLastIndex(c => c.time <= call.time);
            mCalls.Insert(i + 1, call);
            return call;
        }

        public void TryUpdate(FrameTimer ft)
        {
            mNow += ft.deltaTime;
            while (mCalls.Count > 0 && mCalls[0].time <= mNow)
            {
                Call call = mCalls[0];
                mCalls.RemoveAt(0);
                if (call.fun != null)
                    call.fun();
            }
        }

        public void Clrea()
        {
            mCalls.Clear();
        }
    }
}
