using System;
using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>
    /// Walks a transform hierarchy and disposes of objects.
    /// </summary>
    public static class ObjectUtils
    {
        /// <summary>
        /// Calls visit on root and then on every descendant, depth first. Without includeInactive an
        /// inactive object and everything under it are skipped. The children are listed before the
        /// walk goes down, so visit may dispose of what it is given.
        /// </summary>
        public static void WalkHierarchy(Transform root, Action<Transform> visit, bool includeInactive)
        {
            if (root == null || (!includeInactive && !root.gameObject.activeSelf))
            {
                return;
            }
            visit(root);
            List<Transform> children = new List<Transform>();
            foreach (Transform child in root)
            {
                children.Add(child);
            }
            foreach (Transform child in children)
            {
                WalkHierarchy(child, visit, includeInactive);
            }
        }

        /// <summary>
        /// Hides the object at once and destroys it at the end of the frame.
        /// </summary>
        public static void Dispose(Transform t)
        {
            if (t == null)
            {
                return;
            }
            t.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(t.gameObject);
        }
    }
}
