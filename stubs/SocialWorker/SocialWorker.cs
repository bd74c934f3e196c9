// Stand-in for the SocialWorker asset (SWorker): no social apps here, so every post answers that sharing is not available.
using System;

namespace SWorker
{
    public enum SocialWorkerResult { Success = 0, NotAvailable = 1, Error = 2 }

    public static class SocialWorker
    {
        public static void CheckInit() { }
        public static void PostTwitter(string message, string url, string imagePath, Action<SocialWorkerResult> onResult)
        {
            // Arguments are ignored and the result is always NotAvailable; the real asset hands
            // the post to the social app.
            onResult?.Invoke(SocialWorkerResult.NotAvailable);
        }
        public static void PostFacebook(string imagePath, Action<SocialWorkerResult> onResult)
        {
            onResult?.Invoke(SocialWorkerResult.NotAvailable);
        }
    }
}
