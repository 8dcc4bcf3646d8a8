using System;
using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// This attribute is provided for fields that should not be changed by a serializer - instead,
    /// it's values are only displayed in the inspector and it should not actually affect the serialized
    /// data.
    /// 
    /// This is useful for objects that hold data that is not part of the serialized state, ie
    /// unity's Transform component (the Transform component manages the transform.position property
    /// for example, so we should not serialize it).
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Struct |
        AttributeTargets.Field)]
    public sealed class fiInspectorOnlyAttribute : PropertyAttribute { }

    /// <summary>
    /// Base class for fields that should not be changed by a serializer - instead, their values are only
    /// displayed in the inspector and they should not actually affect the serialized data.
    /// This is useful for objects that hold data that is not part of the serialized
    /// state, ie unity's Transform component (the Transform component manages the
    /// transform.position property for example).
    /// </summary>
    public abstract class fiInspectorOnly { }
}
