/*
 * Offers coins for a rewarded video and runs its configured events when GameManager gives the
 * reward while this panel is active.
 */
using UnityEngine;

public class GetMoreCoins : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent eventsToCall;
    public PlayTweenGroup getCoinsButton;
    public UILabel coinsToEarn;

    private void OnEnable()
    {
        // The amount (default 30) and the button show only if a video is ready when the panel
        // opens.
        if (PluginsManager.instance.CheckIfVideoIsReady())
        {
            coinsToEarn.text = "=" + PlayerPrefs.GetInt("COINS_ON_REWARDED_VIDEO", 30);
            getCoinsButton.PlayTweenGroup0();
        }
    }

    public void GetReward()
    {
        eventsToCall.Invoke();
    }

    public void PlayVideoGetMoreCoins()
    {
        PluginsManager.instance.ShowVideo();
    }
}
