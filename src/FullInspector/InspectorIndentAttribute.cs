using System;

namespace FullInspector {
    /// <summary>
    /// Adds a single indent to the member when displaying it in the inspector. It's
    /// also indirectly used when calculating the Margin property.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Field |
        AttributeTargets.Property)]
    public class InspectorIndentAttribute : Attribute, IInspectorAttributeOrder {
        /// <summary>
        /// Ordering weight exposed through IInspectorAttributeOrder below; defaults to 100 and can
        /// be set per use.
        /// </summary>
        public double Order = 100;

        double IInspectorAttributeOrder.Order {
            get { return Order; }
        }
    }
}
