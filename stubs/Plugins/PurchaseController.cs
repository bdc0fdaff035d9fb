// Stand-in for the store: no purchase is ever completed.
using UnityEngine;

public class PurchaseController
{
    public static PurchaseController Instance { get; } = new PurchaseController();

    public void BuyProduct(int index) => Debug.Log("Purchase of product " + index + " was not completed");
}
