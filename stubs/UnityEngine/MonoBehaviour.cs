/*
 * Stands in for Unity's MonoBehaviour and coroutines. Messages (Awake, OnEnable, Start, Update,
 * FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit, and what SendMessage names) are found by
 * name through reflection, private or not, and an exception in one is logged as Unity does.
 * StartCoroutine runs the routine to its first yield at once, then EngineLoop steps it at most
 * once a frame once what it yielded is done: WaitForSeconds, WWW, AsyncOperation, a Coroutine;
 * null, WaitForEndOfFrame or any other object wait one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> sLive = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> sMethods = new Dictionary<(Type, string, bool), MethodInfo>();
        readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        internal bool mAwake, mStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine);
            if (c.Step()) mCoroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            mCoroutines.Remove(routine);
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine c in mCoroutines.ToArray())
                if (!c.done && !c.Step()) mCoroutines.Remove(c);
        }

        void StopCoroutines()
        {
            foreach (Coroutine c in mCoroutines) c.done = true;
            mCoroutines.Clear();
        }

        internal void GoLive(bool active)
        {
            sLive.Add(this);
            if (active) ActiveChanged(true);
        }

        internal void ActiveChanged(bool active)
        {
            if (active && !mAwake)
            {
                mAwake = true;
                Call("Awake");
            }
            if (!active) StopCoroutines();
            if (!enabled || mDestroyed) return;
            Call(active ? "OnEnable" : "OnDisable");
        }

        internal override void DestroyNow()
        {
            if (mAwake && isActiveAndEnabled) Call("OnDisable");
            if (mAwake) Call("OnDestroy");
            StopCoroutines();
            sLive.Remove(this);
            base.DestroyNow();
        }

        // Calls the named method: without value one with no parameter, with value one taking it or
        // none; false when the script has no such method.
        internal bool Call(string method, object value = null)
        {
            MethodInfo m = FindMethod(GetType(), method, value != null);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object arg = ps.Length == 0 ? null : ps[0].ParameterType.IsInstanceOfType(value) ? value
                    : Convert.ChangeType(value, ps[0].ParameterType, CultureInfo.InvariantCulture);
                object r = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : new[] { arg }, null);
                if (r is IEnumerator routine) StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            lock (sMethods)
            {
                if (sMethods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
                IEnumerable<MethodInfo> all = Enumerable.Empty<MethodInfo>();
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                    all = all.Concat(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                MethodInfo[] named = all.Where(m => m.Name == name && m.GetParameters().Length <= (withArg ? 1 : 0)).ToArray();
                return sMethods[(type, name, withArg)] = named.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0))
                    ?? named.FirstOrDefault();
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
        readonly IEnumerator mRoutine;
        object mWait;
        float mSince;
        int mFrame = -1;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            mRoutine = routine;
        }

        // Runs the routine to its next yield when what it waits on is done; false once it ended.
        internal bool Step()
        {
            if (mFrame == Time.frameCount || !Ready()) return true;
            try
            {
                if (!mRoutine.MoveNext()) return !(done = true);
                mWait = mRoutine.Current;
                mSince = Time.time;
                mFrame = Time.frameCount;
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return !(done = true);
            }
        }

        bool Ready()
        {
            switch (mWait)
            {
                case WaitForSeconds w: return Time.time - mSince >= w.seconds;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                default: return true;
            }
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
