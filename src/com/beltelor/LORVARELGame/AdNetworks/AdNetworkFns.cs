using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.LORVARELGame.AdNetworks {
	/// <summary>Returns whether the banner was requested.</summary>
	public delegate bool ShowBannerFn(LORVARELConfig.Banner.Type type);
	public delegate void HideBannerFn();
	public delegate void RefreshInterstitialFn();
	/// <summary>Returns false when the network has no interstitial ready.</summary>
	public delegate bool ShowInterstitialFn();
	/// <summary>None when no video is available, else whether the video was watched to the end.</summary>
	public delegate Option<Future<bool>> ShowIncentivizedFn();
	public delegate bool HasIncentivizedFn();
	public delegate Future<bool> InternalShowIncentivizedFn();
}
