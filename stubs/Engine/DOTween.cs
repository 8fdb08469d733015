// Stand-in for the Unity engine: the DOTween package (DG.Tweening), imported by the game but no tween is
// used, so the namespace only holds this empty type for the using directive.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
