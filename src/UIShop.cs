/*
 * Runs the shop panel: it turns its purchase buttons on or off, removes the no-ads and characters
 * offers once the game parameters show them owned, and localizes its texts when it starts.
 */
using UnityEngine;

public class UIShop : LocalizationBase {

	[Header("Shop Buttons")]
	public IAPButton[] buttons;
	public GameParameters gameParams;
	public GameObject noAdsItem;
	public GameObject charactersAndAdsItem;


	public void ActivateButtons()
	{
		for(int i = 0; i < buttons.Length; i++)
		{
			IAPButton b = buttons[i];
			// Empty slots in the buttons array are skipped.
			if(b != null)
				b.ActivateButton();
		}
	}

	public void DeactivateButtons()
	{
		for(int i = 0; i < buttons.Length; i++)
		{
			IAPButton b = buttons[i];
			if(b != null)
				b.DeactivateButton(false);
		}
	}

	public void UpdateUI()
	{
		if (noAdsItem != null && gameParams.noAds)
		{
			Destroy(noAdsItem);
		}
		if(charactersAndAdsItem != null && gameParams.allCharacters)
		{
			Destroy(charactersAndAdsItem);
		}
	}

	void Start() {
		for(int i = 0; i < textMeshObjectsUI.Length; i++)
		{
			textMeshObjectsUI[i].text = LocalizationManager.Instance.ApplyLocalizationToWords (textMeshObjectsUI [i].text);
		}
	}
}
