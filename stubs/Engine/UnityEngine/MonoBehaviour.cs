// Stand-in for UnityEngine.MonoBehaviour and the coroutine types (Coroutine, YieldInstruction,
// WaitForSeconds, AsyncOperation): magic methods found by name, coroutines and Invoke timers run
// by PlayerLoop on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal bool awoken, started;
        bool enableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject == null || !gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            PlayerLoop.Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in PlayerLoop.Coroutines)
                if (co.Owner == this)
                    co.Done = true;
        }

        public void Invoke(string methodName, float time)
        {
            // A method name that matches nothing is dropped silently when the timer fires, because
            // Call returns on no match, whereas Unity logs an error that the method couldn't be
            // called.
            PlayerLoop.Timers.Add((this, methodName, PlayerLoop.Now + Math.Max(0, time)));
        }

        internal override void Activated()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled && gameObject.activeInHierarchy && !destroyed)
                SendEnabled(true);
        }

        internal override void Deactivated()
        {
            SendEnabled(false);
            StopAllCoroutines();
        }

        // OnEnable and OnDisable alternate: each is sent only after the other.
        void SendEnabled(bool on)
        {
            if (enableSent == on)
                return;
            enableSent = on;
            Call(on ? "OnEnable" : "OnDisable");
        }

        internal override void Destroyed()
        {
            StopAllCoroutines();
            if (awoken)
                Call("OnDestroy");
        }

        internal override void EnabledChanged()
        {
            if (awoken && gameObject.activeInHierarchy)
                SendEnabled(enabled);
        }

        // Calls the most-derived declaration of a message method, private ones included.
        internal void Call(string message, params object[] args)
        {
            var key = (GetType(), message, args.Length);
            if (!Methods.TryGetValue(key, out var method))
            {
                for (var t = GetType(); method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == message && m.GetParameters().Length == args.Length && !m.ContainsGenericParameters)
                        {
                            method = m;
                            break;
                        }
                Methods[key] = method;
            }
            if (method == null)
                return;
            try
            {
                // Any message whose method returns IEnumerator is started here as a coroutine,
                // Awake included, whereas in Unity Awake cannot act as a coroutine.
                if (method.Invoke(this, args) is IEnumerator routine)
                    StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                PlayerLoop.LogException(e.InnerException);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool Done;
        internal int Frame;
        double resumeAt;
        object waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (Done || Frame == PlayerLoop.FrameCount)
                    return false;
                if (waitFor is AsyncOperation op)
                    return op.isDone;
                if (waitFor is Coroutine co)
                    return co.Done;
                return PlayerLoop.Now >= resumeAt - 1e-5;
            }
        }

        // Runs the routine up to its next yield and notes what it waits for.
        internal void Step()
        {
            Frame = PlayerLoop.FrameCount;
            waitFor = null;
            resumeAt = 0;
            while (!Done)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Done = true;
                    PlayerLoop.LogException(e);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    Done = stack.Count == 0;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                    resumeAt = PlayerLoop.Now + w.seconds;
                else if (y is AsyncOperation || y is Coroutine)
                    waitFor = y;
                return;
            }
        }
    }
}
