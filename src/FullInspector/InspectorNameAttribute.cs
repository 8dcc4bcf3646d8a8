using System;

namespace FullInspector {
    /// <summary>
    /// Allows a field/method/property to be renamed inside the inspector. We use this rather than calling
    /// it DisplayName since we want to support more complex displays in the future.
    ///
    /// Alternatively, to rename individual items in a dropdown, see the InspectorDropdownNameAttribute.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Field |
        AttributeTargets.Property |
        AttributeTargets.Method)]
    public sealed class InspectorNameAttribute : Attribute {
        /// <summary>
        /// Replaces the member name as the inspector label; for methods marked InspectorButton it
        /// also supplies the button text.
        /// </summary>
        public string DisplayName;

        public InspectorNameAttribute(string displayName) {
            DisplayName = displayName;
        }
    }
}
