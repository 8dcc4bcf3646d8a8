// Stand-in for the DOTween plug-in: src only names its namespace with `using DG.Tweening;` and calls nothing from it.
namespace DG.Tweening
{
    // Placeholder so the namespace exists in C#.
    internal static class NamespacePlaceholder { }
}
