// Stand-in for Unity's ads service (UnityEngine.Advertisements): Show plays "a video" for about one
// second of real frames, then reports Finished; nothing is shown.
using System;
using System.Collections;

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
        const float videoLength = 1f;

        static AdvertisementPlayer player;

        public static bool isInitialized { get; private set; }

        public static bool isShowing
        {
            get { return player != null && player.playing; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            // Ignores gameId and testMode and sets isInitialized at once, where Unity Ads first
            // contacts its service with that game ID.
            isInitialized = true;
        }

        // Videos are ready only while the net is verified.
        public static bool IsReady(string placementId = null)
        {
            // placementId is ignored here; Unity Ads reports readiness for each placement.
            return isInitialized && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Action<ShowResult> callback = showOptions != null ? showOptions.resultCallback : null;
            if (!IsReady(placementId) || isShowing)
            {
                if (callback != null) callback(ShowResult.Failed);
                return;
            }
            if (player == null)
            {
                GameObject go = new GameObject("Advertisement");
                Object.DontDestroyOnLoad(go);
                player = go.AddComponent<AdvertisementPlayer>();
            }
            Console.WriteLine("[ads] showing " + placementId);
            player.playing = true;
            player.StartCoroutine(player.Play(placementId, videoLength, callback));
        }
    }

    // Hidden runner: counts real time (the game may pause with timeScale 0), then reports.
    internal class AdvertisementPlayer : MonoBehaviour
    {
        [NonSerialized]
        public bool playing;

        public IEnumerator Play(string placementId, float length, Action<ShowResult> callback)
        {
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - start < length)
                yield return null;
            playing = false;
            Console.WriteLine("[ads] " + placementId + " finished");
            if (callback != null) callback(ShowResult.Finished);
        }
    }
}
