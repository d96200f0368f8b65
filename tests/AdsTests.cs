/*
 * These tests drive the menu through the Harness and then read the call logs kept by AdMob,
 * CBBinding and UnityAds to see which ad requests each screen change makes. The title screen sets
 * up all three networks and shows the banner. Interstitials go out only through a network that has
 * reported one cached. Entering a level takes the banner down, and going back to the menu puts it
 * up again.
 */
using System.Linq;
using Chartboost;
using Menu;
using Menu.Screens;
using UnityEngine;
using Xunit;
using static Harness;

public class AdsTests {
  const string banner = "createBanner ca-app-pub-0000000000000000/1111111111 ca-app-pub-0000000000000000/1111111111 BANNER_468x60 BOTTOM_CENTER";

  /// <summary>
  /// Empties all three logs so that the next assertions see only the calls made after this point.
  /// </summary>
  static void clear() {
    AdMob.calls.Clear();
    CBBinding.calls.Clear();
    UnityAds.calls.Clear();
  }

  [Fact]
  public void titleShowsTheBannerAndInterstitialsFallThroughNetworksWithoutOne() {
    fresh();
    startMenu();
    wait(6.1f);
    Assert.IsType<Initial>(screen);
    Assert.Contains("init pub-0000000000000000 pub-0000000000000000", AdMob.calls);
    Assert.Contains("requestInterstital ca-app-pub-0000000000000000/2222222222 ca-app-pub-0000000000000000/2222222222", AdMob.calls);
    Assert.Contains("init 000000000000000000000000 0000000000000000000000000000000000000000", CBBinding.calls);
    Assert.Contains("cacheInterstitial ", CBBinding.calls);
    Assert.Contains("init 00000", UnityAds.calls);
    // The banner request is the last AdMob call once the title screen has settled.
    Assert.Equal(banner, AdMob.calls.Last());

    clear();
    // No network has reported a cached interstitial yet, so opening the quit dialog makes no ad
    // call at all.
    key(KeyCode.Escape);
    Assert.IsType<QuitConfirm>(screen);
    Assert.Empty(AdMob.calls.Concat(CBBinding.calls).Concat(UnityAds.calls));

    // Once CBBinding's manager reports a cached interstitial, the next screen change shows it and
    // caches another, while AdMob only re-sends the banner and UnityAds gets nothing.
    CBManager.didCacheInterstitialEvent("Default");
    key(KeyCode.Escape);
    Assert.IsType<Initial>(screen);
    Assert.Equal(new[] { banner }, AdMob.calls);
    Assert.Equal(new[] { "showInterstitial ", "cacheInterstitial " }, CBBinding.calls);
    Assert.Empty(UnityAds.calls);

    // After the show event the cached interstitial is used up, so the next Escape makes no
    // CBBinding call.
    CBManager.didShowInterstitialEvent("Default");
    clear();
    key(KeyCode.Escape);
    Assert.IsType<QuitConfirm>(screen);
    Assert.Empty(CBBinding.calls);
  }

  [Fact]
  public void inGameScreensHideTheBannerWhileTheConfigurationSaysSo() {
    fresh();
    startMenu();
    new GameObject("World") { tag = "World" }.AddComponent<BoxCollider>();
    // Marks where the log stands, so only the banner calls made by starting the level and leaving
    // it are compared.
    var from = AdMob.calls.Count;
    MenuBehaviour.initializeMenuHack(0, 1, 1, 0);
    Assert.IsType<LevelStart>(screen);
    Assert.Equal(new[] { "destroyBanner" }, AdMob.calls.Skip(from).Where(c => c.Contains("Banner")));
    key(KeyCode.Escape);
    Assert.IsType<MenuLoading>(screen);
    Assert.Equal(new[] { "destroyBanner", banner }, AdMob.calls.Skip(from).Where(c => c.Contains("Banner")));
  }
}
