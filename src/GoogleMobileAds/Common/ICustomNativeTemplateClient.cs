using GoogleMobileAds.Api;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-side access to a loaded custom native template ad. Asset keys and names are those
    /// defined by its template.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Returns the ID of this ad's template.
        string GetTemplateId();

        // Returns a byte array representation of the image asset for a given key.
        byte[] GetImageByteArray(string key);

        // Retrieves a list of the available asset names defined by this ad's template ID.
        List<string> GetAvailableAssetNames();

        // Returns the string value for a given key.
        string GetText(string key);

        // Performs a click action for a given asset name defined by this ad's template ID.
        void PerformClick(string assetName);

        // Records an impression for this ad
        void RecordImpression();
    }
}
