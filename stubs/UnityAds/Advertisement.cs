// Stand-in for Unity Ads (UnityEngine.Advertisements); not game code.
// Plays no ad: every Show reports the ad as not watched (Skipped) unless a test sets testResult.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Test only: what the next ads report.</summary>
        public static ShowResult testResult = ShowResult.Skipped;

        public static int showCount { get; private set; }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            showCount++;
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(testResult);
            }
        }

        public static void Reset()
        {
            testResult = ShowResult.Skipped;
            showCount = 0;
        }
    }
}
