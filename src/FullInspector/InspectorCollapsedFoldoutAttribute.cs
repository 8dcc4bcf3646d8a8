using System;

namespace FullInspector {
    /// <summary>
    /// Declares a fold-out region as closed by default. This is only relevant when Unity displays a custom
    /// editor.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Field |
        AttributeTargets.Property)]
    public sealed class InspectorCollapsedFoldoutAttribute : Attribute { }
}
