using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-specific banner. It is placed either at a preset AdPosition or at explicit x, y
    /// screen coordinates, and load results arrive through the events.
    /// </summary>
    public interface IBannerClient
    {
        // This event is called when an ad request has successfully loaded.
        event EventHandler<EventArgs> OnAdLoaded;

        // This event is called when an ad request failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // This event is called when the banner is clicked.
        event EventHandler<EventArgs> OnAdOpening;

        // This event is called when the banner is closed.
        event EventHandler<EventArgs> OnAdClosed;

        // This event is called when the banner would take the user away from the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a banner with given ad unit id and ad size and position.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Creates a banner with given ad unit id and ad size and x, y value as screen position.
        void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

        // Loads a banner ad.
        void LoadAd(AdRequest request);

        // Shows banner.
        void ShowBannerView();

        // Hides banner.
        void HideBannerView();

        // Releases all resources associated with banner.
        void DestroyBannerView();
    }
}
