/*
 * Builds an AdMob provider from the config. It returns none when AdMob is enabled for neither
 * banners nor interstitials. Otherwise it initializes AdMob with the publisher id and attaches
 * no-op handlers to the receive and fail events. It then wraps banner creation and destruction,
 * and interstitial request and display, as function bundles for the base provider. A disabled ad
 * kind reaches the base as null.
 */
using System;
using UnityEngine;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.LORVARELGame.AdNetworks {
	class AdMobAdNet : BaseAdNetworkProvider {
		private AdMobAdNet(
			AdNetwork network,
			IRxVal<bool> videoInterstitialShowing = null,
			BannerFns bannerFns = null, InterstitialFns interstitialFns = null, IncentivizedFns incentivizedFns = null
		) : base (network, videoInterstitialShowing,
			bannerFns, interstitialFns, incentivizedFns
		) {}

		public static Option<IAdNetworkProvider> apply(LORVARELConfig config) {
			var bannersEnabled = config.adNetBannersEnabled(a => a.admobEnabled);
			var interstitialEnabled = config.adNetInterstitialsEnabled(a => a.admobEnabled);
			// Returning here skips AdMob.init and the event subscriptions, so AdMob is never set
			// up when it is disabled.
			if (!bannersEnabled && !interstitialEnabled) return F.none<IAdNetworkProvider>();

			var publisherId = config.admob.publisherId;
			// For example, publisher id "pub-1" and ad id "99" give "ca-app-pub-1/99".
			Func<string, string> fullId = id =>
				"ca-app-" + publisherId + "/" + id;

			AdMob.init(publisherId, publisherId);

			Func<string, Action<string>> loggerS = prefix => msg => {};
			Func<string, Action> logger0 = prefix => () => {};

			AdMob.receivedAdEvent += logger0("receivedAdEvent");
			AdMob.failedToReceiveAdEvent += loggerS("failedToReceiveAdEvent");
			AdMob.interstitialReceivedAdEvent += logger0("interstitialReceivedAdEvent");
			AdMob.interstitialFailedToReceiveAdEvent += loggerS("interstitialFailedToReceiveAdEvent");

			var bannerFns = bannersEnabled.opt(() => new BannerFns(
				type => {
					// The banner id is read from the config on each show, not captured once.
					var id = fullId(config.admob.bannerId);
					var size = getBannerSize(type);
					var position = getBannerPosition(type);
					AdMob.createBanner(id, id, size, position);
					// Reports success as soon as the banner is created, whether or not an ad later
					// loads.
					return true;
				},
				AdMob.destroyBanner
			));

			var interstitialFns = interstitialEnabled.opt(() => new InterstitialFns(
				refresh: () => {
					var id = fullId(config.admob.interstitialId);
					AdMob.requestInterstital(id, id);
				},
				show: () => {
					// Returns false without displaying anything when no interstitial has loaded
					// yet, so refresh must have requested one earlier.
					if (AdMob.isInterstitalReady()) {
						AdMob.displayInterstital();
						return true;
					}
					else return false;
				}
			));

			return F.some((IAdNetworkProvider) new AdMobAdNet(AdNetwork.AdMob, 
				bannerFns: bannerFns.orNull(), interstitialFns: interstitialFns.orNull()
			));
		}

		/// <summary>
		/// BottomSmall maps to 468x60 on a tablet and 320x50 otherwise. Bottom maps to a smart
		/// banner. Any other type throws.
		/// </summary>
		static AdMobBanner getBannerSize(LORVARELConfig.Banner.Type type) {
			if (type == LORVARELConfig.Banner.Type.BottomSmall)
				return isTablet ? AdMobBanner.BANNER_468x60 : AdMobBanner.BANNER_320x50;
			if (type == LORVARELConfig.Banner.Type.Bottom) return AdMobBanner.SMART_BANNER;
			else throw new IllegalStateException("Unknown banner type: " + type);
		}

		/// <summary>
		/// Must cover the same types as getBannerSize, or a banner type that passes one check
		/// throws in the other.
		/// </summary>
		static AdMobLocation getBannerPosition(LORVARELConfig.Banner.Type type) {
			if (type == LORVARELConfig.Banner.Type.BottomSmall) return AdMobLocation.BOTTOM_CENTER;
			if (type == LORVARELConfig.Banner.Type.Bottom) return AdMobLocation.BOTTOM;
			else throw new IllegalStateException("Unknown banner type: " + type);
		}
	}
}
