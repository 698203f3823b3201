/*
 * Collects static entry points that game code calls for ads, purchases, sale data and store links,
 * forwarding each to the singleton that handles it. Sale data flows the other way: requestSale
 * stores a callback that the remote config fetch later invokes with the parsed item indexes.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public static class GlobalFunction
{
    public class IntEvent : UnityEvent<int>
    {
    }
	
	
	/// <summary>
	/// Holds a single subscriber; requestSale replaces it rather than adding to it.
	/// </summary>
	public static Action<int[]> OnSaleData;
	
	public static void showInterstitialAds()
    {
        ShowAdmob.instance.ShowInterstitial();
    }
    
    public static void showAds(bool show)
    {
        if (show)
        {
            ShowAdmob.instance.showBanner();
        }
        else
        {
            ShowAdmob.instance.hideBanner();
        }
    }

    public static float GetBannerAdsPixelHeight()
    {
        // Converts the screen height to density-independent units at 160 per inch, picks a banner
        // height in those units, then scales it back to pixels. For a 1920 pixel screen at 480
        // dpi, dpHeight is 640, so adsHeight is 50 and the result is 150 pixels.
        float dpHeight = Screen.height / Screen.dpi * 160f;
        float adsHeight;
        // calculate the height of ads using the same method as Google's plugin
        if (dpHeight <= 400){
            // Used on devices with resolution above 800x480.
            adsHeight = 32;
        }
        else if (dpHeight <= 720){
            // Used on devices with resolution above 1050x600.
            adsHeight = 50;
        }
        else {
            // Used for NON-SMART_BANNER on devices with resolution above 1050x600.
            adsHeight = 90;
        };

        //in pixel
        float bannerHeight = adsHeight * (Screen.dpi / 160f);
        return bannerHeight;
    }
	
	//callbackevent
	public static void purchase(int itemIndex, UnityEvent onCompleted)
    {
        PurchaseInappHandler.mInstance.Purchase(onCompleted, itemIndex);
    }

    public static void saveMeRequest(UnityEvent success, UnityEvent failed)
    {
        AdManager.Instance.ShowAd(success, failed);
    }
    
    public static void rateButton()
    {
        //call rate app
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.stickmanarcherfight");
    }

    public static void moreGameButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public static void onePlayerShareScore()
    {
    }

    public static void twoPlayerShareScore()
    {
    }

    public static void itemVideoRewardAds(Action success, Action<bool> failed)
    {
        // The success action is passed as the show hook, which runs just before a ready ad
        // appears. The failed action receives true when the ad finishes and false when it is
        // skipped or fails.
        AdManager.Instance.ShowAd(success, failed);
    }
	
	//Action event
	public static void requestSale(Action<int[]> callback)
    {
        OnSaleData = callback;
    }
	
	public static void purchaseItemsPackage(float price, Action<bool> after)
    {
        PurchaseInappHandler.mInstance.Purchase(after, price);
        Debug.Log("Purchase " + price + "$");
    }
	
	public static bool checkreadyvideoads()
    {
        return true;
    }
}
