// Stand-in for DOTween (DG.Tweening): tweens and sequences that run for real on the stand-in engine's
// frames, eased, and stop when their target is destroyed; like DOTween's, they outlive a scene load.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutSine, OutQuad, OutCirc, OutCubic, OutQuart, OutExpo }

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public static class DOTween
    {
        public static LogBehaviour logBehaviour;
        internal static List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        public static void Clear()
        {
            tweens.ForEach(t => t.killed = true);
            tweens.Clear();
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float seconds)
        {
            foreach (var tween in tweens.ToList())
            {
                try
                {
                    tween.Run(seconds);
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    Console.WriteLine("Exception in a tween: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.done);
        }
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal TweenCallback onComplete;
        internal bool killed, done;
        private int loopsDone;

        /// <summary>
        /// Moves the tween on; gives the time left over once it ends, or -1 while it runs.
        /// </summary>
        internal float Run(float seconds)
        {
            if (!ReferenceEquals(target, null) && target == null)
            {
                killed = true;
            }
            if (killed || done)
            {
                return killed ? -1 : seconds;
            }
            float left = Advance(seconds);
            if (left < 0 || killed)
            {
                return -1;
            }
            if (loops < 0 || ++loopsDone < loops)
            {
                Restart();
                return -1;
            }
            done = true;
            onComplete?.Invoke();
            return left;
        }

        internal void Reset()
        {
            done = false;
            loopsDone = 0;
            Restart();
        }

        protected abstract float Advance(float seconds);
        protected abstract void Restart();
    }

    public class Tweener : Tween
    {
        private float duration, elapsed;
        private Func<Action<float>> begin;
        private Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        protected override float Advance(float seconds)
        {
            apply = apply ?? begin();
            elapsed += seconds;
            float progress = duration > 0 ? Math.Min(1f, elapsed / duration) : 1f;
            apply(Evaluate(ease, progress));
            return progress < 1 ? -1 : elapsed - duration;
        }

        protected override void Restart() => elapsed = 0;

        private static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InOutSine: return (float)(1 - Math.Cos(Math.PI * p)) / 2;
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (p - 1) * (p - 1));
                case Ease.OutCubic: return 1 - (float)Math.Pow(1 - p, 3);
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - p, 4);
                case Ease.OutExpo: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
                default: return 1 - (1 - p) * (1 - p);
            }
        }
    }

    public class Sequence : Tween
    {
        private List<Tween> steps = new List<Tween>();
        private int current;

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            steps.Add(tween);
            return this;
        }

        public Sequence AppendInterval(float interval) => Append(new Tweener(null, interval, () => p => { }) { ease = Ease.Linear });

        public Sequence AppendCallback(TweenCallback callback) => Append(new Tweener(null, 0, () => p => { }) { onComplete = callback });

        protected override float Advance(float seconds)
        {
            for (; current < steps.Count; current++)
            {
                seconds = steps[current].Run(seconds);
                killed = steps[current].killed;
                if (seconds < 0)
                {
                    return -1;
                }
            }
            return seconds;
        }

        protected override void Restart()
        {
            current = 0;
            steps.ForEach(s => s.Reset());
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// -1 loops for ever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// Tweens play as soon as they are made, so this only hands the tween back.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t) => t.killed = true;
    }

    public static class ShortcutExtensions
    {
        private static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> begin) => DOTween.Add(new Tweener(target, duration, begin));

        private static Vector3 Lerp(Vector3 from, Vector3 to, float p) => from + (to - from) * p;

        public static Tweener DOScale(this Transform target, float endValue, float duration) => To(target, duration, () =>
        {
            Vector3 from = target.localScale;
            return p => target.localScale = Lerp(from, Vector3.one * endValue, p);
        });

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) => To(target, duration, () =>
        {
            Vector3 from = target.position;
            return p => target.position = Lerp(from, endValue, p);
        });

        /// <summary>
        /// Shakes round the start position on x and y, weaker towards the end when fadeOut is set,
        /// and ends where it started.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut) => To(target, duration, () =>
        {
            Vector3 from = target.localPosition;
            return p =>
            {
                float reach = p >= 1 ? 0 : strength * (fadeOut ? 1 - p : 1);
                target.localPosition = from + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * reach;
            };
        }).SetEase(Ease.Linear);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) => To(target, duration, () =>
        {
            float from = target.alpha;
            return p => target.alpha = from + (endValue - from) * p;
        });

        /// <summary>
        /// Kills the running tweens of this target and gives their number.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var killing = DOTween.tweens.Where(t => ReferenceEquals(t.target, target)).ToList();
            killing.ForEach(t => t.killed = true);
            return killing.Count;
        }
    }
}
