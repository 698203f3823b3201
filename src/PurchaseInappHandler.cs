using System;
using Billing;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Scene singleton for in-app purchases. Product ids are placeholders made from the item index or
/// the package price in cents.
/// </summary>
public class PurchaseInappHandler : MonoBehaviour
{
    public static PurchaseInappHandler mInstance;

    void Awake()
    {
        mInstance = this;
    }

    public void Purchase(UnityEvent onCompleted, int itemIndex)
    {
        AppStore.Purchase("item_" + itemIndex, paid =>
        {
            if (paid)
            {
                onCompleted?.Invoke();
            }
        });
    }

    public void Purchase(Action<bool> after, float price)
    {
        AppStore.Purchase("package_" + (int)Math.Round(price * 100), paid => after?.Invoke(paid));
    }
}
