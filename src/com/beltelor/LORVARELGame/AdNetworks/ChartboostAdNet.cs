/*
 * Builds a Chartboost provider that offers only interstitials, and returns none when they are
 * disabled. apply adds a CBManager to a new GameObject, initializes CBBinding with the app id and
 * signature, and attaches no-op loggers to its events. A reactive flag is set true when show is
 * called and false when an interstitial closes. The constructor tracks through cache, fail and
 * show events whether an interstitial is cached, and wraps show so it runs only then. The
 * constructor also forwards app pauses to CBBinding.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using Chartboost;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
	class ChartboostAdNet : BaseAdNetworkProvider {
		/// <summary>
		/// Starts false, so show returns false until the first cache event arrives after a refresh.
		/// </summary>
		bool hasInterstitial = false;

		ChartboostAdNet(
			AdNetwork network, IRxVal<bool> videoInterstitialPlaying,
			BannerFns bannerFns = null, InterstitialFns interstitialFns = null
		) : base (network, videoInterstitialPlaying, bannerFns) {
			Chartboost.CBManager.didCacheInterstitialEvent += _ => { hasInterstitial = true; };
			Chartboost.CBManager.didFailToLoadInterstitialEvent += (_, __) => { hasInterstitial = false; };
			Chartboost.CBManager.didShowInterstitialEvent += _ => { hasInterstitial = false; };
			// Sequence: refresh caches, hasInterstitial becomes true, show succeeds, the show
			// event resets the flag to false, and the next show returns false until another cache.
			this.interstitialFns = F.opt(interstitialFns).map(fns => new InterstitialFns(
				fns.refresh, 
				show: () => hasInterstitial && fns.show() 
			));
			
			chartboostAndroidHandling();
		}

		public static Option<IAdNetworkProvider> apply(LORVARELConfig config) {
			var interstitialsEnabled = config.adNetInterstitialsEnabled(a => a.chartboostEnabled);
			if (!interstitialsEnabled) return F.none<IAdNetworkProvider>();

			var go = new GameObject();
			go.AddComponent<CBManager>();
			CBBinding.init(config.chartboost.appId, config.chartboost.appSignature);

			Func<string, Action<string>> loggerS = prefix => msg => {};
			Func<string, Action> logger0 = prefix => () => {};

			var videoInterstitialPlaying = RxRef.a(false);

			// Logging
			CBManager.didCacheInterstitialEvent += loggerS("didCacheInterstitialEvent");
			CBManager.didCacheMoreAppsEvent += logger0("didCacheMoreAppsEvent");
			CBManager.didClickInterstitialEvent += loggerS("didClickInterstitialEvent");
			CBManager.didClickMoreAppsEvent += logger0("didClickMoreAppsEvent");
			CBManager.didCloseInterstitialEvent += loggerS("didCloseInterstitialEvent");
			// This reset pairs with show setting the flag to true; the flag clears only on a close
			// event.
			CBManager.didCloseInterstitialEvent += _ => { videoInterstitialPlaying.value = false; };
			CBManager.didCloseMoreAppsEvent += logger0("didCloseMoreAppsEvent");
			CBManager.didDismissInterstitialEvent += loggerS("didDismissInterstitialEvent");
			CBManager.didDismissMoreAppsEvent += logger0("didDismissMoreAppsEvent");
			CBManager.didFailToLoadInterstitialEvent += (msg, err) => 
				loggerS("didFailToLoadInterstitialEvent")(msg + " - " + err)
			;
			CBManager.didFailToLoadMoreAppsEvent += err => 
				loggerS("didFailToLoadMoreAppsEvent")(err.ToString())
			;
			CBManager.didShowInterstitialEvent += loggerS("didShowInterstitialEvent");
			CBManager.didShowMoreAppsEvent += logger0("didShowMoreAppsEvent");

			// Refresh and show both pass a null location. Show reports true regardless of whether
			// Chartboost actually displays anything.
			var interstitialFns = new InterstitialFns(
				refresh: () => CBBinding.cacheInterstitial(null),
				show: () => {
					videoInterstitialPlaying.value = true;
					CBBinding.showInterstitial(null);
					return true;
				}
			);
			return F.some((IAdNetworkProvider) new ChartboostAdNet(
				AdNetwork.Chartboost, videoInterstitialPlaying,
				interstitialFns: interstitialFns
			));
		}

		#region Platform specific logic
		
		void chartboostAndroidHandling() {
			// Each app pause event emitted by ASync is forwarded to CBBinding.pause.
			ASync.onAppPause.subscribe(CBBinding.pause);
		}
	
		#endregion
	}
}
