namespace GoogleMobileAds.Common
{
	/// <summary>
	/// Platform hook that starts the ads system with the app ID.
	/// </summary>
	public interface IMobileAdsClient
	{
		// Initializes the platform specific Ads system.
		void Initialize(string appId);
	}
}
