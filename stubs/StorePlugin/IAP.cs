// Stand-in for the in-app purchase store plugin, written for this project: IAP, the store as the
// game calls it (global namespace, as 001's callers name it). It answers "unpaid": a request for
// product data lists the products owned (none), a purchase never completes (its callback gets
// false, "cancelled"), a restore gives nothing. The store answers on the engine's next frame, as a
// real store answers later.
using System;
using System.Collections.Generic;

public static class IAP
{
    /// <summary>Asks for the data of the products (of either store's list); the callback gets those that
    /// are owned (the game takes every product listed as bought): none.</summary>
    public static void requestProductData(string[] iosProductIds, string[] androidProductIds, Action<List<IAPProduct>> completion)
    {
        StoreAnswer.Later(() => completion?.Invoke(new List<IAPProduct>()));
    }

    /// <summary>Buys the product: the callback gets (false, "Purchase cancelled").</summary>
    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completion)
    {
        StoreAnswer.Later(() => completion?.Invoke(false, "Purchase cancelled"));
    }

    /// <summary>Restores the purchases: the callback gets the id of each product owned, so it is never
    /// called.</summary>
    public static void restoreCompletedTransactions(Action<string> completion)
    {
    }
}

/// <summary>A product of the store, as the store describes it.</summary>
public class IAPProduct
{
    public string productId { get; private set; }
}
