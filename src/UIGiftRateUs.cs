/*
 * Shows the reward for rating the game and returns Rate as the button's action, which opens the
 * store page, marks it rated and pays the reward.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class UIGiftRateUs : MonoBehaviour {
    public TextMeshProUGUI scoreField;
    public GameParameters gameParams;
    public string storeURL;
    public FloatEvent onResiveCoins;
    int numberOfCoins;

    public UnityAction Activate(int reward)
    {
        gameObject.SetActive(true);
        numberOfCoins = reward;
        scoreField.text = string.Format("{0}: {1:F0}", LocalizationManager.Instance.ApplyLocalizationToWords("Rate Us"), reward);
        return Rate;
    }

    void Rate()
    {
        Application.OpenURL(storeURL);
        // The flag and the reward follow from opening the page alone; Save then stores the flag.
        gameParams.isRated = true;
        if (onResiveCoins != null)
            onResiveCoins.Invoke(numberOfCoins);
        gameParams.Save();

        gameObject.SetActive(false);
    }
}
