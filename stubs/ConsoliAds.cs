// Stand-in for ConsoliAds, an ad service that is not rebuilt here: each call prints "ad: ..." and
// nothing is shown.
using UnityEngine;

public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();

    public void ShowBanner(int placeholder) => Engine.Print("ad: banner " + placeholder);
    public void HideBanner() => Engine.Print("ad: banner hidden");
    public void ShowInterstitial(int placeholder) => Engine.Print("ad: interstitial " + placeholder);
}
