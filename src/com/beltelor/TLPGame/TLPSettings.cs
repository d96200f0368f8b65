/*
 * Holds fixed, app-wide settings: screen orientation, screen timeout, app name and version, the
 * address for remote configuration, and analytics data, which is left empty.
 */
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPGame {
  public static class TLPSettings { 
    
    public static readonly bool portrait = false;
    public static readonly int screenTimeout = -1;
    public static readonly string appName = "Orborun";
    public static readonly string appVersion = "1.0";
    
    public static readonly string configurationUrl = "http://shared.example/switches/orborun.php";
    
    public static readonly Option<AnalyticsData> analytics = F.none<AnalyticsData>();
  }
}
