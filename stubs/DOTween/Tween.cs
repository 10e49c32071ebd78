// Stand-in for DOTween's DG.Tweening.Tween and Tweener (not rebuilt): a tween moves its target's value over the engine stand-in's frames.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool killed;

        // Start values are read when the tween first runs, as in DOTween.
        protected abstract void Begin();

        protected abstract void Apply(float easedTime);

        // Advances by deltaTime; true once the tween has ended.
        internal bool Step(float deltaTime)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += deltaTime;
            float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
            Apply(Evaluate(ease, t));
            if (t < 1f)
            {
                return false;
            }
            if (onComplete != null)
            {
                onComplete();
            }
            return true;
        }

        internal void Complete()
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            Apply(1f);
            if (onComplete != null)
            {
                onComplete();
            }
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutSine:
                    return MathF.Sin(t * MathF.PI * 0.5f);
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                // Any other Ease value, Linear included, falls back to OutQuad here, whereas
                // DOTween evaluates each ease by its own curve.
                default:
                    return t * (2f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        protected override void Begin()
        {
            begin();
        }

        protected override void Apply(float easedTime)
        {
            apply(easedTime);
        }
    }
}
