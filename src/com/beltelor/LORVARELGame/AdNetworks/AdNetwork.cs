/*
 * The three ad networks, matching the three switches in LORVARELConfig.AdNets.
 */
namespace com.beltelor.LORVARELGame.AdNetworks {
	public enum AdNetwork { AdMob, Chartboost, Applifier }
}
