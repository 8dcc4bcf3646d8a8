// Stand-in for the HOTween plug-in: src only names its namespace with `using Holoville.HOTween;` and calls nothing from it.
namespace Holoville.HOTween
{
    // Placeholder so the namespace exists in C#.
    internal static class NamespacePlaceholder { }
}
