/*
 * Shows a coin offer and plays a rewarded ad when its returned action is invoked. On success it
 * reports the stored coin amount; otherwise it raises a failure event.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class UIVideoGift : MonoBehaviour {
    public TextMeshProUGUI scoreField;
    public FloatEvent onResiveCoins;
    public UnityEvent onFailed;
    float numberOfCoins;

    void Start()
    {

    }

    /// <summary>
    /// Returns ShowVideo for the caller to attach to a button. The label shows the coins with no
    /// decimals, so 12.6 reads as 13.
    /// </summary>
    public UnityAction Activate(float coins)
    {
        gameObject.SetActive(true);
        numberOfCoins = coins;
        scoreField.text = string.Format("{0}: {1:F0}", LocalizationManager.Instance.ApplyLocalizationToWords("Earn"), coins);
        return ShowVideo;
    }

    void ShowVideo()
    {
        HayZapObject.ShowRewardedAd((result)=>
        {
            if (result)
            {
                if (onResiveCoins != null)
                    onResiveCoins.Invoke(numberOfCoins);

                gameObject.SetActive(false);
                return;
            }

            // On failure the panel stays active.
            if (onFailed != null)
                onFailed.Invoke();
        });

        GoogleAnalyticsV4.instance.LogEvent("Ads Statistics", "GameOverVideo", null, 0L);
    }
}
