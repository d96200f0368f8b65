using com.beltelor.GoogleAnalytics;

namespace Analytics.Google {
  /// <summary>
  /// The custom metrics that level events carry.
  /// </summary>
  class Metric : IMetric {
    public static readonly Metric coins = new Metric(), score = new Metric(), time = new Metric(), stars = new Metric();

    Metric() { }
  }
}
