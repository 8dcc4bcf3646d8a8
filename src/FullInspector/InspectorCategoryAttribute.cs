using System;

namespace FullInspector {
    /// <summary>
    /// Allows a field/method/property to be grouped together inside the inspector by using the same category label.
    /// Building off the drag and drop example, a Character might declare something like
    /// [InspectorCategory("Landing sounds")], and an Enemy might declare something like [InspectingCategory("Landing sounds")]
    /// - this would allow you to refer to both the character and the enemy's land sounds in the same category.
    /// 
    /// Categories can also be nested, ie [InspectorCategory("Misc/Landing sounds")]
    /// 
    /// This works for static fields, static methods and static properties as well; the editor will only
    /// show editors for these fields in the category if an object has them defined. For example, a Misc/Global field will
    /// be shown for all objects, but Misc/Landing sounds will not unless a Character or Enemy instance has been created.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method |
        AttributeTargets.Field |
        AttributeTargets.Property,
        AllowMultiple = true)]
    public sealed class InspectorCategoryAttribute : Attribute {
        /// <summary>
        /// Category label; a slash nests levels, e.g. "Misc/Landing sounds" sits under "Misc".
        /// </summary>
        public string Category;

        /// <summary>
        /// AllowMultiple is true, so one member may carry several of these, one per label, to
        /// appear in more than one category.
        /// </summary>
        public InspectorCategoryAttribute(string category) {
            Category = category;
        }
    }
}
