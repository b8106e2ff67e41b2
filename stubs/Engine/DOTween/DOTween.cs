// Stand-in for the DOTween plugin (namespace DG.Tweening): tweens, sequences and the shortcut and
// settings extensions the scripts call. Tweens really run on the player loop's frames: the start
// value is taken when a tween starts (after its delay), then eased towards the end value, with
// loops (Restart or Yoyo, -1 for endless), ids, Kill, OnUpdate and OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InExpo, InBack, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object id, target;
        internal float delay, duration, elapsed, overshoot = 1.70158f;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate;
        internal bool killed, begun;

        // Length of all loops after the delay (endless loops: infinity).
        internal float Total { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        // Shows the tween at time t after its delay.
        internal void Goto(float t)
        {
            if (!begun)
            {
                begun = true;
                Begin();
            }
            int loop = duration > 0 ? (int)(t / duration) : 0;
            float local = duration > 0 ? t - loop * duration : 1;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            float k = duration > 0 ? local / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                k = 1 - k;
            Render(k);
        }

        internal abstract void Begin();
        internal abstract void Render(float position);

        internal float Eased(float k)
        {
            float s = overshoot;
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.InExpo: return k <= 0 ? 0 : (float)Math.Pow(2, 10 * (k - 1));
                case Ease.InBack: return k * k * ((s + 1) * k - s);
                case Ease.OutBack: k -= 1; return k * k * ((s + 1) * k + s) + 1;
                case Ease.OutBounce:
                    if (k < 1 / 2.75f) return 7.5625f * k * k;
                    if (k < 2 / 2.75f) { k -= 1.5f / 2.75f; return 7.5625f * k * k + 0.75f; }
                    if (k < 2.5f / 2.75f) { k -= 2.25f / 2.75f; return 7.5625f * k * k + 0.9375f; }
                    k -= 2.625f / 2.75f; return 7.5625f * k * k + 0.984375f;
                default: return k * (2 - k);
            }
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> starter;
        Action<float> apply;

        // starter reads the start value and returns the setter for an eased position 0..1.
        internal Tweener(object target, float duration, Func<Action<float>> starter)
        {
            this.target = target;
            this.duration = duration;
            this.starter = starter;
        }

        internal override void Begin() { apply = starter(); }
        internal override void Render(float position) { apply(Eased(position)); }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence() { ease = Ease.Linear; }

        internal override void Begin() { }

        // A sequence plays its tweens on its own clock; they start when their turn comes.
        internal override void Render(float position)
        {
            float now = position * duration;
            foreach (var (at, tw) in items)
                if (now >= at && !tw.killed)
                {
                    float t = Math.Min(now - at, tw.delay + tw.Total) - tw.delay;
                    if (t >= 0)
                        tw.Goto(t);
                }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> Active = new List<Tween>();

        /// <summary>
        /// Does nothing in this stub, unlike DOTween, whose Init sets up its engine and settings;
        /// tweens here run without it.
        /// </summary>
        public static void Init() { }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static int Kill(object targetOrId, bool complete = false)
        {
            return KillWhere(t => Equals(t.id, targetOrId) || Equals(t.target, targetOrId), complete);
        }

        public static int KillAll(bool complete = false) { return KillWhere(t => true, complete); }

        internal static T Add<T>(T tween) where T : Tween
        {
            Active.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) { Active.Remove(tween); }

        static int KillWhere(Func<Tween, bool> match, bool complete)
        {
            var hit = Active.Where(t => !t.killed && match(t)).ToList();
            foreach (var t in hit)
            {
                Active.Remove(t);
                t.killed = true;
                if (complete && t.loops >= 0)
                {
                    PlayerLoop.Guard(() => t.Goto(t.Total));
                    if (t.onComplete != null)
                        PlayerLoop.Guard(() => t.onComplete());
                }
            }
            return hit.Count;
        }

        // One frame: every running tween moves on by deltaTime.
        internal static void Advance(float deltaTime)
        {
            foreach (var t in Active.ToArray())
            {
                if (t.killed)
                    continue;
                if (t.target is UnityEngine.Object o && o == null)
                {
                    Active.Remove(t);
                    t.killed = true;
                    continue;
                }
                t.elapsed += deltaTime;
                if (t.elapsed < t.delay)
                    continue;
                float time = t.elapsed - t.delay;
                bool done = time >= t.Total;
                PlayerLoop.Guard(() => t.Goto(Math.Min(time, t.Total)));
                if (t.onUpdate != null)
                    PlayerLoop.Guard(() => t.onUpdate());
                if (done && !t.killed)
                {
                    Active.Remove(t);
                    t.killed = true;
                    if (t.onComplete != null)
                        PlayerLoop.Guard(() => t.onComplete());
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, duration, () => target.localScale, v => target.localScale = v, endValue, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, duration, () => target.position, v => target.position = v, endValue, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, snapping);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        internal static Tweener Vector3Tween(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool snapping)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                var start = get();
                return k =>
                {
                    var v = start + (end - start) * k;
                    set(snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v);
                };
            }));
        }

        internal static Tweener FloatTween(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                var start = get();
                return k => set(start + (end - start) * k);
            }));
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(target, duration, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(target, duration, () => target.fillAmount, v => target.fillAmount = v, Math.Max(0, Math.Min(1, endValue)));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; t.overshoot = overshoot; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.SetLoops(loops); t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        // The tween now plays inside the sequence, after what is already there.
        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.Remove(t);
            s.items.Add((s.duration, t));
            s.duration += t.delay + t.Total;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            for (int i = 0; i < s.items.Count; i++)
                s.items[i] = (s.items[i].at + interval, s.items[i].tween);
            s.duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Tweens play on creation; Play keeps a tween running.
        public static T Play<T>(this T t) where T : Tween { return t; }
    }
}
