using System;
using System.IO;
using com.beltelor.LORVARELGame;
using com.beltelor.TLPLib.Concurrent;
using Newtonsoft.Json.Linq;

namespace com.beltelor.TLPGame {
  public class TLPGame {
    public static readonly TLPGame instance = new TLPGame();

    public readonly Future<LORVARELConfig> configuration;
    public readonly Future<TLPAds> ads;

    TLPGame() {
      var cfg = new FutureImpl<LORVARELConfig>();
      // TLPSettings.configurationUrl cannot be reached here: GAME_CONFIG_PATH names a file holding
      // what it serves. Without that file the configuration never arrives and no ads are shown.
      var path = Environment.GetEnvironmentVariable("GAME_CONFIG_PATH");
      if (path != null && File.Exists(path))
        cfg.completeSuccess(new LORVARELConfig(new Config(JToken.Parse(File.ReadAllText(path)))));
      configuration = cfg;
      ads = configuration.map(c => new TLPAds(c));
    }
  }
}
