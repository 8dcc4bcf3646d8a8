// Stand-in for the in-app purchase plug-in (Engine.InAppPurchases): no store here, so nothing is unlocked unless a test's own call unlocks it; plus the namespaces src names only with `using`.
using System.Collections.Generic;

namespace Engine.InAppPurchases
{
    public enum IAPAction { Restore, Purchase }

    public class InAppProducts
    {
        static InAppProducts _instance;
        readonly HashSet<string> unlocked = new HashSet<string>();

        public static InAppProducts instance
        {
            get { return _instance ?? (_instance = new InAppProducts()); }
        }

        public bool GetUnlock(string productId)
        {
            return productId != null && unlocked.Contains(productId);
        }

        // A new device with nothing bought (the engine's reset).
        internal static void Reset()
        {
            _instance = null;
        }

        // The device's purchase record; only a test calls this.
        public void SetUnlock(string productId, bool unlock)
        {
            if (unlock) unlocked.Add(productId); else unlocked.Remove(productId);
        }
    }
}

namespace Common.States
{
    // Placeholder so the namespace exists in C#: src only names it with `using`.
    internal static class NamespacePlaceholder { }
}
