// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening, DOTween library): small linear tweens run by the frame loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;
        internal float offset;
        internal float position;
        internal int loops = 1;
        internal int completedLoops;
        internal bool isPlaying = true;
        internal bool started;
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;

        /// <summary>
        /// Reads the start values, the first time the tween runs.
        /// </summary>
        internal abstract void Begin();

        /// <summary>
        /// Sets the target to the value at fraction t (0 to 1) of one run.
        /// </summary>
        internal abstract void Apply(float t);

        internal abstract bool TargetGone { get; }

        internal void Start()
        {
            if (!started)
            {
                started = true;
                Begin();
            }
        }

        /// <summary>
        /// Moves the tween on by dt seconds; returns true once every loop is done.
        /// </summary>
        internal bool Advance(float dt)
        {
            Start();
            if (duration <= 0f)
            {
                Apply(1f);
                return loops >= 0;
            }

            position += dt;
            while (position >= duration)
            {
                Apply(1f);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    return true;
                }
                // A new loop starts over from the start values.
                position -= duration;
                Apply(0f);
            }
            Apply(position / duration);
            return false;
        }
    }

    public class Tweener : Tween
    {
        internal readonly UnityEngine.Object target;
        private readonly Action begin;
        private readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        internal override void Begin()
        {
            begin();
        }

        internal override void Apply(float t)
        {
            apply(t);
        }

        internal override bool TargetGone
        {
            get { return target == null; }
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();

        internal Sequence()
        {
            TweenRunner.Add(this);
        }

        /// <summary>
        /// Places the tween after everything appended so far; the sequence runs it from now on.
        /// </summary>
        public Sequence Append(Tween t)
        {
            TweenRunner.Remove(t);
            t.offset = duration;
            duration += t.duration;
            children.Add(t);
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float t)
        {
            float time = t * duration;
            if (t <= 0f)
            {
                // Rewind: the started children go back to their start values, last one first.
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    if (children[i].started)
                    {
                        children[i].Apply(0f);
                    }
                }
                return;
            }

            foreach (Tween child in children)
            {
                if (time < child.offset)
                {
                    break;
                }
                child.Start();
                float local = child.duration > 0f ? (time - child.offset) / child.duration : 1f;
                child.Apply(Math.Min(1f, local));
            }
        }

        internal override bool TargetGone
        {
            get { return children.Exists(c => c.TargetGone); }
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
        /// loops -1 repeats forever.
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

        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = true;
            return t;
        }
    }

    /// <summary>
    /// Advances every running tween once per frame by Time.deltaTime; a tween whose target was
    /// destroyed is dropped.
    /// </summary>
    internal static class TweenRunner
    {
        private static readonly List<Tween> running = new List<Tween>();

        internal static void Add(Tween t)
        {
            StandIn.EngineHost.OnUpdate -= Tick;
            StandIn.EngineHost.OnUpdate += Tick;
            StandIn.EngineHost.Resetting -= Clear;
            StandIn.EngineHost.Resetting += Clear;
            running.Add(t);
        }

        internal static void Remove(Tween t)
        {
            running.Remove(t);
        }

        internal static int Kill(UnityEngine.Object target)
        {
            return running.RemoveAll(t => t is Tweener && ((Tweener)t).target == target);
        }

        private static void Clear()
        {
            running.Clear();
        }

        private static void Tick()
        {
            float dt = UnityEngine.Time.deltaTime;
            foreach (Tween t in running.ToArray())
            {
                if (!running.Contains(t) || !t.isPlaying)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    running.Remove(t);
                    continue;
                }
                if (t.Advance(dt))
                {
                    running.Remove(t);
                    if (t.onComplete != null)
                    {
                        t.onComplete();
                    }
                }
            }
        }
    }
}
