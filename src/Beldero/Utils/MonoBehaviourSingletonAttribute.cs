using System;

namespace Beldero.Utils
{
    /// <summary>
    /// Options of a MonoBehaviourSingleton: with OnlyActive, Instance finds only an active object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MonoBehaviourSingletonAttribute : Attribute
    {
        public bool OnlyActive;
    }
}
