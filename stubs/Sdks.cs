// Stand-ins for the SDK types that src/ names, with no service behind them: the ad service
// (UnityEngine.Advertisements), the push service (OneSignal) and Google Mobile Ads' purchase type.

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
	}
}

public class OneSignal
{
	public enum LOG_LEVEL
	{
		NONE
	}
}

namespace GoogleMobileAds.Api
{
	public enum PurchaseResolutionType
	{
		Resolved
	}
}
