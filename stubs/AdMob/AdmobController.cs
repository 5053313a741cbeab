// Stand-in for the AdMob interstitial controller (an ad service, not rebuilt): prints each call, shows no ad.
using UnityEngine;

public class AdmobController
{
    public static AdmobController Instance { get; } = new AdmobController();

    public void SceneLoading() => Host.Print("ad: interstitial check (none shown)");
}
