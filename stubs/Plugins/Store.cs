// Stand-in for the Ultimate Mobile in-app purchase plug-in: it knows the store's three products
// and their prices, connects, and answers every purchase as not paid, since nothing charges here.
using System;
using System.Collections.Generic;

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
}

public class UM_InAppProduct
{
    public string LocalizedPrice;
}

public class UM_InAppClient
{
    public event Action<UM_BillingConnectionResult> OnServiceConnected = delegate { };
    public event Action<UM_PurchaseResult> OnPurchaseFinished = delegate { };

    public void Connect()
    {
        OnServiceConnected(new UM_BillingConnectionResult { isSuccess = true });
    }

    public void Purchase(string productId)
    {
        Console.WriteLine("purchase refused: " + productId + " (nothing is charged here)");
        OnPurchaseFinished(new UM_PurchaseResult { isSuccess = false });
    }
}

public static class UM_InAppPurchaseManager
{
    public static UM_InAppClient Client = new UM_InAppClient();

    /// <summary>jewel700, jewel5000 and jewel10000, in the order of the shop's purchase buttons.</summary>
    public static List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct> {
        new UM_InAppProduct { LocalizedPrice = "$1.09" },
        new UM_InAppProduct { LocalizedPrice = "$5.49" },
        new UM_InAppProduct { LocalizedPrice = "$10.99" } };
}
