/*
 * Takes a completed purchase; Store passes price in cents, currency "USD".
 */
namespace Analytics {
  public interface IBusiness {
    void bought(string productId, string type, int amount, string currency, int price);
  }
}
