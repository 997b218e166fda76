/*
 * Loads a JSON string table for the device language and translates text through it, as a lazily
 * created singleton. Creating the instance detects the system language, saves its code under the
 * RegionName pref and loads Resources/Languages/<code>, falling back to the English file.
 * GetCurrentLanguageIndex and UseDefaultFont later read that pref.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class LocalizationManager 
{

    public float DefaultFontScale
	{
		get { return 0.95f; }
	}
	
	public bool UseDefaultFont
    {
    	get 
    	{
			var region = PlayerPrefs.GetString("RegionName", "en");
			return region != "en";
    	}
    }

	private string _GetSystemLanguage()
	{
		// Any system language not listed below maps to English.
		var lang = "en";
		switch(Application.systemLanguage)
		{
		case SystemLanguage.German:
			lang = "de";
			break;
		case SystemLanguage.Spanish:
			lang = "es";
			break;
		case SystemLanguage.Russian:
			lang = "ru";
			break;
		case SystemLanguage.ChineseSimplified: // Simplified Chinese
			lang = "zh";
			break;
		case SystemLanguage.ChineseTraditional:
			lang = "zh";
			break;
		case SystemLanguage.Chinese:
			lang = "zh";
			break;
		case SystemLanguage.French:
			lang = "fr";
			break;
		case SystemLanguage.Japanese:
			lang = "ja";
			break;
		}
		
		// Save it to player prefs in case we need it later
		PlayerPrefs.SetString("RegionName", lang);
		
		return lang;
	}
	
	private static LocalizationManager s_instance = null;

	public static LocalizationManager Instance {
		get {
			if (s_instance == null) {
				s_instance = new LocalizationManager();
			}
			return s_instance;
		}
	}

	private Dictionary<string, string> m_langDictionary;
	/// <summary>
	/// Position of each language code in the per-language asset arrays read by LocalizationBase.
	/// </summary>
	private Dictionary<string, int> m_languageIndexMap = new Dictionary<string, int>()
	{
		{"en", 0},
		{"ru", 1},
		{"es", 2},
		{"ja", 3},
		{"zh", 4},
		{"de", 5},
		{"fr", 6}
	};

	private LocalizationManager() 
	{
		string languagePref = _GetSystemLanguage();

		TextAsset jsonLang = Resources.Load(string.Format("Languages/{0}", languagePref), typeof(TextAsset)) as TextAsset;
		
		// Language does not supported yet, use English as default
		if (jsonLang == null) {
			// The fallback does not rewrite RegionName, which keeps the detected code.
			jsonLang = Resources.Load("Languages/en", typeof(TextAsset)) as TextAsset;
		}

		Dictionary<string, object> jsonDictionary =
			Json.Deserialize(jsonLang.text) as Dictionary<string, object>;
		
		m_langDictionary = new Dictionary<string, string>();

		var enumerator = jsonDictionary.GetEnumerator();
		while(enumerator.MoveNext()){
			// Keys are upper-cased so lookups in ApplyLocalizationToWords ignore case; values are
			// stored in their string form.
			m_langDictionary[enumerator.Current.Key.ToUpper()] = enumerator.Current.Value.ToString();
		}
	}

	public Dictionary<string, string> LanguageDictionary()
	{
		return m_langDictionary;
	}

	public string ApplyLocalizationToWords(string words) 
	{
		if (m_langDictionary.ContainsKey(words.ToUpper()))
			return m_langDictionary [words.ToUpper()];

		// Reached only when the whole phrase has no entry: each space-separated word is looked up
		// alone and untranslated words are kept, so with only PLAY mapped to Jouer, "play now"
		// becomes "Jouer now"; repeated spaces give empty tokens, which keeps the spacing.
		string[] parsers = words.Split(new char[] { ' ' });
		string result = string.Empty;
		for (int i = 0; i < parsers.Length; i++) 
		{
			var word = string.Empty;
			if (m_langDictionary.ContainsKey(parsers[i].ToUpper()))
				word = m_langDictionary [parsers[i].ToUpper()];
			else
				word = parsers [i];

			result += word + (i < parsers.Length - 1 ? " " : string.Empty);
		}

		return result;
	}
	
	public int GetCurrentLanguageIndex() 
	{
		var languagePref = PlayerPrefs.GetString("RegionName", "en");

        if (m_languageIndexMap.ContainsKey(languagePref))
                return m_languageIndexMap [languagePref];
		// Unknown codes resolve to index 0, the English entry.
		return 0;
	}

}
