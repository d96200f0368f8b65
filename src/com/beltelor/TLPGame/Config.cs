using Newtonsoft.Json.Linq;

namespace com.beltelor.TLPGame {
  /// <summary>
  /// Reads values from the parsed configuration by dotted path, e.g. "game.hide-in-game-banners".
  /// A missing path throws.
  /// </summary>
  public class Config {
    readonly JToken json;

    public Config(JToken json) {
      this.json = json;
    }

    JToken get(string path) { return json.SelectToken(path, true); }

    public bool getBool(string path) { return (bool) get(path); }
    public float getFloat(string path) { return (float) get(path); }
    public string getString(string path) { return (string) get(path); }
  }
}
