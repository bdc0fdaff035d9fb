// Stand-in for the store: no purchase is ever completed, and none is restored.
using UnityEngine;

public class PurchaseController
{
    public static PurchaseController Instance { get; } = new PurchaseController();

    public void BuyProduct(int index) => Debug.Log("Purchase of product " + index + " was not completed");
    public void RestorePurchases() => Debug.Log("No purchase was restored");
}
