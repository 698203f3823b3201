using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Scene singleton for the AdMob banner and interstitial. Ad unit ids are placeholders.
/// </summary>
public class ShowAdmob : MonoBehaviour
{
    public static ShowAdmob instance;

    const string bannerId = "ca-app-pub-0000000000000000/0000000000";
    const string interstitialId = "ca-app-pub-0000000000000000/1111111111";

    BannerView banner;
    InterstitialAd interstitial;

    void Awake()
    {
        instance = this;
        banner = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Bottom);
        banner.LoadAd(new AdRequest.Builder().Build());
        requestInterstitial();
    }

    void requestInterstitial()
    {
        // An interstitial shows once, so each show is followed by a new one.
        interstitial = new InterstitialAd(interstitialId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void showBanner()
    {
        banner.Show();
    }

    public void hideBanner()
    {
        banner.Hide();
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            requestInterstitial();
        }
    }
}
