/*
 * Checks the ad, purchase, remote config, analytics and store link services through the static
 * GlobalFunction calls. Results are read from callbacks, events or captured console output. Tests
 * that change shared static state (the screen size, the store's paid flag or an environment
 * variable) put it back in a finally block, so later tests see the defaults. The remote sale list
 * is awaited on a task with a timeout, and a list that never arrives reads as null.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ServicesTests : SceneTest
{
    // Reads AdManager.Instance in its Awake, before the AdManager beside it has woken.
    public class ReadsAdManager : MonoBehaviour { void Awake() => Assert.NotNull(AdManager.Instance); }

    [Fact]
    public void RewardedVideoReportsFinishAndFirstAdManagerStays()
    {
        var first = new GameObject("ads", typeof(ReadsAdManager), typeof(AdManager)).GetComponent<AdManager>();
        // One frame later the first AdManager must still exist.
        Host.Step(0.02f);
        Assert.False(first == null);
        bool succeeded = false, failed = false;
        UnityEvent success = new UnityEvent(), fail = new UnityEvent();
        success.AddListener(() => succeeded = true);
        fail.AddListener(() => failed = true);
        // saveMeRequest runs only the success event.
        GlobalFunction.saveMeRequest(success, fail);
        Assert.True(succeeded && !failed);

        string order = "";
        // The show step runs before the completion callback, and the callback receives true.
        GlobalFunction.itemVideoRewardAds(() => order += "showad ", done => order += "after " + done);
        Assert.Equal("showad after True", order);

        // A second AdManager is destroyed within one frame, and Instance keeps pointing at the
        // first.
        var second = new GameObject("ads2", typeof(AdManager)).GetComponent<AdManager>();
        Host.Step(0.02f);
        Assert.True(second == null);
        Assert.Same(first, AdManager.Instance);
    }

    [Fact]
    public void BannerAndInterstitial()
    {
        new GameObject("admob", typeof(ShowAdmob));
        string log = Capture(() =>
        {
            GlobalFunction.showAds(true);
            GlobalFunction.showAds(false);
            GlobalFunction.showInterstitialAds();
        });
        Assert.Contains("[ads] banner shown", log);
        Assert.Contains("[ads] banner hidden", log);
        Assert.Contains("[ads] interstitial shown", log);

        int height = Screen.height;
        float dpi = Screen.dpi;
        try
        {
            // Each case sets the screen height and dpi and expects the banner height in pixels, to
            // 3 decimal places.
            foreach (var (h, d, px) in new[] { (800, 320f, 64f), (1920, 480f, 150f), (2560, 320f, 180f) })
            {
                Screen.height = h;
                Screen.dpi = d;
                Assert.Equal(px, GlobalFunction.GetBannerAdsPixelHeight(), 3);
            }
        }
        finally
        {
            // Screen values are static, so the old ones are restored even when an assertion fails.
            Screen.height = height;
            Screen.dpi = dpi;
        }
    }

    [Fact]
    public void PurchasesCompleteOnlyWhenPaid()
    {
        new GameObject("store", typeof(PurchaseInappHandler));
        foreach (bool paid in new[] { false, true })
        {
            // With paid false, the purchase event does not fire and the package callback receives
            // false. With paid true, both report success.
            Billing.AppStore.paid = paid;
            try
            {
                bool completed = false;
                bool? after = null;
                var onCompleted = new UnityEvent();
                onCompleted.AddListener(() => completed = true);
                GlobalFunction.purchase(2, onCompleted);
                GlobalFunction.purchaseItemsPackage(0.99f, p => after = p);
                Assert.Equal(paid, completed);
                Assert.Equal(paid, after);
            }
            finally
            {
                Billing.AppStore.paid = false;
            }
        }
    }

    // Places FirebaseControl in a fresh scene and waits for the sale list its fetch hands over.
    static int[] Sale(int timeoutMs)
    {
        Host.Reset();
        var got = new TaskCompletionSource<int[]>();
        // The callback is registered before FirebaseControl is created, so the listener is already
        // in place when the list is handed over.
        GlobalFunction.requestSale(items => got.TrySetResult(items));
        new GameObject("firebase", typeof(FirebaseControl));
        Host.Step(0.02f);
        // A timeout returns null, which the test reads as no sale.
        return got.Task.Wait(timeoutMs) ? got.Task.Result : null;
    }

    [Fact]
    public void RemoteSaleAndAnalytics()
    {
        string file = Path.GetTempFileName();
        try
        {
            // The config path comes from an environment variable that points at a temporary file
            // of key=value lines.
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", file);
            File.WriteAllText(file, "packsale=3,5,7\n");
            int[] sale = null;
            string log = Capture(() => sale = Sale(5000));
            Assert.Equal(new[] { 3, 5, 7 }, sale);
            // The analytics setup logs the two identifiers checked here.
            Assert.Contains("runarcherfightandroid", log);
            Assert.Contains("archer_user_android", log);

            // A single non-number entry means no list arrives. When the config variable is unset,
            // no list arrives either.
            File.WriteAllText(file, "packsale=3,x,7\n");
            Assert.Null(Sale(300));

            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", null);
            Assert.Null(Sale(300));
        }
        finally
        {
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", null);
            File.Delete(file);
        }
    }

    [Fact]
    public void StoreLinksOpen()
    {
        string log = Capture(() =>
        {
            // Both buttons log an OpenURL line with a store page address.
            GlobalFunction.rateButton();
            GlobalFunction.moreGameButton();
        });
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", log);
        Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=", log);
    }
}
