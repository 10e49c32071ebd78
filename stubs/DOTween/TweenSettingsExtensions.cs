// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions (not rebuilt).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
