/*
 * A shared asset holding runtime game state and marketing counters and intervals. Only best score,
 * stars, noAds, allCharacters, isRated and isLiked persist, through Save writing them to
 * GameSettings; everything else lives only in memory.
 */
using UnityEngine;

[System.Serializable]
public class GameParameters : ScriptableObject {


	public bool isPaused = true;
	public bool isPlaying;
	public int currentMenuIndex;
	public float currentScore;
	public float bestScore;
	public int numberOfStars;
	public int oneRunStars;
	[Header ("Marketing")]
	public int showGiftCount;
	[Space]		public int showVideoCount;
	[Space]		public int showInterstitialCount;
	[Space]		public int rateUsCount;
	[Space]		public int likeUsCount;
	[Space]public GameObject TutorialObject;
	public int showGiftInterval = 12;
	public int showVideoInterval = 4;
	public int showInterstitialInterval = 8;
	public int rateUsInterval = 20;
	public int likeUsInterval = 20;
	public bool reviwe = true;
	public bool levelIsSet;
	public bool noAds;
	public bool allCharacters;
	public bool isRated;
	public bool isLiked;
	public int updateFriendsCount;
	public int updateFriendsInterval = 10;
	public bool tutorial;
	public float cosmosStartPoint = 300;
	public void Reset ()
	{
		showInterstitialCount = 0;
		showVideoCount = 0;
		// Unlike the other counters, showGiftCount restarts at 9 rather than 0.
		showGiftCount = 9;
		currentScore = 0f;
		bestScore = 0f;
		numberOfStars = 0;
		currentMenuIndex = 0;
		isPaused = true;
		isPlaying = false;
		// Persists the zeroed score and stars, while noAds, allCharacters, isRated and isLiked
		// keep their current values, because Reset leaves them untouched.
		Save ();

	}

	public void Save ()
	{
		GameSettings.bestScore = bestScore;
		GameSettings.numberOfStars = numberOfStars;
		GameSettings.noAds = noAds;
		GameSettings.allCharacters = allCharacters;
		GameSettings.isRated = isRated;
		GameSettings.isLiked = isLiked;
	}
}
