// Stand-in for the Unity Ads service (UnityEngine.Advertisements). No ad network is reached: an ad is
// ready, and Show hands back the result that the host or a test set (Finished unless told otherwise).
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
        /// <summary>Set by the host or a test: whether an ad is ready, and how the next one ends.</summary>
        public static bool Ready = true;
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isShowing { get; private set; }

        public static bool IsReady(string placementId)
        {
            return Ready;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ad " + placementId + " shown: " + NextResult);
            isShowing = true;
            options.resultCallback?.Invoke(NextResult);
            isShowing = false;
        }
    }
}
