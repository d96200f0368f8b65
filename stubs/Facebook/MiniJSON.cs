// Working replacement for Facebook's MiniJSON: parses JSON into Dictionary<string, object>, List<object>, string, long, double, bool and null through Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON {
  public static class Json {
    public static object Deserialize(string json) {
      if (json == null) return null;
      using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
        return plain(JToken.ReadFrom(reader));
    }

    static object plain(JToken token) {
      switch (token.Type) {
        case JTokenType.Object:
          return ((JObject) token).Properties().ToDictionary(p => p.Name, p => plain(p.Value));
        case JTokenType.Array: return token.Select(plain).ToList();
        case JTokenType.Integer: return token.Value<long>();
        case JTokenType.Float: return token.Value<double>();
        case JTokenType.Boolean: return token.Value<bool>();
        case JTokenType.Null: return null;
        default: return token.Value<string>();
      }
    }
  }
}
