// Stand-in for the in-app billing plugin (IAP): records what it is asked; products come back without a price and purchases are not paid.
using System;
using System.Collections.Generic;
using System.Linq;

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
    completionHandler(androidSkus.Select(id => new IAPProduct { productId = id, title = id, price = "", description = "" }).ToList());
  }

  // Answers (paid, error).
  public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) {
    calls.Add("purchaseConsumableProduct " + productId);
    if (testPurchasesPaid) completionHandler(true, null);
    else completionHandler(false, "Billing is not available");
  }
}
