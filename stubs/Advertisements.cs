// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready once initialized,
// and a shown video always plays to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;
        public static bool isShowing => false;

        public static void Initialize(string gameId)
        {
            initialized = true;
            Console.WriteLine("[ads] Unity Ads initialized: " + gameId);
        }

        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine(initialized ? "[ads] video shown" : "[ads] video not ready");
            options?.resultCallback?.Invoke(initialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
