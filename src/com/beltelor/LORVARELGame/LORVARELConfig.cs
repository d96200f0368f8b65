/*
 * Turns a Config into typed ad settings in one pass in the constructor, all read under "ads": the
 * banner type parsed from its enum name, the midgame interval, on/off switches per ad kind and
 * network, and each network's ids. Every read goes through Config, which throws on a missing path,
 * so construction fails unless every key exists. The per-kind switches stay private and are
 * queried by passing a selector to the adNet*Enabled methods.
 */
using System;
using com.beltelor.TLPGame;

namespace com.beltelor.LORVARELGame {
	/// <summary>
	/// The game's ad settings, read from the "ads" section of the configuration.
	/// </summary>
	public class LORVARELConfig {
		public static class Banner {
			public enum Type { BottomSmall, Bottom }
		}

		/// <summary>Which networks are switched on for one kind of ad.</summary>
		public class AdNets {
			/// <summary>
			/// One switch per network, read from path plus ".admob", ".chartboost" and
			/// ".applifier"; with path "ads.interstitials" the first is ads.interstitials.admob.
			/// </summary>
			public readonly bool admobEnabled, chartboostEnabled, applifierEnabled;

			public AdNets(Config c, string path) {
				admobEnabled = c.getBool(path + ".admob");
				chartboostEnabled = c.getBool(path + ".chartboost");
				applifierEnabled = c.getBool(path + ".applifier");
			}
		}

		public class AdMobConfig {
			public readonly string publisherId, bannerId, interstitialId;

			public AdMobConfig(Config c) {
				publisherId = c.getString("ads.admob.publisher-id");
				bannerId = c.getString("ads.admob.banner-id");
				interstitialId = c.getString("ads.admob.interstitial-id");
			}
		}

		public class ChartboostConfig {
			public readonly string appId, appSignature;

			public ChartboostConfig(Config c) {
				appId = c.getString("ads.chartboost.app-id");
				appSignature = c.getString("ads.chartboost.app-signature");
			}
		}

		public class ApplifierConfig {
			public readonly string gameId, zoneId, incZoneId, incRewardKey;

			public ApplifierConfig(Config c) {
				gameId = c.getString("ads.applifier.game-id");
				zoneId = c.getString("ads.applifier.zone-id");
				incZoneId = c.getString("ads.applifier.inc-zone-id");
				incRewardKey = c.getString("ads.applifier.inc-reward-key");
			}
		}

		public readonly Config underlying;
		public readonly Banner.Type bannerType;
		/// <summary>
		/// Seconds between midgame interstitials; TLPAds uses it as the repeat interval of its
		/// timer.
		/// </summary>
		public readonly float midgameInterstitialInterval;
		public readonly AdMobConfig admob;
		public readonly ChartboostConfig chartboost;
		public readonly ApplifierConfig applifier;
		readonly AdNets banners, interstitials, incentivized;

		public LORVARELConfig(Config underlying) {
			this.underlying = underlying;
			// Parsed by exact name, so "Bottom" gives Banner.Type.Bottom; any other text makes
			// Enum.Parse throw.
			bannerType = (Banner.Type) Enum.Parse(typeof(Banner.Type), underlying.getString("ads.banner-type"));
			midgameInterstitialInterval = underlying.getFloat("ads.midgame-interstitial-interval");
			banners = new AdNets(underlying, "ads.banners");
			interstitials = new AdNets(underlying, "ads.interstitials");
			incentivized = new AdNets(underlying, "ads.incentivized");
			admob = new AdMobConfig(underlying);
			chartboost = new ChartboostConfig(underlying);
			applifier = new ApplifierConfig(underlying);
		}

		/// <summary>
		/// A selector reads one switch, e.g. adNetBannersEnabled(n =&gt; n.chartboostEnabled)
		/// answers ads.banners.chartboost.
		/// </summary>
		public bool adNetBannersEnabled(Func<AdNets, bool> f) { return f(banners); }
		public bool adNetInterstitialsEnabled(Func<AdNets, bool> f) { return f(interstitials); }
		public bool adNetIncentivizedEnabled(Func<AdNets, bool> f) { return f(incentivized); }
	}
}
