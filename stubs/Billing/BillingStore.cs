// Stand-in for the platform billing store (App Store / Google Play through the store SDK); not game code.
// Lists the products it was asked about and answers every purchase as unpaid:
// only a test's own call to SetPaid marks the next purchase of a product as paid.
using System;
using System.Collections.Generic;

public static class BillingStore
{
    static readonly List<string> _paid = new List<string>();

    public static List<string> purchaseRequests { get; } = new List<string>();

    /// <summary>Asks the store about products; it answers with those it sells (all asked).</summary>
    public static void FetchProducts(string[] productIds, Action<string[]> onAnswer)
    {
        // Echoes every asked id at once; real stores answer later, with sold ones.
        onAnswer((string[])productIds.Clone());
    }

    /// <summary>Asks the store to charge for a product; it answers paid (true) or not.</summary>
    public static void Purchase(string productId, Action<bool> onAnswer)
    {
        purchaseRequests.Add(productId);
        bool paid = _paid.Remove(productId);
        onAnswer(paid);
    }

    /// <summary>Test only: the next purchase of productId is paid.</summary>
    public static void SetPaid(string productId)
    {
        _paid.Add(productId);
    }

    public static void Reset()
    {
        _paid.Clear();
        purchaseRequests.Clear();
    }
}
