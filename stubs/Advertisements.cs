// Stand-in for the ad service: always ready; Show plays no video, logs that the ad ran and reports
// it finished (see shared/ENGINE.md).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ad: " + placementId + " ran");
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
