/*
 * Holds fixed external web addresses as static read-only strings, one each for the publisher site,
 * the studio site and three social pages.
 */
using UnityEngine;

namespace Data
{
  public static class Links
  {
    public static readonly string MELVIFEN = "http://www.publisher.example";
    public static readonly string WEB = "http://www.studio.example";
    public static readonly string TWITTER = "http://www.twitter.com/examplestudio";
    public static readonly string GOOGLE_PLUS = "https://plus.google.com/b/000000000000000000000/000000000000000000000";
    public static readonly string FACEBOOK = "https://www.facebook.com/ExampleStudio";
  }
}
