// Stand-in for the store's purchase view of the in-app purchase plug-in, the view a locked item asks for with
// "iapCreateUIView" (a product) or "gfvCreateUIView" (the full version): no store here, so it asks the device's
// purchase record (InAppProducts) and answers at once with "iapActionComplete"; unpaid unless a test's own call
// unlocked the product.
using UnityEngine;

namespace Engine.InAppPurchases
{
    public class InAppStore : MonoBehaviour
    {
        void Awake()
        {
            Messenger.AddListener<string, GameObject>("iapCreateUIView", OnProductView);
            Messenger.AddListener<GameObject>("gfvCreateUIView", OnFullVersionView);
        }

        void OnDestroy()
        {
            if (Messenger.eventTable.ContainsKey("iapCreateUIView")) Messenger.RemoveListener<string, GameObject>("iapCreateUIView", OnProductView);
            if (Messenger.eventTable.ContainsKey("gfvCreateUIView")) Messenger.RemoveListener<GameObject>("gfvCreateUIView", OnFullVersionView);
        }

        void OnProductView(string productId, GameObject container) { Answer(productId); }

        // The full version's view names no product, so it finds nothing bought.
        void OnFullVersionView(GameObject container) { Answer(null); }

        static void Answer(string productId)
        {
            bool paid = InAppProducts.instance.GetUnlock(productId);
            Debug.Log("Store: " + (productId ?? "full version") + (paid ? " bought" : " not paid"));
            if (Messenger.eventTable.ContainsKey("iapActionComplete"))
                Messenger.Broadcast("iapActionComplete", IAPAction.Purchase, productId, paid, paid ? null : "not paid");
        }
    }
}
