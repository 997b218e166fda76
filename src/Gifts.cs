/*
 * Drives one gift popup with a single button: each Show method activates the popup and rebinds the
 * button so a click runs whatever the matching gift panel's Activate returned. Old listeners are
 * removed first, so only the latest offer responds. Deactivate hides the popup and clears the
 * binding, and enabling it again makes the button clickable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gifts : MonoBehaviour {

    public Button button;
    public UIShareBestScore bestScore;
    public UIGiftBox giftBox;
    public UIVideoGift videoGift;
    public UICharacterUnlock charUnlock;
    public UIGiftFacebookConect fbConnect;
    public UIGiftRateUs rateUs;
    public UIGiftLikeUs likeUs;
    public UIGiftAchivments achivments;

    public Transform camTransform;
    /// <summary>
    /// Runs on every activation, so a button left non-interactable from an earlier offer is usable
    /// again when the popup reappears.
    /// </summary>
    void OnEnable()
    {
        button.interactable = true;
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
        button.onClick.RemoveAllListeners();
    }

	public void ShowBestScore(float score)
    {
        gameObject.SetActive(true);

        button.onClick.RemoveAllListeners();
        // Activate runs now, when the offer is shown, and its returned value becomes the click
        // listener; the same holds for every Show method below.
        button.onClick.AddListener(bestScore.Activate(score));
    }
    public void ShowGiftBox(float score)
    {
        gameObject.SetActive(true);

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(giftBox.Activate(score));
    }
    public void ShowVideoGift(float score)
    {
        gameObject.SetActive(true);

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(videoGift.Activate(score));
    }
    public void ShowCharUnlock(Character character)
    {
        gameObject.SetActive(true);

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(charUnlock.Activate(character));
    }
    public void ShowFbConnect()
    {
        gameObject.SetActive(true);

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(fbConnect.Activate());
    }
    public void ShowRateUs()
    {
        gameObject.SetActive(true);

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(rateUs.Activate(100));
    }
    public void ShowLikeUs()
    {
        gameObject.SetActive(true);

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(likeUs.Activate(200));
    }
    public void ShowAchivments(float score)
    {
        gameObject.SetActive(true);

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(achivments.Activate(score));
    }
}
