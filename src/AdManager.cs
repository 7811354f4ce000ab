/*
 * Plays Unity Ads and reports the outcome to caller callbacks. The active zone is a static field.
 * InitManager seeds it from the serialized default, and every ShowAd(zone, ...) call replaces it.
 * That means the one-argument overload and Update both use whichever zone was last requested.
 * Update copies the zone's readiness into the IsAdReady variable. The finish and failure callbacks
 * wait in static fields until AdCallbackHandler receives the ShowResult, and each new ShowAd call
 * overwrites them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using RoboRyanTron.Unite2017.Variables;

public class AdManager : AutoSingletonManager<AdManager>
{
    public enum Zones { video, rewardedVideo }

    public delegate void CallbackDelegate_ShowAdFinish();

    public delegate void CallbackDelegate_ShowAdFailed();

    private static Zones _zone;

    [SerializeField]
    private Zones _zoneDefault = Zones.rewardedVideo;

    public BoolVariable IsAdReady;

    private static CallbackDelegate_ShowAdFinish CallbackMethod_ShowAdFinish;

    private static CallbackDelegate_ShowAdFailed CallbackMethod_ShowAdFailed;


    public override void InitManager()
    {
        _zone = _zoneDefault;
    }

    public void Update()
    {
        // Compares first so SetValue runs only when readiness actually changes, not on every
        // frame.
        if (Advertisement.IsReady(_zone.ToString()) != IsAdReady.Value)
        {
            IsAdReady.SetValue(Advertisement.IsReady(_zone.ToString()));
        }
    }

    public static void ShowAd(CallbackDelegate_ShowAdFinish onFinishedCallback, CallbackDelegate_ShowAdFailed onFailedCallback = null)
    {
        ShowAd(_zone, onFinishedCallback, onFailedCallback);
    }
    public static void ShowAd(Zones zone, CallbackDelegate_ShowAdFinish onFinishedCallback = null, CallbackDelegate_ShowAdFailed onFailedCallback = null)
    {
        // Storing the zone here makes it the default for later single-argument ShowAd calls and
        // for Update's readiness check.
        _zone = zone;
        CallbackMethod_ShowAdFinish = onFinishedCallback;
        CallbackMethod_ShowAdFailed = onFailedCallback;

        // Enum names serve as placement id strings, e.g. Zones.rewardedVideo is passed as
        // "rewardedVideo".
        if (!Advertisement.IsReady(_zone.ToString()))
        {

            Debug.LogError("AdManager.ShowAd(): Advertisements not initialized!");

            if (CallbackMethod_ShowAdFailed != null)
            {
                // When the zone is not ready, the failure callback runs synchronously before
                // ShowAd returns.
                CallbackMethod_ShowAdFailed();
            }
        }
        else
        {
            ShowOptions options = new ShowOptions();
            // The result is routed to AdCallbackHandler, which picks the stored callback to run.
            options.resultCallback = AdCallbackHandler;

            if (Advertisement.IsReady(_zone.ToString()))
            {
                Advertisement.Show(_zone.ToString(), options);
            }
        }
    }


    private static void AdCallbackHandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");

                if (CallbackMethod_ShowAdFinish != null)
                {
                    CallbackMethod_ShowAdFinish();
                }

                break;
            // A skipped ad counts as a failure: no reward callback runs, only the failure one.
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                if (CallbackMethod_ShowAdFailed != null)
                {
                    CallbackMethod_ShowAdFailed();
                }
                break;

            case ShowResult.Failed:
                Debug.LogWarning("AdManager.AdCallbackHandler(): the ad failed to be shown!");
                if (CallbackMethod_ShowAdFailed != null)
                {
                    CallbackMethod_ShowAdFailed();
                }
                break;
        }
    }



    private static IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
        {
            yield return null;
        }

        Time.timeScale = currentTimeScale;
    }





    // FOR TESTING PURPOSES ===========================================

    public void ButtonTestAd_OnClick()
    {
        ShowAd(ButtonTestAd_OnShowAdFinished);
    }

    private void ButtonTestAd_OnShowAdFinished()
    {

    }

}
