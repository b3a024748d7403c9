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
        static int s_Epoch;

        public static void Initialize(string gameId)
        {
            Watch();
            s_Initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return s_Initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = s_Initialized ? ShowResult.Finished : ShowResult.Failed;
            Watch();
            int epoch = s_Epoch;
            Host.Later(() =>
            {
                if (epoch == s_Epoch && options != null && options.resultCallback != null) options.resultCallback(result);
            });
        }

        static void Watch()
        {
            Host.SceneCleared -= Clear;
            Host.SceneCleared += Clear;
        }

        // The scene was cleared: forget the initialization and drop any pending result.
        static void Clear()
        {
            s_Initialized = false;
            s_Epoch++;
        }
    }
}
