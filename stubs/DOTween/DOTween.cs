// Stand-in for DOTween's DG.Tweening.DOTween and its hidden runner component (not rebuilt): live tweens step once per engine frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        static DOTweenComponent runner;

        // The tweens live on the runner, so a reset of the engine stand-in drops them with it.
        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            runner.tweens.Add(tween);
            return tween;
        }

        internal static int Kill(object target, bool complete)
        {
            if (runner == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Tween tween in runner.tweens.ToArray())
            {
                if (tween.killed || tween.target != target)
                {
                    continue;
                }
                tween.killed = true;
                if (complete)
                {
                    tween.Complete();
                }
                count++;
            }
            runner.tweens.RemoveAll(t => t.killed);
            return count;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        [System.NonSerialized] internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                // DOTween's safe mode: a tween whose target was destroyed is dropped.
                Object unityTarget = tween.target as Object;
                if ((object)unityTarget != null && unityTarget == null)
                {
                    tween.killed = true;
                    continue;
                }
                tween.killed = tween.Step(Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}
