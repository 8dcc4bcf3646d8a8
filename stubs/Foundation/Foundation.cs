// Stand-in for the Foundation plug-in (tasks, HTTP, async helpers): src only names its namespaces with `using` and calls nothing from them.
namespace Foundation
{
    // One placeholder per namespace so each namespace exists in C#.
    internal static class NamespacePlaceholder { }
}

namespace Foundation.Tasks
{
    internal static class NamespacePlaceholder { }
}

namespace Foundation.HTTP
{
    internal static class NamespacePlaceholder { }
}

namespace Foundation.Core
{
    internal static class NamespacePlaceholder { }
}

namespace Foundation.Asyncs
{
    internal static class NamespacePlaceholder { }
}
