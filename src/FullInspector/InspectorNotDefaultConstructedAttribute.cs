using System;

namespace FullInspector {
    /// <summary>
    /// This attribute allows you to specify that an object should be non-null. If, for example, there was a
    /// field "Foo" of type Goo, with [InspectorNonNullable] defined, then the editor would point to a special
    /// area to insert a valid value when the Foo field is null. This could also be used in a list to tell the
    /// user that the list must be non-null.
    /// </summary>
    [Obsolete("Please use [InspectorNullable] instead of [InspectorNotDefaultConstructed]")]
    [AttributeUsage(
       AttributeTargets.Field |
       AttributeTargets.Property)]
    public sealed class InspectorNotDefaultConstructedAttribute : Attribute { }
}
