// Stand-in for Unity Ads (rewarded video; an ad service, not rebuilt): Show plays no video,
// prints a line and reports that the video was watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Host.Print("ad: video " + placementId + " (none shown), " + ShowResult.Finished);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
