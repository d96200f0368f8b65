/*
 * Turns a Facebook scores response into FBScore records, each pairing a user and an app with a
 * score. fromResult deserializes the response text with MiniJSON and takes its "data" list. It
 * then maps each entry through fromJson, which delegates to FBUser.fromJson and FBApp.fromJson.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using Facebook.MiniJSON;
using UnityEngine;

namespace Utils.Facebook {
  public class FBScore {
    public readonly FBUser user;
    public readonly FBApp application;
    public readonly long score;

    public FBScore(FBUser user, FBApp application, long score) {
      this.user = user;
      this.application = application;
      this.score = score;
    }

    public override string ToString() {
      return string.Format("FBScore<user: {0}, application: {1}, score: {2}>", user, application, score);
    }

    public static FBScore fromJson(object json) {
      var dict = (Dictionary<string, object>) json;
      Debug.Log(dict.asString());
      // The direct unboxing to long relies on MiniJSON storing integer numbers as long.
      return new FBScore(FBUser.fromJson(dict["user"]), FBApp.fromJson(dict["application"]), (long) dict["score"]);
    }

    public static Option<IList<FBScore>> fromResult(FBResult result) {
      // Only a reported error becomes None. A successful response with an unexpected shape throws
      // during the casts below.
      if (result.Error != null) {
        Debug.LogWarning("FBScore#fromResult - result.Error: " + result.Error);
        return F.none<IList<FBScore>>();
      }

      var dict = (Dictionary<string, object>) Json.Deserialize(result.Text);
      var data = (List<object>) dict["data"];
      IList<FBScore> scores = data.Select(fromJson).ToList().toIList();
      return F.some(scores);
    }
  }
}
