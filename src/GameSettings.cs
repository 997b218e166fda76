/*
 * Static accessors over PlayerPrefs, one key per setting, each getter falling back to a default
 * when its key is missing: 0 for numbers, false for most flags, true for firstRun, "char_1" for
 * the character. Flags are stored as 1 or 0, and only exactly 1 reads as true. Setters write
 * through at once but never call PlayerPrefs.Save, so values reach disk only when Unity flushes
 * PlayerPrefs. Reset wipes every key, including the Parse ids SocialDatabase keeps.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour {
	#region Achivment


	/// <summary>
	/// Achievement progress counters; each reads 0 until first written.
	/// </summary>
	public static int achivmentStars {
		get {
			return PlayerPrefs.HasKey ("achivmentStars") ? PlayerPrefs.GetInt ("achivmentStars") : 0;
		}
		set {
			PlayerPrefs.SetInt ("achivmentStars", value);
		}
	}

	//current Feet Achivment
	public static int currentFeetAchivment {
		get {
			return PlayerPrefs.HasKey ("currentFeetAchivment") ? PlayerPrefs.GetInt ("currentFeetAchivment") : 0;
		}
		set {
			PlayerPrefs.SetInt ("currentFeetAchivment", value);
		}
	}

	//current Water Achivment
	public static int currentWaterAchivment {
		get {
			return PlayerPrefs.HasKey ("currentWaterAchivment") ? PlayerPrefs.GetInt ("currentWaterAchivment") : 0;
		}
		set {
			PlayerPrefs.SetInt ("currentWaterAchivment", value);
		}
	}

	//current Friend Achivment
	public static int currentFriendAchivment {
		get {
			return PlayerPrefs.HasKey ("currentFriendAchivment") ? PlayerPrefs.GetInt ("currentFriendAchivment") : 0;
		}
		set {
			PlayerPrefs.SetInt ("currentFriendAchivment", value);
		}
	}

	//current Cosmos Achivment
	public static int currentCosmosAchivment {
		get {
			return PlayerPrefs.HasKey ("currentCosmosAchivment") ? PlayerPrefs.GetInt ("currentCosmosAchivment") : 0;
		}
		set {
			PlayerPrefs.SetInt ("currentCosmosAchivment", value);
		}
	}



	#endregion

	public static bool isLiked {
		get {
			return (PlayerPrefs.HasKey ("isLiked") ? PlayerPrefs.GetInt ("isLiked") == 1 ? true : false : false);
		}
		set {
			PlayerPrefs.SetInt ("isLiked", value ? 1 : 0);
		}
	}


	public static bool isRated {
		get {
			return (PlayerPrefs.HasKey ("isRated") ? PlayerPrefs.GetInt ("isRated") == 1 ? true : false : false);
		}
		set {
			PlayerPrefs.SetInt ("isRated", value ? 1 : 0);
		}
	}

	public static bool firstRun {
		get {
			// Unlike the other flags, firstRun reads true while unset, so storing false is what
			// marks the first run as done.
			return (PlayerPrefs.HasKey ("firstRun") ? PlayerPrefs.GetInt ("firstRun") == 1 ? true : false : true);
		}
		set {
			PlayerPrefs.SetInt ("firstRun", value ? 1 : 0);
		}
	}

	public static bool noAds {
		get {
			return (PlayerPrefs.HasKey ("noAds") ? PlayerPrefs.GetInt ("noAds") == 1 ? true : false : false);
		}
		set {
			PlayerPrefs.SetInt ("noAds", value ? 1 : 0);
		}
	}

	public static bool allCharacters {
		get {
			return (PlayerPrefs.HasKey ("allCharacters") ? PlayerPrefs.GetInt ("allCharacters") == 1 ? true : false : false);
		}
		set {
			PlayerPrefs.SetInt ("allCharacters", value ? 1 : 0);
		}
	}

	// best score
	public static float bestScore {
		get {
			// Keys are case-sensitive strings; changing any of them, such as "BestScore", orphans
			// values already saved under the old key.
			return PlayerPrefs.HasKey ("BestScore") ? PlayerPrefs.GetFloat ("BestScore") : 0f;
		}
		set {
			PlayerPrefs.SetFloat ("BestScore", value);
		}
	}


	/// <summary>
	/// The value is stored as a string, so tick counts round-trip exactly; a missing or unreadable
	/// value reads as 0.
	/// </summary>
	public static long lastRewardTime {
		get {
			return long.TryParse (PlayerPrefs.GetString ("lastRewardTime"), out long time) ? time : 0; 
		}
		set {
			PlayerPrefs.SetString ("lastRewardTime", value.ToString ());
		}
	}



	//stars
	public static int numberOfStars {
		get {
			return PlayerPrefs.HasKey ("numberOfStars") ? PlayerPrefs.GetInt ("numberOfStars") : 0;
		}
		set {
			PlayerPrefs.SetInt ("numberOfStars", value);
		}
	}

	public static string currentCharacterId {
		get {
			// Existing saves depend on the exact key "curentCharacter"; a different spelling would
			// reset the selection to "char_1".
			return PlayerPrefs.HasKey ("curentCharacter") ? PlayerPrefs.GetString ("curentCharacter") : "char_1";
		}
		set {
			PlayerPrefs.SetString ("curentCharacter", value);
		}
	}

	public static float SFXVolume {
		get {
			// A missing volume loads as 0, and GameManager passes it straight to the mixer at
			// startup.
			return PlayerPrefs.HasKey ("sfxVolume") ? PlayerPrefs.GetFloat ("sfxVolume") : 0;
		}
		set {
			PlayerPrefs.SetFloat ("sfxVolume", value);
		}
	}

	public static float MusicVolume {
		get {
			return PlayerPrefs.HasKey ("musicVolume") ? PlayerPrefs.GetFloat ("musicVolume") : 0;
		}
		set {
			PlayerPrefs.SetFloat ("musicVolume", value);
		}
	}

	public static void Reset ()
	{
		PlayerPrefs.DeleteAll ();
	}
}
