// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (not rebuilt): the shortcuts the game uses.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Takes no snapping flag, while DOTween's DOLocalMove accepts one as an optional last
        /// argument.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localPosition,
                t => target.localPosition = start + (endValue - start) * t));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localPosition.x,
                t =>
                {
                    Vector3 p = target.localPosition;
                    p.x = start + (endValue - start) * t;
                    target.localPosition = p;
                }));
        }

        // Turns each axis the short way round, as DOTween's default RotateMode.Fast does.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration,
                () =>
                {
                    start = target.localEulerAngles;
                    change = new Vector3(ShortAngle(endValue.x - start.x), ShortAngle(endValue.y - start.y), ShortAngle(endValue.z - start.z));
                },
                t => target.localEulerAngles = start + change * t));
        }

        // The scale swings out by punch and back, vibrato times, fading to the start scale; elasticity scales the swing back past it.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localScale,
                t =>
                {
                    // Vibrato and elasticity must be passed to this stub, while DOTween's
                    // DOPunchScale defaults them to 10 and 1.
                    float swing = MathF.Sin(t * MathF.PI * 2f * Math.Max(1, vibrato));
                    if (swing < 0f)
                    {
                        swing *= elasticity;
                    }
                    target.localScale = start + punch * (swing * (1f - t));
                }));
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.Add(new Tweener(target, duration, () => start = target.fieldOfView,
                t => target.fieldOfView = start + (endValue - start) * t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.Add(new Tweener(target, duration, () => start = target.alpha,
                t => target.alpha = start + (endValue - start) * t));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static float ShortAngle(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
            {
                degrees -= 360f;
            }
            else if (degrees < -180f)
            {
                degrees += 360f;
            }
            return degrees;
        }
    }
}
