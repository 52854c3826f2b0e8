/*
 * Callbacks for store setup, with the available products, and for purchase outcome.
 */
using UnityEngine.Purchasing;

public interface IPurchaseListener
{
    void OnInitialized(Product[] products);
    void OnPurchaseSuccess(Product product);
    void OnPurchaseFailed(string error);
}
