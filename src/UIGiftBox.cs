/*
 * Shows a coin gift and returns Collect as the button's action; the amount is kept from Activate,
 * so Collect pays what the panel showed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class UIGiftBox : MonoBehaviour {
    public TextMeshProUGUI scoreField;
    public FloatEvent onResiveCoins;
    float numberOfCoins;

    public UnityAction Activate(float coins)
    {
        gameObject.SetActive(true);
        numberOfCoins = coins;
        scoreField.text = string.Format("{0}: {1:F0}", LocalizationManager.Instance.ApplyLocalizationToWords("Gift"), coins);
        return Collect;
    }

    void Collect()
    {
        if (onResiveCoins != null)
            onResiveCoins.Invoke(numberOfCoins);

        gameObject.SetActive(false);
    }
}
