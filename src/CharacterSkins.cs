/*
 * Asset holding the character list; lookups scan characters linearly by id. The selected id is not
 * stored here but forwarded to GameSettings, which keeps it in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


[System.Serializable]
public class CharacterSkins : ScriptableObject {
	public Character [] characters;
	/// <summary>
	/// NonSerialized, so the value always comes from this initializer, never from the asset.
	/// </summary>
	[System.NonSerialized]
	public string promoCharacter = "char_15";
	public void OpenFacebookCharacter ()
	{
		Character ch;
		for (int i = 0; i < characters.Length; i++) {
			ch = characters [i];
			if (ch.facebook) {
				ch.open = true;
			}
		}
	}


	public string currentCharacterId {
		get {
			return GameSettings.currentCharacterId;
		}
		set {
			GameSettings.currentCharacterId = value;
		}
	}

	public Character GetCharacterById (string id)
	{
		for (int i = 0; i < characters.Length; i++) {
			var ch = characters [i];

			if (ch.id == id)
				return ch;
		}

		return null;
	}


	public int GetIndexOfCharacterById (string id)
	{
		for (int i = 0; i < characters.Length; i++) {
			var ch = characters [i];

			if (ch.id == id)
				return i;
		}

		// An unknown id falls back to 0, so a miss looks the same as a match on the first
		// character.
		return 0;
	}


	public string GetOpenSkins ()
	{
		IList<string> chars = new List<string> ();
		for (int i = 0; i < characters.Length; i++) {
			var ch = characters [i];
			// Free characters (price 0) count as open even if open is false; with none, the result
			// is an empty string.
			if (ch.open || ch.price == 0) {
				chars.Add (ch.id);
			}
		}
		return string.Join (",", chars.ToArray ());
	}

	/// <summary>
	/// Locks every character and selects the first one's id; an empty array leaves the stored id
	/// unchanged.
	/// </summary>
	public void Reset ()
	{
		for (int i = 0; i < characters.Length; i++) {
			var ch = characters [i];
			if (i == 0) {
				currentCharacterId = ch.id;
			}
			ch.open = false;
		}
	}


}
