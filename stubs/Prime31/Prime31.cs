// Stand-in for the Prime31 store plug-ins: src only names the namespace with `using Prime31;` and calls nothing from it.
namespace Prime31
{
    // Placeholder so the namespace exists in C#.
    internal static class NamespacePlaceholder { }
}
