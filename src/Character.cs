/*
 * Describes one selectable character. Its unlocked state is kept in PlayerPrefs under its id,
 * except that a free character not marked facebook is always open.
 */
using UnityEngine;

[System.Serializable]
public class Character{
	public GameObject Skin;
	public string name;
	public bool facebook;
	public bool reviwable;
	public bool open
	{
		get {
			if (price == 0 && !facebook) 
				return true;
			return PlayerPrefs.HasKey (id) ? (PlayerPrefs.GetInt (id) == 1 ? true : false) : false;
		}
		set {
			PlayerPrefs.SetInt (id, value ? 1 : 0);
		}
	}
	public string id;
	public int price;
}
