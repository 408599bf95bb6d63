// Stand-ins for outside services. UnityEngine.Advertisements stands in for the ad service: no ad is
// ever ready unless a test's own call (SetReady) makes one so and picks how it ends. PaperPlaneTools
// stands in for the store's rate-prompt plugin: ForceShow only says that the prompt was shown.
using System;
using System.Collections.Generic;
using UnityEngine;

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
        private static readonly Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult>();
        private static ShowOptions showing;
        private static ShowResult showingResult;

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get { return showing != null; } }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("Advertisement.Initialize " + gameId);
        }

        public static bool IsReady(string placementId)
        {
            return ready.ContainsKey(placementId);
        }

        /// <summary>A ready ad shows until the test's call to Close; with none ready nothing happens.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            if (!ready.TryGetValue(placementId, out showingResult))
            {
                return;
            }
            ready.Remove(placementId);
            showing = options ?? new ShowOptions();
            Debug.Log("Advertisement.Show " + placementId);
        }

        /// <summary>A test's own call: the next Show of this placement plays an ad that ends with result.</summary>
        public static void SetReady(string placementId, ShowResult result)
        {
            ready[placementId] = result;
        }

        /// <summary>A test's own call: the ad now showing ends, and its result goes to the callback.</summary>
        public static void Close()
        {
            ShowOptions options = showing;
            showing = null;
            if (options != null && options.resultCallback != null)
            {
                Engine.Guard(() => options.resultCallback(showingResult));
            }
        }

        /// <summary>No ad ready or showing, as on a fresh start.</summary>
        public static void Reset()
        {
            ready.Clear();
            showing = null;
            isInitialized = false;
        }
    }
}

namespace PaperPlaneTools
{
    public class Alert
    {
        public string Title;
        public string Message;
    }

    public class RateBox
    {
        private static readonly RateBox instance = new RateBox();

        public static RateBox Instance { get { return instance; } }

        public void ForceShow()
        {
            Debug.Log("RateBox: the rate prompt is shown");
        }
    }
}
