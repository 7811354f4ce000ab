// Stand-in for the DOTween library (DG.Tweening): the scripts only import it and call nothing.
namespace DG.Tweening
{
    // This type just makes the namespace exist.
    internal static class NamespaceMarker { }
}
