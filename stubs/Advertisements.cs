// Stand-in for the Unity Ads service (UnityEngine.Advertisements). No ad network is reached: an ad
// is ready at once, and showing it calls back with nextResult, Finished unless a caller set it.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static bool isSupported = true;
        public static bool ready = true;
        public static ShowResult nextResult = ShowResult.Finished;
        public static int shownCount { get; private set; }

        public static bool IsReady(string placementId) { return ready; }

        public static void Show(string placementId, ShowOptions showOptions) {
            shownCount++;
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(nextResult);
        }

        internal static void Clear() {
            isSupported = ready = true;
            nextResult = ShowResult.Finished;
            shownCount = 0;
        }
    }
}
