using System;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using Facebook.Unity;

public class UIShareBestScore : MonoBehaviour {
    public TextMeshProUGUI scoreField;
    public string shareLink;
    float bestScore;

    public UnityAction Activate(float score)
    {
        gameObject.SetActive(true);
        bestScore = score;
        scoreField.text = string.Format("{0}: {1:F0}", LocalizationManager.Instance.ApplyLocalizationToWords("Best Score"), score);
        return Share;
    }

    void Share()
    {
        string title = string.Format("{0}: {1:F0}", LocalizationManager.Instance.ApplyLocalizationToWords("Best Score"), bestScore);
        // The panel hides once the share dialog has answered; it stays for a retry when cancelled or failed.
        FB.ShareLink(new Uri(shareLink), title, callback: (result) =>
        {
            if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                gameObject.SetActive(false);
        });
    }
}
