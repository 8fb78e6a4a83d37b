// Stand-in for the in-app purchase plug-in (StoreKitBinding, StoreKitManager). It takes no payment: a
// purchase ends on a later frame in StoreKitManager's failed event. Only a test's own call, setting
// paidForTests, makes purchases succeed; nothing in the game or the example sets it.
using System;

public static class StoreKitBinding
{
    /// <summary>Set by a test alone: purchases then succeed.</summary>
    public static bool paidForTests;

    public static void purchaseProduct(string productIdentifier, int quantity)
    {
        ServiceCallbacks.Print("StoreKit", "purchaseProduct", productIdentifier, quantity);
        bool paid = paidForTests;
        ServiceCallbacks.Later(delegate
        {
            if (paid) StoreKitManager.OnPurchaseSuccessful(productIdentifier);
            else StoreKitManager.OnPurchaseFailed("no payment can be made here");
        });
    }
}

public static class StoreKitManager
{
    public static event Action<string> purchaseSuccessfulEvent;
    public static event Action<string> purchaseCancelledEvent;
    public static event Action<string> purchaseFailedEvent;

    internal static void OnPurchaseSuccessful(string productIdentifier)
    {
        ServiceCallbacks.Print("StoreKit", "purchaseSuccessful", productIdentifier);
        if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(productIdentifier);
    }

    internal static void OnPurchaseFailed(string error)
    {
        ServiceCallbacks.Print("StoreKit", "purchaseFailed", error);
        if (purchaseFailedEvent != null) purchaseFailedEvent(error);
    }
}
