// Stand-in for the engine's player loop (host-facing, not an engine API): the host or a test runs
// frames on simulated time; each frame completes finished web requests, runs Start, Update,
// coroutines, Invoke timers and tweens. Also Time, and OutsideEffects, the record of what the game
// asked the device or outside services to do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, double at)> Timers = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<UnityWebRequest> Requests = new List<UnityWebRequest>();
        internal static readonly List<Action> FrameActions = new List<Action>();
        internal static double Now;
        internal static int FrameCount;

        // Exceptions thrown by game code the loop called; the engine logs them and goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static float Time { get { return (float)Now; } }
        public static bool Busy { get { lock (Requests) return Requests.Count > 0; } }

        public static void RunFrame(float deltaTime)
        {
            FrameCount++;
            Now += deltaTime;
            // The host's frame length is taken as given, however long it is, while Unity caps
            // Time.deltaTime at Time.maximumDeltaTime.
            UnityEngine.Time.deltaTime = deltaTime;
            CompleteRequests(deltaTime);

            var actions = FrameActions.ToArray();
            FrameActions.Clear();
            foreach (var a in actions)
                Guard(a);

            foreach (var mb in Behaviours())
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    mb.Call("Start");
                }
            foreach (var mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    mb.Call("Update");

            foreach (var co in Coroutines.ToArray())
            {
                if (!co.Done && (co.Owner.destroyed || !co.Owner.gameObject.activeInHierarchy))
                    co.Done = true;
                if (co.Ready)
                    co.Step();
            }
            Coroutines.RemoveAll(c => c.Done);

            foreach (var t in Timers.Where(t => t.at <= Now + 1e-5).ToList())
            {
                Timers.Remove(t);
                if (!t.target.destroyed)
                    t.target.Call(t.method);
            }

            DG.Tweening.DOTween.Advance(deltaTime);
        }

        public static void SetPaused(bool paused)
        {
            foreach (var mb in Behaviours())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    mb.Call("OnApplicationPause", paused);
        }

        public static void Reset()
        {
            foreach (var go in GameObject.All.ToArray())
                if (go.transform.parent is null)
                    Object.Destroy(go);
            GameObject.All.Clear();
            Coroutines.Clear();
            Timers.Clear();
            FrameActions.Clear();
            lock (Requests)
                Requests.Clear();
            DG.Tweening.DOTween.KillAll();
            Now = 0;
            FrameCount = 0;
            UnityEngine.Time.deltaTime = 0;
            PlayerPrefs.Reload();
            Application.QuitRequested = false;
            Input.SetMousePosition(Vector3.zero);
            OutsideEffects.Log.Clear();
            Exceptions.Clear();
            GameAnalyticsSDK.GameAnalytics.Events.Clear();
            TapsellPlusSDK.TapsellPlus.NoFill = false;
            TapsellPlusSDK.TapsellPlus.CloseBeforeReward = false;
            TapsellPlusSDK.TapsellPlus.NoImages = false;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return GameObject.All.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().ToList();
        }

        // Finishes the requests whose answers arrived; while some are in flight and none has
        // arrived, a frame waits up to its own length in real time, so frame-counted timeouts keep
        // their meaning.
        static void CompleteRequests(float deltaTime)
        {
            UnityWebRequest[] pending;
            lock (Requests)
                pending = Requests.ToArray();
            if (pending.Length == 0)
                return;
            if (!pending.Any(r => r.Task.IsCompleted) && deltaTime > 0)
                Task.WaitAny(pending.Select(r => (Task)r.Task).ToArray(), TimeSpan.FromSeconds(Math.Min(deltaTime, 1f)));
            foreach (var r in pending)
                if (r.Task.IsCompleted)
                {
                    lock (Requests)
                        Requests.Remove(r);
                    r.Complete();
                }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return PlayerLoop.Time; } }
    }

    public static class OutsideEffects
    {
        public static readonly List<string> Log = new List<string>();

        public static void Record(string kind, string text)
        {
            var line = "[" + kind + "] " + text;
            Log.Add(line);
            Console.WriteLine(line);
        }
    }
}
