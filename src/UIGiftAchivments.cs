/*
 * Shows the pending achievement total and returns Collect as the button's action, which pays out
 * the computed stars and then clears the pending award.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class UIGiftAchivments : MonoBehaviour {
    public TextMeshProUGUI scoreField;
    public FloatEvent onResiveCoins;

    public UnityAction Activate(float score)
    {
        gameObject.SetActive(true);
        // F0 drops the fraction, so a score of 12.6 shows as 13.
        scoreField.text = string.Format("{0}: {1:F0}", LocalizationManager.Instance.ApplyLocalizationToWords("Achievements"), score);
        return Collect;
    }

    void Collect()
    {
        // The stars are credited before Collect zeroes the pending total and saves.
        int stars = Achivments.Instance.CalculateAchivments();
        // With no listener set, the stars are not paid, but Collect below still clears them.
        if (onResiveCoins != null)
            onResiveCoins.Invoke(stars);
        Achivments.Instance.Collect();

        gameObject.SetActive(false);
    }
}
