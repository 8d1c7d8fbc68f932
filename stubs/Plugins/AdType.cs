// Stand-in for the ad and in-app-purchase SDK: the ad kinds passed with the ad events.
public enum AdType
{
    INTERSTITIAL,
    INTERSTITIALVIDEO,
    Admob_BigBanner
}
