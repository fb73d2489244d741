// Stand-in for DOTween: the scripts import DG.Tweening but call nothing from it, so the namespace is empty
// but for this marker, which lets the import resolve.
namespace DG.Tweening
{
    internal static class DOTween { }
}
