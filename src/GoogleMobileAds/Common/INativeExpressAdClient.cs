using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
	/// <summary>
	/// Mirrors the banner client, with the same events and the same two placement overloads, but
	/// for NativeExpress views.
	/// </summary>
	public interface INativeExpressAdClient
	{
		// This event is called when an ad request has successfully loaded.
		event EventHandler<EventArgs> OnAdLoaded;

		// This event is called when an ad request failed to load.
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		// This event is called when an ad is clicked.
		event EventHandler<EventArgs> OnAdOpening;

		// This event is called when the ad is closed.
		event EventHandler<EventArgs> OnAdClosed;

		// Called when the ad is clicked and going to start a new activity, overlaying the current one.
		event EventHandler<EventArgs> OnAdLeavingApplication;

		// Creates a NativeExpress ad with given adUnitID, adSize and AdPosition
		void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

		// Creates a NativeExpress ad with given adUnitID, adSize and x, y value as screen position.
		void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

		// Loads a Native Express ad.
		void LoadAd(AdRequest request);

		// Shows the NativeExpress Ad.
		void ShowNativeExpressAdView();

		// Hides the NativeExpressAd banner
		void HideNativeExpressAdView();

		// Releases all resources associated with NativeExpress Ad
		void DestroyNativeExpressAdView();
	}
}
