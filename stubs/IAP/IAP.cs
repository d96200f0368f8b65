// Stand-in for the in-app billing plugin (IAP) on a device without billing: records what it is asked; no product data comes back and purchases are not paid.
using System;
using System.Collections.Generic;

public class IAPProduct {
  public string productId, title, price, description;
}

public static class IAP {
  public static readonly List<string> calls = new List<string>();
  // Test-only: only a test sets this, to make purchases answer paid. No game or host code sets it.
  public static bool testPurchasesPaid;

  public static void init(string androidPublicKey) { calls.Add("init " + androidPublicKey); }

  public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler) {
    calls.Add("requestProductData " + string.Join(",", androidSkus));
    completionHandler(new List<IAPProduct>());
  }

  // Answers (paid, error).
  public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) {
    calls.Add("purchaseConsumableProduct " + productId);
    if (testPurchasesPaid) completionHandler(true, null);
    else completionHandler(false, "Billing is not available");
  }
}
