// Stand-in for Unity Ads (UnityEngine.Advertisements): supported; once initialized every placement
// is ready, and showing one prints it and reports it finished.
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

        public static bool isSupported => true;

        public static void Initialize(string gameId, bool testMode) => initialized = true;

        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[ad] Unity Ads " + placementId + " shown");
            options.resultCallback(ShowResult.Finished);
        }
    }
}
