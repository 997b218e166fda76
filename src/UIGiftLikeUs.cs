/*
 * Shows the reward for liking the page and returns Like as the button's action, which opens the
 * page, marks it liked and pays the reward.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class UIGiftLikeUs : MonoBehaviour {
    public TextMeshProUGUI scoreField;
    public GameParameters gameParams;
    public string pageURL;
    public FloatEvent onResiveCoins;
    int numberOfCoins;

    public UnityAction Activate(int reward)
    {
        gameObject.SetActive(true);
        numberOfCoins = reward;
        scoreField.text = string.Format("{0}: {1:F0}", LocalizationManager.Instance.ApplyLocalizationToWords("Like Us"), reward);
        return Like;
    }

    void Like()
    {
        Application.OpenURL(pageURL);
        // The flag and the reward follow from opening the page alone; Save then stores the flag.
        gameParams.isLiked = true;
        if (onResiveCoins != null)
            onResiveCoins.Invoke(numberOfCoins);
        gameParams.Save();

        gameObject.SetActive(false);
    }
}
