// Stand-in for the maker's Google Analytics client (com.beltelor.GoogleAnalytics): keeps the hits it is given and sends nothing.
using System.Collections.Generic;

namespace com.beltelor.GoogleAnalytics {
  public interface IMetric {}

  public interface IDimension {}

  public class Client {
    // { "startsession" } / { "endsession" } / { "senddata" } / { "appview", screenName } / { "event", category, action, label, value, metrics, dimensions } / { "item", sku, category, price, quantity, currency }
    public static readonly List<object[]> hits = new List<object[]>();

    public void StartSession() { hits.Add(new object[] { "startsession" }); }

    public void EndSession() { hits.Add(new object[] { "endsession" }); }

    public void SendData() { hits.Add(new object[] { "senddata" }); }

    public void AppView(string screenName) { hits.Add(new object[] { "appview", screenName }); }

    public void Event(
      string category, string action, string label = null, int? value = null,
      IDictionary<IMetric, uint> metrics = null, IDictionary<IDimension, string> dimensions = null
    ) {
      hits.Add(new object[] { "event", category, action, label, value, metrics, dimensions });
    }

    public void Item(string sku, string category, int price, int quantity, string currency) {
      hits.Add(new object[] { "item", sku, category, price, quantity, currency });
    }
  }
}
