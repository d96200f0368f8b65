/*
 * Reports a purchase to Google Analytics as an item hit, mapping product id to sku and type to
 * category.
 */
using com.beltelor.GoogleAnalytics;
using UnityEngine;

namespace Analytics.Google {
  class Business : IBusiness {
    readonly Client client;

    public Business(Client client) { this.client = client; }

    public void bought(string productId, string type, int amount, string currency, int price) {
      client.Item(
        category: type, price: price, quantity: amount, sku: productId, currency: currency
      );
    }
  }
}
