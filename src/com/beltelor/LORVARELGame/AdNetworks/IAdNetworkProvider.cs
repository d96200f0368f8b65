using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
	public interface IAdNetworkProvider {
		AdNetwork network { get; }
		Option<BannerFns> bannerFns { get; }
		IRxVal<bool> videoInterstitalShowing { get; }
		Option<InterstitialFns> interstitialFns { get; }
		Option<IncentivizedFns> incentivizedFns { get; }
	}
}
