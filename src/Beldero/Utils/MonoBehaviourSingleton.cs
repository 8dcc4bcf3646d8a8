using System;
using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>
    /// The one component of type T in the scene: Instance finds it (inactive ones too, unless T's
    /// MonoBehaviourSingleton attribute says OnlyActive) and keeps it while it lives. Null when the
    /// scene has none.
    /// </summary>
    public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                var options = (MonoBehaviourSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(MonoBehaviourSingletonAttribute));
                bool onlyActive = options != null && options.OnlyActive;
                if (_instance == null || onlyActive && !_instance.gameObject.activeInHierarchy)
                {
                    _instance = SceneObjects.FirstComponent<T>(!onlyActive, true);
                }
                return _instance;
            }
        }
    }
}
