/*
 * Defines the function bundles an ad network supplies: banner show/hide, interstitial refresh/show
 * and incentivized check/show. It also defines the shared base provider that holds these bundles.
 * The base stores each bundle as an option next to the network id and a reactive flag for whether
 * a video interstitial is on screen. A network passes null for a kind it lacks, and the base turns
 * that null into none.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
	public class BannerFns {
		public readonly ShowBannerFn show;
		public readonly HideBannerFn hide;

		public BannerFns(ShowBannerFn show, HideBannerFn hide) {
			this.show = show;
			this.hide = hide;
		}
	}

	public class InterstitialFns {
		public readonly RefreshInterstitialFn refresh;
		public readonly ShowInterstitialFn show;

		public InterstitialFns(RefreshInterstitialFn refresh, ShowInterstitialFn show) {
			this.refresh = refresh;
			this.show = show;
		}
	}

	public class IncentivizedFns {
		public readonly ShowIncentivizedFn show;
		public readonly HasIncentivizedFn check;

		/// <summary>
		/// The internal show is wrapped so that it runs only when check() is true. When check() is
		/// false, the public show returns none without calling it.
		/// </summary>
		internal IncentivizedFns(HasIncentivizedFn check, InternalShowIncentivizedFn show) {
			this.check = check;
			this.show = () => check().opt<Future<bool>>(() => show());
		}
	}

	abstract class BaseAdNetworkProvider : IAdNetworkProvider {
		protected BaseAdNetworkProvider(
			AdNetwork network, IRxVal<bool> videoInterstitialShowing = null,
			BannerFns bannerFns = null, InterstitialFns interstitialFns = null, IncentivizedFns incentivizedFns = null
		) {
			this.network = network;
			// A network that passes no flag gets one that starts false and that this class never
			// changes.
			this.videoInterstitalShowing = videoInterstitialShowing ?? RxRef.a(false);
			this.bannerFns = F.opt(bannerFns);
			this.interstitialFns = F.opt(interstitialFns);
			this.incentivizedFns = F.opt(incentivizedFns);
		}

		public AdNetwork network { get; private set; }
		/// <summary>
		/// The setters are protected so that a subclass can replace a bundle after base
		/// construction, as ChartboostAdNet does for interstitials.
		/// </summary>
		public Option<BannerFns> bannerFns { get; protected set; }
		public IRxVal<bool> videoInterstitalShowing { get; protected set; }
		public Option<InterstitialFns> interstitialFns { get; protected set; }
		public Option<IncentivizedFns> incentivizedFns { get; protected set; }

		/// <summary>
		/// Diagonal in inches from the pixel size and dpi; 6 inches or more counts as a tablet. For
		/// example, 1536x2048 at 264 dpi is about 9.7 inches. An unknown dpi (0) counts as a phone.
		/// </summary>
		protected static bool isTablet {
			get {
				float width = Screen.width / Screen.dpi;
				float height = Screen.height / Screen.dpi;
				var screenSize = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
				return Screen.dpi > 0 && screenSize >= 6f;
			}
		}

		/// <summary>
		/// Both network and prefix are ignored, so every logger built here discards its input.
		/// </summary>
		protected static Action<A> logger<A>(string network, string prefix) {
			return _ => {};
		}

		protected static Action<string> loggerS(string network, string prefix) {
			return logger<string>(network, prefix);
		}

		protected static Action logger0(string network, string prefix) {
			return () => {};
		}
	}
}
