/*
 * Wraps Unity Ads for an interstitial video shown between levels and for rewarded videos that
 * grant a resurrection or extra reward, a double reward, or one more loot box. Each show method
 * first sends an analytics event through GameManager. It then checks that the ads SDK is
 * initialized and has an ad ready before calling Advertisement.Show with a result callback. The
 * private showAdvert flag is set before a video starts and cleared by the callback, by an
 * exception or by ContinueGame. The rewarded methods refuse to start while that flag is set, and
 * the between-levels path loads the next scene through ContinueGame on every outcome it handles.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;

public class AdNetworkControl : MonoBehaviour
{
    /// <summary>
    /// True from the moment a video is requested until its callback, a caught exception or
    /// ContinueGame clears it; the three rewarded methods read it to block a second request.
    /// </summary>
    private bool showAdvert;
    [SerializeField]
    public static AdNetworkControl instance = null;
    public int levelAdsCounter;
    private string nextLevelName = string.Empty;

    void Awake()
    {
        instance = this;
    }

    public void ShowAdBetweenLevels()
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();
        GameManager.Instance.AddDefaultAnalytics(analyticsData);
        GameManager.Instance.SendCustomAnalyticsEvent("SHOW_BETWEEN_LEVELS_ADS_VIDEO", analyticsData);

        try
        {
            // Show is attempted only when the SDK is initialized and has an ad ready; otherwise
            // the game moves straight on to the next scene.
            if (Advertisement.isInitialized && Advertisement.IsReady())
            {
                showAdvert = true;
                GameManager.Instance.DisableAudioListener();

                Advertisement.Show("video", new ShowOptions
                {
                    resultCallback = result =>
                    {
                        // A failed result only adds a log entry; skipped and finished results
                        // continue the same way.
                        if (result == ShowResult.Failed)
                        {
                            Debug.LogError("Run UnityAds is failed!");
                            ContinueGame();
                        }
                        else
                        {
                            ContinueGame();
                        }
                    }
                });
            }
            else
            {
                Debug.LogError("UnityAds is not ready!");
                ContinueGame();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Error show UnityAds! Exception: " + ex.Message);
            ContinueGame();

        }
    }

    public void ShowRewardVideo(bool resurrection)
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();
        analyticsData.Add("Resurrection", resurrection);
        GameManager.Instance.AddDefaultAnalytics(analyticsData);
        GameManager.Instance.SendCustomAnalyticsEvent("SHOW_REWARD_ADS_VIDEO", analyticsData);

        try
        {
            // The request is refused while any ad is on screen or while an earlier request from
            // this component has not yet reported back.
            if (Advertisement.isInitialized && Advertisement.IsReady() && !Advertisement.isShowing &&
                !showAdvert)
            {
                showAdvert = true;

                Advertisement.Show("rewardedVideo", new ShowOptions
                {
                    resultCallback = result =>
                    {
                        // Cleared before the reward is granted, so a later request can start even
                        // if the reward call throws.
                        showAdvert = false;
                        if (result == ShowResult.Failed)
                            Debug.LogError("Run UnityAds is failed!");
                        else if (result == ShowResult.Finished)
                        {
                            // Reached only for ShowResult.Finished, so a skipped video grants
                            // nothing; resurrection is passed through unchanged.
                            LevelController.Instance.GetRewardFromVideo(resurrection);
                        }
                    }
                });
            }
            else
            {
                // The no-internet window appears only when no video is in progress and the
                // reachability verifier has not confirmed the network.
                if(!showAdvert && InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
                    LevelController.Instance.ShowNoInternetWindow();
            }
        }
        catch (Exception ex)
        {
            // Clearing the flag here keeps a thrown Show from blocking every later rewarded
            // request.
            showAdvert = false;
            Debug.LogError("Error show UnityAds! Exception: " + ex.Message);

        }
    }

    /// <summary>
    /// Returns false before initialization, whatever the SDK's showing state.
    /// </summary>
    public bool IsShowed()
    {
        return Advertisement.isInitialized && Advertisement.isShowing;
    }

    public bool IsReady()
    {
        return Advertisement.isInitialized && Advertisement.IsReady();
    }


    /// <summary>
    /// Clears the flag and has the LoadedScene found in the scene load the next scene; that
    /// component must exist or the call throws.
    /// </summary>
    private void ContinueGame()
    {
        showAdvert = false;
        FindObjectOfType<LoadedScene>().LoadNextScene();
    }

    /// <summary>
    /// Same flow as ShowRewardVideo, but a finished video calls GetDoubleRewardForVideo.
    /// </summary>
    public void ShowDoubleRewardVideo()
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();
        GameManager.Instance.AddDefaultAnalytics(analyticsData);
        GameManager.Instance.SendCustomAnalyticsEvent("SHOW_DOUBLE_REWARD_ADS_VIDEO", analyticsData);

        try
        {
            if (Advertisement.isInitialized && Advertisement.IsReady() && !Advertisement.isShowing &&
                !showAdvert)
            {
                showAdvert = true;

                Advertisement.Show("rewardedVideo", new ShowOptions
                {
                    resultCallback = result =>
                    {
                        showAdvert = false;
                        if (result == ShowResult.Failed)
                            Debug.LogError("Run UnityAds is failed!");
                        else if (result == ShowResult.Finished)
                        {
                            LevelController.Instance.GetDoubleRewardForVideo();
                        }
                    }
                });
            }
            else
            {
                if (!showAdvert && InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
                    LevelController.Instance.ShowNoInternetWindow();
            }
        }
        catch (Exception ex)
        {
            showAdvert = false;
            Debug.LogError("Error show UnityAds! Exception: " + ex.Message);

        }
    }


    /// <summary>
    /// Same flow again; a finished video calls AddCount on the first LootBoxPanel found in the
    /// scene.
    /// </summary>
    public void ShowOneMoreLootBoxVideo()
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();
        GameManager.Instance.AddDefaultAnalytics(analyticsData);
        GameManager.Instance.SendCustomAnalyticsEvent("SHOW_ONE_MORE_LOOTBOX_ADS_VIDEO", analyticsData);

        try
        {
            if (Advertisement.isInitialized && Advertisement.IsReady() && !Advertisement.isShowing &&
                !showAdvert)
            {
                showAdvert = true;

                Advertisement.Show("rewardedVideo", new ShowOptions
                {
                    resultCallback = result =>
                    {
                        showAdvert = false;
                        if (result == ShowResult.Failed)
                            Debug.LogError("Run UnityAds is failed!");
                        else if (result == ShowResult.Finished)
                        {
                            FindObjectOfType<LootBoxPanel>().AddCount();
                        }
                    }
                });
            }
            else
            {
                if (!showAdvert && InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
                    LevelController.Instance.ShowNoInternetWindow();
            }
        }
        catch (Exception ex)
        {
            showAdvert = false;
            Debug.LogError("Error show UnityAds! Exception: " + ex.Message);

        }
    }
}
