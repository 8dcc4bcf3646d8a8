// Stand-in for the FullInspector plug-in: its base classes (no custom serializer; Unity's own field setting is used) and the inspector attributes src uses that src/FullInspector does not hold.
using System;
using UnityEngine;

namespace FullInspector
{
    public class FullSerializerSerializer { }

    public class BaseBehavior<TSerializer> : MonoBehaviour
    {
        /// <summary>
        /// Empty in this stub; FullInspector's Awake passes the object to its serialization manager
        /// so that its saved state is restored.
        /// </summary>
        protected virtual void Awake() { }
    }

    public class BaseBehavior : BaseBehavior<FullSerializerSerializer> { }

    public class BaseScriptableObject<TSerializer> : ScriptableObject { }

    public class BaseObject { }

    public interface IInspectorAttributeOrder
    {
        double Order { get; }
    }

    public enum CommentType { None, Info, Warning }

    // Inspector-only markers: they change nothing at run time.
    public sealed class ShowInInspectorAttribute : Attribute { }
    public sealed class NotSerializedAttribute : Attribute { }
    public sealed class InspectorHidePrimaryAttribute : Attribute { }
    public sealed class InspectorDividerAttribute : Attribute { }

    public sealed class InspectorShowIfAttribute : Attribute
    {
        public string ConditionalMemberName;
        public InspectorShowIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; }
    }

    public sealed class InspectorKeyWidthAttribute : Attribute
    {
        public float WidthPercentage;
        public InspectorKeyWidthAttribute(float widthPercentage) { WidthPercentage = widthPercentage; }
    }

    public sealed class InspectorMarginAttribute : Attribute
    {
        public int Margin;
        public InspectorMarginAttribute(int margin) { Margin = margin; }
    }

    public sealed class InspectorHeaderAttribute : Attribute
    {
        public string Header;
        public InspectorHeaderAttribute(string header) { Header = header; }
    }

    public sealed class InspectorOrderAttribute : Attribute
    {
        public double Order;
        public InspectorOrderAttribute(double order) { Order = order; }
    }

    public sealed class InspectorTooltipAttribute : Attribute
    {
        public string Tooltip;
        public InspectorTooltipAttribute(string tooltip) { Tooltip = tooltip; }
    }

    public sealed class InspectorCommentAttribute : Attribute
    {
        public CommentType Type;
        public string Comment;
        public InspectorCommentAttribute(string comment) : this(CommentType.Info, comment) { }
        public InspectorCommentAttribute(CommentType type, string comment) { Type = type; Comment = comment; }
    }

    public sealed class InspectorRangeAttribute : Attribute
    {
        public float Min, Max;
        public InspectorRangeAttribute(float min, float max) { Min = min; Max = max; }
    }
}
