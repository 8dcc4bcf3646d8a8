using System;

namespace FullInspector {
    /// <summary>
    /// When a C# enum is being edited with an enum popup, it's possible that it would be nice to change
    /// the value as displayed in the dropdown (be it for security reasons or just general cleanliness).
    /// This attribute allows that - ie,
    ///
    /// public enum Language {
    ///     English, -> shown as "English"
    ///     [InspectorDropdownName("简体中文")]
    ///     SimplifiedChinese -> shown as "简体中文"
    /// }
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Struct |
        AttributeTargets.Interface |
        AttributeTargets.Field)]
    public sealed class InspectorDropdownNameAttribute : Attribute {
        /// <summary>
        /// Text shown in the enum popup instead of the member identifier; the underlying enum value
        /// and its name are unchanged.
        /// </summary>
        public string DisplayName;

        public InspectorDropdownNameAttribute(string displayName) {
            DisplayName = displayName;
        }
    }
}
