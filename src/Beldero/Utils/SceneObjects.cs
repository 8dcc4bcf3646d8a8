using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>
    /// Finds components in the scene, with or without those on inactive objects (under active roots).
    /// </summary>
    public static class SceneObjects
    {
        public static T FirstComponent<T>() where T : Component
        {
            return FirstComponent<T>(false, false);
        }

        /// <summary>
        /// The first T in the scene, or null; unless quiet, a missing one is logged as an error.
        /// </summary>
        public static T FirstComponent<T>(bool includeInactive, bool quiet) where T : Component
        {
            List<T> all = Components<T>(includeInactive);
            if (all.Count == 0 && !quiet)
            {
                Debug.LogError("SceneObjects: no " + typeof(T).Name + " in the scene");
            }
            return all.Count > 0 ? all[0] : null;
        }

        public static List<T> Components<T>(bool includeInactive) where T : Component
        {
            if (!includeInactive)
            {
                return new List<T>(Object.FindObjectsOfType<T>());
            }
            var found = new List<T>();
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            {
                if (go.transform.parent == null)
                {
                    found.AddRange(go.GetComponentsInChildren<T>(true));
                }
            }
            return found;
        }
    }
}
