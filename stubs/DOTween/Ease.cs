// Stand-in for DOTween's DG.Tweening.Ease (not rebuilt): the eases the game uses.
namespace DG.Tweening
{
    public enum Ease
    {
        OutSine,
        OutQuad,
        OutExpo
    }
}
