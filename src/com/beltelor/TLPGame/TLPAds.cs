/*
 * Sets up the game's ads from the configuration: the AdMob, Chartboost and Applifier adapters may
 * each give a provider, taken in that order. The first provider offering banner functions serves
 * all banners, and every provider's interstitial functions are kept in the same order as a
 * fallback chain. Midgame interstitials repeat on a timer held by a GameObject.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPGame {
  public class TLPAds {
    readonly LORVARELConfig config;
    readonly Option<BannerFns> banners;
    readonly List<InterstitialFns> interstitials;
    GameObject midgame;

    public TLPAds(LORVARELConfig config) {
      this.config = config;
      var providers = new List<IAdNetworkProvider>();
      AdMobAdNet.apply(config).each(providers.Add);
      ChartboostAdNet.apply(config).each(providers.Add);
      ApplifierAdNet.apply(config).each(providers.Add);
      // With no provider offering banners this is empty, and showBanner and hideBanner do nothing.
      banners = F.opt(providers.Select(p => p.bannerFns.orNull()).FirstOrDefault(b => b != null));
      interstitials = providers.Select(p => p.interstitialFns.orNull()).Where(i => i != null).ToList();
      // Each network is asked for an ad now, since show answers false until one is ready.
      foreach (var i in interstitials) i.refresh();
    }

    public void showBanner() { banners.each(b => b.show(config.bannerType)); }
    public void hideBanner() { banners.each(b => b.hide()); }

    /// <summary>
    /// Tries each network in turn until one has an interstitial to show, then has that network
    /// load its next one.
    /// </summary>
    public bool showInterstitial() {
      foreach (var i in interstitials) {
        if (i.show()) {
          i.refresh();
          return true;
        }
      }
      return false;
    }

    public void showStartInterstitial() { showInterstitial(); }
    public void showQuitInterstitial() { showInterstitial(); }

    public void startMidgameInterstitials() {
      // Ends any earlier timer first, so repeated calls never stack.
      stopMidgameInterstitials();
      midgame = new GameObject("Midgame interstitials");
      ASync.EveryXSeconds(config.midgameInterstitialInterval, midgame, () => {
        showInterstitial();
        return true;
      });
    }

    public void stopMidgameInterstitials() {
      // False both before any start and once destroyed, by Unity's object test.
      if (midgame) Object.Destroy(midgame);
    }
  }
}
