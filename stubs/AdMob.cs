// Stands in for the AdMob plug-in: an ad service, not rebuilt; it shows no ad and logs each call.
using UnityEngine;

public class AdMob_Manager
{
    public static readonly AdMob_Manager Instance = new AdMob_Manager();

    public void loadBanner(AdmobAd.BannerAdType type, AdmobAd.AdLayout layout, bool hide) => Debug.Log("AdMob: load banner " + type + " " + layout);
    public void showInterstitial(bool hideBanner) => Debug.Log("AdMob: show interstitial");
    public void showBanner(bool a, bool b) => Debug.Log("AdMob: show banner");
    public void hideBanner(bool a) => Debug.Log("AdMob: hide banner");
}

public class AdmobAd
{
    public enum BannerAdType { SMART_BANNER }
    public enum AdLayout { Bottom }

    static readonly AdmobAd instance = new AdmobAd();
    public static AdmobAd Instance() => instance;
    public void ShowBannerAd() => Debug.Log("AdMob: show banner ad");
    public void HideBannerAd() => Debug.Log("AdMob: hide banner ad");
}
