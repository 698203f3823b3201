/*
 * Keeps one persistent ad component that initializes Unity Ads and shows ads on request, reporting
 * the outcome through whichever callbacks the last request supplied. Both ShowAd overloads store
 * their callbacks in shared fields and clear the other overload's fields. They then pass
 * AdCallbackhandler to the ad library as the result callback, and that handler reads the fields
 * when the ad ends. A request made while no ad is ready shows nothing and runs no callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

public class AdManager : MonoBehaviour
{
    static AdManager _instance;
    /// <summary>
    /// Resolves lazily: if Awake has not yet stored an instance, the scene is searched for an
    /// AdManager.
    /// </summary>
    public static AdManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<AdManager>();
            return _instance;
        }
    }

    void Awake()
    {
        // The first AdManager to wake is kept. Any later copy, for example one from a reloaded
        // scene, destroys its own game object before it can initialize ads again.
        if (_instance && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        Advertisement.Initialize(GlobalVariable.androidGameID);
        DontDestroyOnLoad(this.gameObject);
    }

    #region "Unity Ads"
    private UnityEvent confirmAction;
    private UnityEvent cancelAction;
    private Action<bool> resultAction;

    public void ShowAd(UnityEvent success, UnityEvent failed, string zoneId = "") //initialize confirm action
    {
        confirmAction = success;
        cancelAction = failed;
        resultAction = null;

        // An empty zone id, which is the default, is passed on to the ad library as null.
        if (string.Equals(zoneId, string.Empty))
        {
            zoneId = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        if (Advertisement.IsReady(zoneId))
        {
            Advertisement.Show(zoneId, options);
        }
    }

    public void ShowAd(Action showad, Action<bool> success, string zoneId = "") //initialize confirm action
    {
        resultAction = success;
        confirmAction = null;
        cancelAction = null;

        if (string.Equals(zoneId, string.Empty))
        {
            zoneId = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        if (Advertisement.IsReady(zoneId))
        {
			// The caller's showad action runs only when an ad is ready, just before the ad is
			// shown. If no ad is ready, neither it nor the result action runs.
			showad();
            Advertisement.Show(zoneId, options);
        }
    }

    /// <summary>
    /// Only the latest request's callbacks are kept, so a second ShowAd before a result overwrites
    /// them. Skipped and Failed reach cancelAction, or the Action&lt;bool&gt; overload with false.
    /// </summary>
    void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished: //ads show success
                Debug.Log("Unity Ads Finished");
                // Each overload clears the other's fields, so at most one of these branches has a
                // callback to run.
                if (this.confirmAction != null)
                {
                    this.confirmAction.Invoke();
                }
                else if (this.resultAction != null)
                {
                    this.resultAction.Invoke(true);
                }
                break;
            case ShowResult.Skipped: //ads skipped
                if (this.cancelAction != null)
                {
                    this.cancelAction.Invoke();
                }
                else if (this.resultAction != null)
                {
                    this.resultAction.Invoke(false);
                }
                break;
            case ShowResult.Failed: //ads failed show
                if (this.cancelAction != null)
                {
                    this.cancelAction.Invoke();
                }
                else if (this.resultAction != null)
                {
                    this.resultAction.Invoke(false);
                }
                break;
        }
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        // The first check of isShowing happens a frame later. The time scale saved before pausing
        // is restored once isShowing turns false.
        yield return null;
        while (Advertisement.isShowing)
            yield return null;
        Time.timeScale = currentTimeScale;
    }
    #endregion
}
