using com.beltelor.GoogleAnalytics;
using UnityEngine;

namespace Analytics {
  /// <summary>
  /// The game's analytics, reached as Analytics.instance.get. Design events go to both GameAnalytics
  /// and Google Analytics, purchases to Google Analytics, and the engine's log messages to both
  /// quality handlers.
  /// </summary>
  public class instance {
    public static readonly instance get = new instance();

    public readonly IDesign design;
    public readonly IBusiness business;
    readonly Client client = new Client();

    instance() {
      design = new Designs(new GameAnalytics.Design(), new Google.Design(client));
      business = new Google.Business(client);
      foreach (var quality in new IQuality[] { new GameAnalytics.Quality(), new Google.Quality() })
        Application.logMessageReceived += quality.logHandler;
    }

    public void startSession() { client.StartSession(); }

    public void endSession() { client.EndSession(); }

    public void sendData() { client.SendData(); }
  }
}
