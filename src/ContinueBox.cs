/*
 * Offers an ad-funded continue once a run ends. Show opens the window only when an ad is ready,
 * the score is above the threshold and continues remain; otherwise it zeroes the count or just
 * returns. A repeating invoke counts down until the window hides itself. Continue spends one
 * continue, flags the ad as playing and requests an ad from AdManager. A finished ad raises
 * OnContinueRewardsFinished, and a failed or skipped one hides the window.
 */
using UnityEngine;
using RoboRyanTron.Unite2017.Variables;
using UnityEngine.UI;
using UnityEngine.Events;


public class ContinueBox : MonoBehaviour
{
    [SerializeField]
    private int continueScoreThreshold;

    [SerializeField]
    private int secondsCount;
    private int counter;

    [SerializeField]
    private GameObject window;

    [SerializeField]
    private Text lblCountdown;

    [SerializeField]
    private Text lblNeedConnection;

    [SerializeField]
    private Button btnContinue;

    [SerializeField]
    private BoolVariable soIsContinueAdsPlaying;

    [SerializeField]
    private FloatVariable soScore;

    [SerializeField]
    private IntVariable soContinues;

    [SerializeField]
    private BoolVariable IsAdReady;

    public UnityEvent OnContinueRewardsFinished;

    public UnityEvent OnCountdownChanged;


    private void Start()
    {
        window.transform.localPosition = Vector3.zero;
        Hide();
    }



    public void ResetContinuesCount()
    {
        // Restores the single continue that Show and ContinueButton_OnClick consume.
        soContinues.SetValue(1);
    }

    public void Show()
    {
        if (!IsAdReady.Value)
        {
            soContinues.SetValue(0);
            return;
        }
        // A score equal to the threshold also forfeits the continue; the check below then returns.
        if (soScore.Value <= continueScoreThreshold)
        {
            soContinues.SetValue(0);
        }

        if (soContinues.Value <= 0)
        {
            Debug.LogWarning("No more continue left");
            return;
        }


        window.SetActive(true);
        lblNeedConnection.gameObject.SetActive(false);
        btnContinue.interactable = true;

        counter = secondsCount;
        lblCountdown.text = secondsCount.ToString();
        // First tick after 1 second, then every 0.7 seconds. With secondsCount 5 the label shows 5
        // down to 0, and the seventh tick, about 5.2 seconds after Show, hides the window.
        InvokeRepeating("StartCountdown", 1f, 0.7f);
    }

    private void StartCountdown()
    {
        if (counter < 0)
        {
            Hide();
            return;
        }

        lblCountdown.text = counter.ToString();
        counter--;

        OnCountdownChanged.Invoke();
    }

    public void Hide()
    {
        // Cancelling here stops the repeating countdown so a later Show starts a single fresh
        // schedule.
        CancelInvoke("StartCountdown");
        window.SetActive(false);
    }





    public void ContinueButton_OnClick()
    {
        // Stops the countdown first so it cannot hide the window while the ad is playing.
        CancelInvoke("StartCountdown");

        soContinues.ApplyChange(-1);
        soIsContinueAdsPlaying.SetValue(true);

        // Uses the one-argument overload, so the ad plays in whichever zone AdManager last used.
        AdManager.ShowAd(RewardsAd_OnFinished, RewardsAd_OnFailed);
    }
    
    public void RewardsAd_OnFinished()
    {
        soIsContinueAdsPlaying.SetValue(false);
        OnContinueRewardsFinished.Invoke();
    }

    public void RewardsAd_OnFailed()
    {
        soIsContinueAdsPlaying.SetValue(false);
        Debug.LogWarning("Reward ads failed");
        Hide();
    }
}
