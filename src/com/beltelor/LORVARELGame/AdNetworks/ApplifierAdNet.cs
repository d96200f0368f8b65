/*
 * Builds a Unity Ads provider for interstitials and incentivized videos. It returns none when both
 * kinds are disabled. It creates a GameObject with a UnityAds component that uses the same game id
 * on iOS and Android, with debug and test modes off. The video-start and video-complete delegates
 * drive the shared videoInterstitialShowing flag. They also settle the single pending incentivized
 * promise, which is held in incentivizedVideoWatched, a variable captured by both the delegates
 * and the incentivized show.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
	class ApplifierAdNet : BaseAdNetworkProvider {
		private ApplifierAdNet(
			AdNetwork network, 
			IRxVal<bool> videoInterstitialShowing = null,
			BannerFns bannerFns = null, InterstitialFns interstitialFns = null, IncentivizedFns incentivizedFns = null
		) : base (network, videoInterstitialShowing,
			bannerFns, interstitialFns, incentivizedFns
		) {}

		public static Option<IAdNetworkProvider> apply(LORVARELConfig config) {
			var incentivizedEnabled = config.adNetIncentivizedEnabled(a => a.applifierEnabled);
			var interstitialEnabled = config.adNetInterstitialsEnabled(a => a.applifierEnabled);
			if (!incentivizedEnabled && !interstitialEnabled) return F.none<IAdNetworkProvider>();
			
			var videoInterstitialShowing = RxRef.a(false); 
			Option<FutureImpl<bool>> incentivizedVideoWatched = F.none<FutureImpl<bool>>();
			var go = new GameObject("Applifier");
			var unityAds = go.AddComponent<UnityAds>();
			unityAds.gameIdForIOS = unityAds.gameIdForAndroid = config.applifier.gameId;
			unityAds.debugModeEnabled = false;
			unityAds.testModeEnabled = false;
			unityAds.AwakeToStartChanged();

			var log = new Act<string>(msg => {});

			UnityAds.setShowDelegate(() => log.Invoke("showed"));
			UnityAds.setHideDelegate(() => log.Invoke("hidden"));
			UnityAds.setCampaignsAvailableDelegate(() => log.Invoke("campaigns available"));
			UnityAds.setCampaignsFetchFailedDelegate(() => log.Invoke("campaigns fetch failed"));
			UnityAds.setVideoStartedDelegate(() => {
				log.Invoke("video started");
				videoInterstitialShowing.value = true;
			});
			// For example, a skipped video completes the pending promise with false and a finished
			// one with true. Clearing the promise afterwards means a later completion, such as one
			// from an interstitial video, leaves no stale promise to complete.
			UnityAds.setVideoCompletedDelegate((rewardItemKey, skipped) => {
				log.Invoke(string.Format("video completed: [rewardItemKey:{0}] [skipped:{1}]", rewardItemKey, skipped));
				videoInterstitialShowing.value = false;
				incentivizedVideoWatched.each(f => f.completeSuccess(!skipped));
				incentivizedVideoWatched = F.none<FutureImpl<bool>>();
			});
			
			// Refresh does nothing, so whether an ad is ready rests entirely on the two Unity Ads
			// checks in show.
			var interstitialFns = interstitialEnabled.opt(() => new InterstitialFns(
				refresh: () => {},
				show: () => {
					if (UnityAds.canShowAds() && UnityAds.canShow()) {
						UnityAds.show(config.applifier.zoneId);
						return true;
					}
					else return false;
				}
			));

			// When this check fails, the IncentivizedFns wrapper returns none and no promise is
			// created.
			var incentivizedFns = incentivizedEnabled.opt(() => new IncentivizedFns(
				check: () => UnityAds.canShowAds() && UnityAds.canShow(),
				show: () => {
					var promise = new FutureImpl<bool>();
					// A promise still pending is completed as not watched before it is replaced.
					incentivizedVideoWatched.each(f => f.completeSuccess(false));
					incentivizedVideoWatched = F.some(promise);
					// The promise is returned while still pending. It settles only when the
					// completion delegate fires, or when a later show replaces it.
					UnityAds.show(config.applifier.incZoneId, config.applifier.incRewardKey);
					return promise;
				}
			));

			return F.some((IAdNetworkProvider) new ApplifierAdNet(
				AdNetwork.Applifier, videoInterstitialShowing,
				interstitialFns: interstitialFns.orNull(),
				incentivizedFns: incentivizedFns.orNull()
			));
		}
	}
}
