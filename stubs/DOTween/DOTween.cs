// Stand-in for DOTween (namespace DG.Tweening): tweens and sequences with the members that the
// scripts use, advanced every frame by Time.deltaTime from a runner object in the scene. Tweens
// take DOTween's default ease, OutQuad; a sequence itself runs linearly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal float elapsed;
        internal bool begun;

        public float Duration(bool includeLoops = true) => includeLoops && loops > 1 ? duration * loops : duration;

        // Start values are taken on the first move.
        internal abstract void Begin();

        // position runs from 0 to 1 across one loop.
        internal abstract void Apply(float position);

        // Moves to the given time, loops included; false once the tween is complete.
        internal bool Goto(float time)
        {
            if (!begun)
            {
                begun = true;
                Begin();
            }
            bool complete = loops >= 0 && time >= duration * loops;
            int loop = complete ? loops - 1 : (int)(time / duration);
            float position = complete ? 1 : time / duration - loop;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - position : position);
            return !complete;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<bool, Action<float>> setup;
        Action<float> set;
        internal bool relative;

        // setup takes the start value, relative or not, and gives the setter of eased progress.
        internal Tweener(Func<bool, Action<float>> setup, float duration)
        {
            this.setup = setup;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        internal override void Begin() => set = setup(relative);

        internal override void Apply(float position) => set(position * (2 - position));
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastStart;

        internal Sequence()
        {
            TweenRunner.Add(this);
        }

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Join(Tween t) => Insert(lastStart, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            TweenRunner.Remove(t);
            items.Add((atPosition, t));
            lastStart = atPosition;
            duration = Math.Max(duration, atPosition + t.Duration());
            return this;
        }

        internal override void Begin() { }

        internal override void Apply(float position)
        {
            float time = position * duration;
            foreach (var (at, tween) in items)
            {
                if (time >= at || tween.begun)
                {
                    tween.Goto(Math.Clamp(time - at, 0, tween.Duration()));
                }
            }
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// This stub ignores its arguments and does nothing, whereas DOTween's Init sets up the
        /// engine with these options; here the runner object is made by the first tween instead.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new Tweener(relative =>
            {
                var start = getter();
                var change = relative ? endValue : endValue - start;
                return progress => setter(start + change * progress);
            }, duration);

        public static Sequence Sequence() => new Sequence();
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.position, v => target.position = new Vector3(v.x, target.position.y, target.position.z), new Vector3(endValue, 0, 0), duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.position, v => target.position = new Vector3(target.position.x, v.y, target.position.z), new Vector3(0, endValue, 0), duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale, v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z), new Vector3(0, endValue, 0), duration);

        /// <summary>
        /// This stub never reads the relative flag, so SetRelative has no effect on a rotation; in
        /// DOTween, a relative DORotate adds endValue to the start rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(relative =>
            {
                var start = target.rotation;
                var end = Quaternion.Euler(endValue);
                return progress => target.rotation = Quaternion.Slerp(start, end, progress);
            }, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tweener
        {
            t.relative = true;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    // DOTween's object in the scene: moves every running tween on each frame.
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (!instance)
            {
                instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            instance.tweens.Add(t);
        }

        internal static void Remove(Tween t) => instance.tweens.Remove(t);

        void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                t.elapsed += Time.deltaTime;
                if (!t.Goto(t.elapsed))
                {
                    tweens.Remove(t);
                }
            }
        }
    }
}
