using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
	/// <summary>
	/// An interstitial has no placement. IsLoaded lets callers check readiness before calling
	/// ShowInterstitial.
	/// </summary>
	public interface IInterstitialClient
	{
		// This event is called when an ad request has successfully loaded.
		event EventHandler<EventArgs> OnAdLoaded;

		// This event is called when an ad request failed to load.
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
 
		// This event is called when the interstitial is clicked.
		event EventHandler<EventArgs> OnAdOpening;

		// This event is called when the interstitial is closed.
		event EventHandler<EventArgs> OnAdClosed;

		// This event is called when the interstitial would take user away from app.
		event EventHandler<EventArgs> OnAdLeavingApplication;

		// Creates Interstitial with Ad unit id. 
		void CreateInterstitialAd(string adUnitId);

		// Loads an ad.
		void LoadAd(AdRequest request);

        // Check whether interstitial is loaded.
        bool IsLoaded();

		// Shows Interstitial.
		void ShowInterstitial();

		// Releases all resources associated with interstitial.
		void DestroyInterstitial();
	}
}
