// Stand-in for the DOTween tweening library: a small working replacement written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using Random = UnityEngine.Random;
using PathFn = System.Func<UnityEngine.Vector3, UnityEngine.Vector3, float, float, UnityEngine.Vector3>;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T newValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuint, OutSine, OutBack, InOutBack }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool relative, started, paused, killed, completed;
        internal TweenCallback onStart, onComplete;

        /// <summary>
        /// Gives one loop's length only, whereas DOTween's Duration() by default counts all loops
        /// and gives infinity for endless ones.
        /// </summary>
        public float Duration() => duration;

        // One loop when endless.
        internal float Span => loops < 0 ? duration : duration * loops;

        internal abstract void Render(float time);

        internal virtual void Begin()
        {
            started = true;
            DOTween.Call(onStart);
        }

        internal void Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                Begin();
                if (killed)
                {
                    return;
                }
            }
            float time = elapsed - delay;
            bool done = loops >= 0 && time >= Span;
            Render(done ? Span : time);
            if (done)
            {
                killed = true;
                DOTween.Call(onComplete);
            }
        }

        // Loop index and position 0..1 in it (reversed on Yoyo's odd loops).
        internal void Split(float time, out int loop, out float pos)
        {
            bool end = duration <= 0f || (loops >= 0 && time >= Span);
            loop = end ? Math.Max(loops, 1) - 1 : (int)(time / duration);
            pos = end ? 1f : (time - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                pos = 1f - pos;
            }
        }
    }

    public class Tweener : Tween
    {
        internal DOGetter<Vector3> getter;
        internal DOSetter<Vector3> setter;
        internal Vector3 start, end, endValue;
        internal bool shortest;
        // (start, end, eased, raw position) -> value
        internal PathFn path = (a, b, e, p) => DOTween.Lerp(a, b, e);

        internal override void Begin()
        {
            start = getter();
            end = relative ? start + endValue : endValue;
            if (shortest)
            {
                end = start + new Vector3(Delta(end.x - start.x), Delta(end.y - start.y), Delta(end.z - start.z));
            }
            base.Begin();
        }

        internal override void Render(float time)
        {
            Split(time, out int loop, out float pos);
            Vector3 offset = loopType == LoopType.Incremental ? (end - start) * loop : Vector3.zero;
            setter(path(start + offset, end + offset, DOTween.Evaluate(ease, pos), pos));
        }

        static float Delta(float d)
        {
            d %= 360f;
            return d > 180f ? d - 360f : d <= -180f ? d + 360f : d;
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastAt, prevPos;
        int prevLoop = -1;

        public Sequence Append(Tween t) => Insert(lastAt = duration, t);

        public Sequence Join(Tween t) => Insert(lastAt, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            items.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.delay + t.Span);
            return this;
        }

        internal override void Render(float time)
        {
            Split(time, out int loop, out float pos);
            if (prevLoop >= 0 && loop != prevLoop)
            {
                // Finish the previous loop, then rewind (Restart) or turn (Yoyo).
                float endPrev = loopType == LoopType.Yoyo && prevLoop % 2 == 1 ? 0f : duration;
                float startNew = loopType == LoopType.Yoyo && loop % 2 == 1 ? duration : 0f;
                Goto(prevPos, endPrev);
                Goto(endPrev, startNew);
                prevPos = startNew;
            }
            Goto(prevPos, pos * duration);
            prevLoop = loop;
            prevPos = pos * duration;
        }

        // Renders, in the direction of play, the items met on the way.
        void Goto(float from, float to)
        {
            for (int j = 0; j < items.Count; j++)
            {
                (float at, Tween t) = items[to >= from ? j : items.Count - 1 - j];
                float a = at + t.delay, b = a + t.Span;
                if (b < Math.Min(from, to) || a > Math.Max(from, to))
                {
                    continue;
                }
                if (!t.started)
                {
                    t.Begin();
                }
                t.Render(Math.Clamp(to - a, 0f, b - a));
                if (to >= b && !t.completed)
                {
                    t.completed = true;
                    DOTween.Call(t.onComplete);
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        /// <summary>
        /// Does nothing and ignores every argument, unlike DOTween, whose Init applies the
        /// recycling, safe-mode and logging settings; here a tween that throws is always killed,
        /// whatever useSafeMode says.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Make(null, getter, setter, endValue, duration);

        public static Sequence Sequence() => Add(new Sequence());

        // The engine calls this once per frame; deltaTime is already scaled by Time.timeScale.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            // Steps every active tween, whereas DOTween's ManualUpdate advances only tweens set to
            // the manual update type; unscaledDeltaTime is never used here.
            foreach (Tween t in active.ToArray())
            {
                t.killed |= !ReferenceEquals(t.target, null) && t.target == null;
                if (t.killed || t.paused)
                {
                    continue;
                }
                try
                {
                    t.Step(deltaTime);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogWarning("DOTween: tween killed (safe mode): " + e.Message);
                }
            }
            active.RemoveAll(t => t.killed);
        }

        internal static Tweener Make(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Add(new Tweener { target = target, getter = getter, setter = setter, endValue = endValue, duration = duration });

        static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        internal static int ForTarget(UnityEngine.Object target, Action<Tween> act)
        {
            List<Tween> found = active.FindAll(t => !t.killed && ReferenceEquals(t.target, target));
            found.ForEach(act);
            active.RemoveAll(t => t.killed);
            return found.Count;
        }

        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e) => e == 1f ? b : e == 0f ? a : a + (b - a) * e;

        // Exact at 0 and 1; Unset is DOTween's default, OutQuad.
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            float u = t - 1f, k = 2f * t;
            return t <= 0f ? 0f : t >= 1f ? 1f : ease switch
            {
                Ease.Linear => t,
                Ease.InQuad => t * t,
                Ease.OutQuint => 1f + u * u * u * u * u,
                Ease.OutSine => MathF.Sin(t * MathF.PI / 2f),
                Ease.OutBack => 1f + (s + 1f) * u * u * u + s * u * u,
                Ease.InOutBack => k < 1f ? k * k * ((s2 + 1f) * k - s2) / 2f : ((k - 2f) * (k - 2f) * ((s2 + 1f) * (k - 2f) + s2) + 2f) / 2f,
                _ => 1f - u * u,
            };
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween => t.With(x => x.delay = delay);

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t.With(x => x.ease = ease);

        // loops -1 is endless.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween => t.With(x => x.relative = true);

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween => t.With(x => x.onStart = action);

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => t.With(x => x.onComplete = action);

        internal static T With<T>(this T t, Action<T> set) where T : Tween
        {
            set(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => Pos(t, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => Axis(Pos(t, X(endValue), duration), 0);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => Axis(Pos(t, Y(endValue), duration), 1);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) => Axis(LocalPos(t, X(endValue), duration), 0);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => Axis(LocalPos(t, Y(endValue), duration), 1);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => DOTween.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => Axis(t.DOScale(Y(endValue), duration), 1);

        // Linear in Euler angles; Fast takes the shortest way per axis, FastBeyond360 the whole angle.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Make(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration).With(x => x.shortest = mode == RotateMode.Fast);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration).With(x => x.shortest = mode == RotateMode.Fast);

        /// <summary>
        /// Returns a Tweener whose path adds one sine arc per jump, whereas DOTween's DOJump (and
        /// DOLocalJump below) returns a Sequence of eased up and down moves and raises a numJumps
        /// below 1 to 1; here numJumps 0 gives sin(0) at every point, so a straight move with no
        /// arc.
        /// </summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Path(Pos(t, endValue, duration), Jump(jumpPower, numJumps), snapping);

        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Path(LocalPos(t, endValue, duration), Jump(jumpPower, numJumps), snapping);

        // Swings along punch and back (scaled by elasticity), fading out, ending where it began.
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return Path(LocalPos(t, Vector3.zero, duration), (a, b, e, p) =>
            {
                float s = MathF.Sin(p * MathF.PI * vibrato);
                return p >= 1f ? a : a + punch * ((s < 0f ? s * elasticity : s) * (1f - p));
            }, snapping);
        }

        // Random offsets, a new one vibrato times a second, fading out, ending where it began.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            // The randomness argument is never used, so each new offset is a fully random vector,
            // whereas DOTween uses randomness to limit how far each shake direction turns from the
            // one before.
            int step = -1;
            Vector3 offset = Vector3.zero;
            return Path(LocalPos(t, Vector3.zero, duration), (a, b, e, p) =>
            {
                int now = (int)(p * duration * vibrato);
                if (now != step)
                {
                    step = now;
                    offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * strength;
                }
                return p >= 1f ? a : a + offset * (1f - p);
            }, false);
        }

        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 1, int vibrato = 10, float randomness = 90) =>
            c.transform.DOShakePosition(duration, strength, vibrato, randomness);

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) =>
            DOTween.Make(c, () => X(c.orthographicSize), v => c.orthographicSize = v.x, X(endValue), duration);

        public static int DOKill(this Transform t) => DOTween.ForTarget(t, tw => tw.killed = true);

        public static int DOPause(this Transform t) => DOTween.ForTarget(t, tw => tw.paused = true);

        static Vector3 X(float x) => new Vector3(x, 0f, 0f);

        static Vector3 Y(float y) => new Vector3(0f, y, 0f);

        static Tweener Pos(Transform t, Vector3 end, float duration) => DOTween.Make(t, () => t.position, v => t.position = v, end, duration);

        static Tweener LocalPos(Transform t, Vector3 end, float duration) => DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, end, duration);

        // Narrows a tween to one axis (x or y).
        static Tweener Axis(Tweener tw, int axis)
        {
            DOGetter<Vector3> get = tw.getter;
            DOSetter<Vector3> set = tw.setter;
            tw.getter = () => axis == 0 ? X(get().x) : Y(get().y);
            tw.setter = v =>
            {
                Vector3 p = get();
                set(axis == 0 ? new Vector3(v.x, p.y, p.z) : new Vector3(p.x, v.y, p.z));
            };
            return tw;
        }

        // The eased line plus power * sin(pi * frac(t * numJumps)) upwards.
        static PathFn Jump(float power, int numJumps) => (a, b, e, p) =>
            DOTween.Lerp(a, b, e) + Y(power * MathF.Sin(MathF.PI * (p * numJumps - MathF.Floor(p * numJumps))));

        static Tweener Path(Tweener tw, PathFn path, bool snapping) =>
            tw.With(x => x.path = snapping ? (a, b, e, p) => Snap(path(a, b, e, p)) : path);

        static Vector3 Snap(Vector3 v) => new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
    }
}
