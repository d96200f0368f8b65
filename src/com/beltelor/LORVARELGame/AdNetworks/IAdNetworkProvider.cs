/*
 * One network's banner and interstitial functions, either possibly absent; TLPAds gathers them.
 */
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.LORVARELGame.AdNetworks {
	public interface IAdNetworkProvider {
		Option<BannerFns> bannerFns { get; }
		Option<InterstitialFns> interstitialFns { get; }
	}
}
