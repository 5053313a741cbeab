// Stand-in for the Google Mobile Ads plugin (an ad service, not rebuilt): the empty types that the
// client interfaces in src/GoogleMobileAds/Common name.
namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdSize { }

    public class AdFailedToLoadEventArgs { }

    public class CustomNativeEventArgs { }
}
