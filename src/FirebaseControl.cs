/*
 * Sets up Firebase once for the app: the first instance persists across scenes, and later ones
 * destroy themselves. On start it requests a remote config fetch, then checks platform
 * dependencies. Once they are available, it enables analytics and sets a user property and id. The
 * fetch finishes on a task continuation in FetchComplete, which activates the fetched values. When
 * the packsale key holds a comma-separated list of integers, FetchComplete passes the parsed list
 * to GlobalFunction.OnSaleData.
 */
using System;
using System.Threading.Tasks;
using Firebase;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using UnityEngine;

public class FirebaseControl : MonoBehaviour
{
    /// <summary>
    /// Starts as unavailable until CheckDependencies reports otherwise, and is rewritten again
    /// inside the fix-up continuation.
    /// </summary>
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    private static FirebaseControl instance = null;

    // Start is called before the first frame update
    void Start()
    {
        // Only the first instance to reach Start is kept; later ones destroy their game object and
        // skip all Firebase setup.
        if (instance)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this; //keep instance
        DontDestroyOnLoad(this.gameObject);

        // The fetch is requested before the dependency check, so it does not wait for
        // InitializeFirebase.
        FetchData();

        dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            // When dependencies are missing, the fix-up runs asynchronously. Analytics are
            // initialized only if a second check then reports them available; otherwise only an
            // error is logged.
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else{
            InitializeFirebase();
        }
    }

    void InitializeFirebase()
    {
        Debug.Log("Enabling data collection.");
        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        Debug.Log("Set user properties.");
        Firebase.Analytics.FirebaseAnalytics.SetUserProperty(
            "runarcherfightandroid",
            "Google");
        // Set the user ID.
        Firebase.Analytics.FirebaseAnalytics.SetUserId("archer_user_android");
    }

    public void FetchData()
    {
        System.Collections.Generic.Dictionary<string, object> defaults =
          new System.Collections.Generic.Dictionary<string, object>();

        // These are the values that are used if we haven't fetched data from the
        // server
        // yet, or if we ask for values that the server doesn't have:
        defaults.Add("packsale", "");

        // Defaults are set before fetching, so packsale has a value even if the fetch fails.
        FirebaseRemoteConfig.SetDefaults(defaults);

        Debug.Log("Fetching data...");
        System.Threading.Tasks.Task fetchTask =
        FirebaseRemoteConfig.FetchAsync(
            TimeSpan.Zero);
        // A zero cache expiration asks for fresh values on every call rather than reusing cached
        // ones.
        fetchTask.ContinueWith(FetchComplete);
    }

    void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("Fetch completed successfully!");
        }

        var info = Firebase.RemoteConfig.FirebaseRemoteConfig.Info;
        // The outcome is read from the config info rather than from the task state, whose branches
        // above only log.
        switch (info.LastFetchStatus)
        {
            case Firebase.RemoteConfig.LastFetchStatus.Success:
                // Fetched values must be activated before GetValue returns them.
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
                int[] itemIndexes = null;
                bool allParsed = true;
                var keys = FirebaseRemoteConfig.Keys;
                foreach (String key in keys)
                {
                    if (key.Equals("packsale"))
                    {
                        var val = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key);
                        try
                        {
                            // For "3,7,12" size is 3 and itemIndexes becomes [3, 7, 12]. Any entry
                            // that int.Parse rejects, such as the x in "3,x", sets allParsed to
                            // false, and the list is not delivered.
                            int size = val.StringValue.Split(',').Length;
                            itemIndexes = new int[size];
                            for(int i = 0; i < size; i++)
                            {
                                itemIndexes[i] = int.Parse(val.StringValue.Split(',')[i]);
                            }
                        }
                        catch (Exception)
                        {
                            allParsed = false;
                        }
                    }
                }
                // The callback is invoked directly from the task continuation and expects
                // GlobalFunction.requestSale to have stored one.
                if (itemIndexes != null && itemIndexes.Length > 0 && allParsed)
                {
                    //pass sale data to the registered callback
                    GlobalFunction.OnSaleData.Invoke(itemIndexes);
                }
                break;
            //fetch failed
            case Firebase.RemoteConfig.LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case Firebase.RemoteConfig.FetchFailureReason.Error:
                        Debug.Log("Fetch failed for unknown reason");
                        break;
                    case Firebase.RemoteConfig.FetchFailureReason.Throttled:
                        Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            case Firebase.RemoteConfig.LastFetchStatus.Pending:
                Debug.Log("Latest Fetch call still pending.");
                break;
            default:
                Debug.Log("default roi");
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
