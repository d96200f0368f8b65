/*
 * Holds a Facebook user's id and name, and loads the profile picture lazily. The first read of
 * picture issues a Graph API GET on /{id}/picture and returns a future. That future completes with
 * the texture or with an error, and later reads share the same future and request.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using Facebook;
using UnityEngine;

namespace Utils.Facebook {
  public class FBUser {
    public readonly string id;
    public readonly string name;
    public readonly Lazy<Future<Texture2D>> picture;

    public FBUser(string id, string name) {
      this.id = id;
      this.name = name;
      this.picture = F.lazy<Future<Texture2D>>(() => {
                              var fut = new FutureImpl<Texture2D>();
                              FB.API(
                                "/" + id + "/picture", HttpMethod.GET,
                                result => {
                                  // A null Error counts as success, and the texture is taken from
                                  // the result. Otherwise the error text becomes the future's
                                  // exception.
                                  F.opt(result.Error).voidFold(
                                    () => fut.completeSuccess(result.Texture),
                                    (err) => fut.completeError(new System.Exception(err))
                                  );
                                }
                                );
                              return fut;
                            });
    }

    public override string ToString() {
      return string.Format(
        "FBUser<id: {0}, name: {1}, picture: {2}>",
        id, name,
        picture.initialized ? picture.get.value.ToString() : "not initialized"
        );
    }

    /// <summary>
    /// Expects string "id" and "name" keys. The picture is not fetched here.
    /// </summary>
    public static FBUser fromJson(object json) {
      var dict = (Dictionary<string, object>) json;
      return new FBUser((string) dict["id"], (string) dict["name"]);
    }
  }
}
