/*
 * Data types for the social layer. SocialUser holds one user's ids, names, picture and score, and
 * SocialUserDictionary maps string keys to them. SocialDatabase keeps the current Parse user and
 * friends in memory while the Parse user and installation ids live in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System.Collections.Generic;
using Facebook.Unity;

[System.Serializable]
public class SocialUserDictionary : Dictionary<string,SocialUser>
{

}

[System.Serializable]
public class SocialUser
{
	public string parseID;

	public string facebookID;

	public string gamecenterID;
	[Space (10)]
	public string gamecenterName;

	public string facebookFirstName;
	public string facebookLaseName;
	public string facebookEmailName;

	public string facebookGender;

	public Texture2D image;

	public float score;
}

[System.Serializable]
public class SocialDatabase : ScriptableObject
{
	public SplitUserObject parseUser;

	public IEnumerable<SplitUserObject> friends;
	public SplitUserObject[] friendArray;
	public int friendLimit = 200;
	public bool firstNotification {
		get {
			// firstNotification reads true until something stores false.
			return (PlayerPrefs.HasKey ("parseFirstNotification") ? PlayerPrefs.GetInt ("parseFirstNotification") == 1 ? true : false : true);
		}
		set {
			PlayerPrefs.SetInt ("parseFirstNotification", value ? 1 : 0);
		}
	}

	public string parseUserID {
		get {
			// An unset id reads as an empty string, the PlayerPrefs.GetString default.
			return PlayerPrefs.GetString ("parseUserID");
		}
		set {
			PlayerPrefs.SetString ("parseUserID", value);
		}
	}

	public string parseInstallationID {
		get {
			return PlayerPrefs.GetString ("parseInstallationID");
		}
		set {
			PlayerPrefs.SetString ("parseInstallationID", value);
		}
	}

	/// <summary>
	/// Clears the stored user id and the in-memory user and friends, but leaves parseInstallationID
	/// and firstNotification as they are.
	/// </summary>
	public void ResetDatabase ()
	{
	  	parseUserID = string.Empty;
		parseUser = null;
		friends = null;
		friendArray = null; 
	}
}


public class SocialSettings
{

}
