// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): banners and interstitials load at once
// and print what a device would show.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        /// <summary>
        /// The ad unit id, size and position are ignored here; Google Mobile Ads uses them to
        /// request and place the banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) => Console.WriteLine("[ads] banner loaded");
        public void Show() => Console.WriteLine("[ads] banner shown");
        public void Hide() => Console.WriteLine("[ads] banner hidden");
    }

    public class InterstitialAd
    {
        bool loaded;
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("[ads] interstitial loaded");
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ads] interstitial shown");
        }
    }
}
