using System;
using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// Attribute for a method that should be displayed within the unity inspector
    /// as a button. All methods with a return value and no parameters works.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method)]
    public sealed class InspectorButtonAttribute : Attribute {
        /// <summary>
        /// Preferred constructor. The overload taking displayName does not store it, so DisplayName
        /// keeps its default either way; set the label with InspectorName, as the Obsolete message
        /// directs.
        /// </summary>
        public InspectorButtonAttribute() { }

        /// <summary>
        /// Creates a new InspectorButtonAttribute that will display a button with the given display name.
        /// </summary>
        /// <param name="displayName">The name of the button in the inspector.</param>
        [Obsolete("Please use InspectorName to set the name of the button")]
        public InspectorButtonAttribute(string displayName) { }

        /// <summary>
        /// The display name of the button within the unity inspector; will use the method
        /// name if this is null.
        /// </summary>
        [Obsolete("Please use InspectorName to get the custom name of the button")]
        public string DisplayName;
    }
}
