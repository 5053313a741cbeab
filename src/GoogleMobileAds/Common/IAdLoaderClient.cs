using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    public interface IAdLoaderClient
    {
        // This event is called when an AdLoader attempt has failed.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // This event is called when a custom native ad has successfully loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Returns nothing; success or failure is reported through the events above.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
