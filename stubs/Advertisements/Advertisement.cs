/*
 * Stands in for Unity Ads (UnityEngine.Advertisements). No network: every placement is ready
 * once Initialize has been called, and Show reports Finished to the caller on a later frame.
 */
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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool s_Initialized;

        static Advertisement() { Host.SceneCleared += () => s_Initialized = false; }

        public static void Initialize(string gameId) { s_Initialized = true; }

        public static bool IsReady(string placementId) { return s_Initialized; }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = s_Initialized ? ShowResult.Finished : ShowResult.Failed;
            Host.Later(() => options.resultCallback?.Invoke(result));
        }
    }
}
