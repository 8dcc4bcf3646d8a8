using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Beldero.Utils
{
    /// <summary>
    /// Small extensions: a colour with another alpha, and objects made at run time that are
    /// destroyed when the next scene loads.
    /// </summary>
    public static class BelderoExtensions
    {
        static readonly List<Object> marked = new List<Object>();

        public static Color SetA(this Color color, float a)
        {
            color.a = a;
            return color;
        }

        /// <summary>
        /// Marks obj to be destroyed when the next scene loads; returns obj.
        /// </summary>
        public static T MarkGC<T>(this T obj) where T : Object
        {
            SceneManager.sceneLoaded -= Collect;
            SceneManager.sceneLoaded += Collect;
            marked.Add(obj);
            return obj;
        }

        static void Collect(Scene scene, LoadSceneMode mode)
        {
            foreach (Object obj in marked)
            {
                if (obj != null)
                {
                    Object.Destroy(obj);
                }
            }
            marked.Clear();
        }
    }
}
