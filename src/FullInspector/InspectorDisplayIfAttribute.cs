using System;

namespace FullInspector {
    /// <summary>
    /// Conditionally displays a field if the condition property/method/field is true. This
    /// is applied on the label to the left of the control.
    ///
    /// To avoid excessive repaints, ensure that the conditional method is not expensive to run. It's
    /// called at 4hz or when the value of the property has changed.
    /// </summary>
    [Obsolete("Please use InspectorShowIfAttribute instead")]
    [AttributeUsage(
        AttributeTargets.Field |
        AttributeTargets.Property)]
    public sealed class InspectorDisplayIfAttribute : Attribute {
        /// <summary>
        /// The expression to evaluate when determining if the member will be displayed.
        /// </summary>
        public string ConditionalMemberName;

        /// <summary>
        /// Names the member that decides visibility; it is polled at about 4 Hz and on value
        /// changes, so that member should stay cheap to evaluate.
        /// </summary>
        public InspectorDisplayIfAttribute(string conditionalMemberName) {
            ConditionalMemberName = conditionalMemberName;
        }
    }
}
