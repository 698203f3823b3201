// Stand-in for Firebase (Firebase, Firebase.Analytics, Firebase.RemoteConfig): dependencies are
// always available, analytics prints what it would send, and the remote config server is a
// key=value file named by the environment variable FIREBASE_REMOTE_CONFIG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies() => DependencyStatus.Available;
        public static Task<DependencyStatus> FixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void SetAnalyticsCollectionEnabled(bool enabled) => Console.WriteLine("[analytics] collection enabled: " + enabled);
        public static void SetUserProperty(string name, string property) => Console.WriteLine("[analytics] user property " + name + "=" + property);
        public static void SetUserId(string userId) => Console.WriteLine("[analytics] user id " + userId);
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigValue
    {
        public string StringValue { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        static IDictionary<string, object> defaults = new Dictionary<string, object>();
        static Dictionary<string, string> fetched, active = new Dictionary<string, string>();

        public static ConfigInfo Info { get; } = new ConfigInfo();
        public static IEnumerable<string> Keys => defaults.Keys.Union(active.Keys).ToList();

        public static void SetDefaults(IDictionary<string, object> values) => defaults = new Dictionary<string, object>(values);

        /// <summary>
        /// cacheExpiration is ignored and each call rereads the file, unlike Firebase, which
        /// returns cached values until they are older than cacheExpiration.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string path = Environment.GetEnvironmentVariable("FIREBASE_REMOTE_CONFIG");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Info.LastFetchStatus = LastFetchStatus.Failure;
                // Every failure is reported as Error and ThrottledEndTime is never set, whereas
                // Firebase also reports throttling.
                Info.LastFetchFailureReason = FetchFailureReason.Error;
                return Task.FromException(new IOException("remote config unreachable"));
            }
            fetched = File.ReadAllLines(path).Where(l => l.Contains('='))
                .Select(l => l.Split('=', 2)).ToDictionary(p => p[0].Trim(), p => p[1].Trim());
            Info.LastFetchStatus = LastFetchStatus.Success;
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (fetched == null) return false;
            active = fetched;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key) => new ConfigValue
        {
            StringValue = active.TryGetValue(key, out string v) ? v : defaults.TryGetValue(key, out object d) ? Convert.ToString(d) : ""
        };
    }
}
