/*
 * An empty class: it has no members and carries no data.
 */
namespace com.beltelor.TLPGame {
  public class AnalyticsData {}
}
