// Stand-in for DOTween's DG.Tweening.TweenCallback (not rebuilt).
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
