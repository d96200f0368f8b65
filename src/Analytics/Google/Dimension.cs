using com.beltelor.GoogleAnalytics;

namespace Analytics.Google {
  /// <summary>
  /// The custom dimensions that level events carry.
  /// </summary>
  class Dimension : IDimension {
    public static readonly Dimension controls = new Dimension(), robot = new Dimension(), skin = new Dimension(), death = new Dimension();

    Dimension() { }
  }
}
