// Stand-in for DOTween's DG.Tweening.DOVirtual (not rebuilt).
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            // Runs on scaled time here, whereas DOTween's DelayedCall ignores time scale by
            // default.
            Tweener tween = new Tweener(null, delay, () => { }, t => { });
            tween.onComplete = callback;
            return DOTween.Add(tween);
        }
    }
}
