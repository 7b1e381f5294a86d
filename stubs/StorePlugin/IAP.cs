// Stand-in for the in-app purchase store plugin, written for this project: IAP, the store as the
// game calls it (global namespace, as 001's callers name it). It answers "unpaid": a request for
// product data lists the products owned (none), a purchase never completes (its callback gets
// false, "cancelled"), a restore gives nothing. The store answers on the engine's next frame, as a
// real store answers later. Only a test may own a product: IAP.SetPurchasedForTest(productId).
using System;
using System.Collections.Generic;

public static class IAP
{
    private static readonly HashSet<string> s_owned = new HashSet<string>();

    /// <summary>Asks for the data of the products (of either store's list); the callback gets those that
    /// are owned (the game takes every product listed as bought).</summary>
    public static void requestProductData(string[] iosProductIds, string[] androidProductIds, Action<List<IAPProduct>> completion)
    {
        List<IAPProduct> products = new List<IAPProduct>();
        HashSet<string> asked = new HashSet<string>();
        foreach (string[] ids in new[] { iosProductIds, androidProductIds })
            foreach (string id in ids ?? new string[0])
                if (id != null && asked.Add(id) && s_owned.Contains(id)) products.Add(new IAPProduct(id));
        StoreAnswer.Later(() => completion?.Invoke(products));
    }

    /// <summary>Buys the product: the callback gets (true, null) only for a product a test has set as
    /// purchased, else (false, "Purchase cancelled").</summary>
    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completion)
    {
        bool owned = productId != null && s_owned.Contains(productId);
        StoreAnswer.Later(() => completion?.Invoke(owned, owned ? null : "Purchase cancelled"));
    }

    /// <summary>Restores the purchases: the callback gets the id of each product owned (none unless a test set one).</summary>
    public static void restoreCompletedTransactions(Action<string> completion)
    {
        List<string> owned = new List<string>(s_owned);
        StoreAnswer.Later(() =>
        {
            foreach (string id in owned) completion?.Invoke(id);
        });
    }

    /// <summary>For tests only (not a plugin member): the store takes the product as bought from now on.</summary>
    public static void SetPurchasedForTest(string productId)
    {
        s_owned.Add(productId);
    }

    /// <summary>The product is no longer owned (GoogleIAB.consumeProducts).</summary>
    internal static void Consume(string productId)
    {
        s_owned.Remove(productId);
    }
}

/// <summary>A product of the store, as the store describes it.</summary>
public class IAPProduct
{
    public IAPProduct(string productId)
    {
        this.productId = productId;
    }

    public string productId { get; private set; }
}
