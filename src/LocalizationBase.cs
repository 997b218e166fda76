/*
 * Applies the current language's font, and a per-language size factor, to the assigned TextMeshPro
 * objects when the component wakes. The language index comes from the LocalizationManager
 * singleton, and that same index selects the entry in the font, material and scale arrays, so
 * those arrays must be ordered like the manager's language map.
 */
using UnityEngine;
using TMPro;
using SVGImporter;

public class LocalizationBase : MonoBehaviour 
{

	[Header("Localization")]
	public Material[] languageMaterials;
	public TextMeshProFont[] languageAssets;
	public TextMeshPro[] textMeshObjects;
	public TextMeshProUGUI[] textMeshObjectsUI;
	/// <summary>
	/// Indexed first by language, then by text object position; the same textScales array is read
	/// for both the world-space and UI lists.
	/// </summary>
	public ScaleParameters[] textMeshObjectScales;
	
	[System.Serializable]
	public class ScaleParameters
	{
		public float[] textScales;
	}


	protected virtual void Awake() 
	{
		// Get Current Language Index
		int currentLangIndex = LocalizationManager.Instance.GetCurrentLanguageIndex();

		// Apply localized Font material and Fix Scale problem with other fonts
		if (textMeshObjects != null) 
		{
			for (int i = 0; i < textMeshObjects.Length; i++) 
			{
				float scaleFactor = (textMeshObjectScales != null && currentLangIndex < textMeshObjectScales.Length) ? textMeshObjectScales [currentLangIndex].textScales [i] : 1f;
				
				TextMeshPro text = textMeshObjects [i];
				text.font = languageAssets[currentLangIndex];
				// Scale text object scale
				text.fontSize *= scaleFactor;
				
				text.GetComponent<MeshRenderer>().material = languageMaterials[currentLangIndex];
			}
		}
		
		//text locall
		if (textMeshObjectsUI != null) 
		{
			for (int i = 0; i < textMeshObjectsUI.Length; i++) 
			{
				float scaleFactor = (textMeshObjectScales != null && currentLangIndex < textMeshObjectScales.Length) ? textMeshObjectScales [currentLangIndex].textScales [i] : 1f;
				
				TextMeshProUGUI text = textMeshObjectsUI [i];
				text.font = languageAssets[currentLangIndex];
				// Scale text object scale
				text.fontSize *= scaleFactor;
			}
			
		}
	}
}
