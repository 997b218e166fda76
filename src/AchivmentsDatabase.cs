/*
 * Tracks the player's progress through four ordered achievement chains, each a list with an index
 * for the current step, plus a star total. SyncFromSettings and SyncToSettings copy the indices
 * and stars between this asset and GameSettings. Reset then picks the current entry of each chain.
 * GenerateAchivmentText lists the localized descriptions of the current entries that are not yet
 * achieved, one per line.
 */
using UnityEngine;

public class AchivmentsDatabase : ScriptableObject {

	/// <summary>
	/// Runtime-only picks of each chain's current entry, filled by Reset and not saved with the
	/// asset.
	/// </summary>
	[System.NonSerialized]
	public Achivment feets;
	[System.NonSerialized]
	public Achivment water;
	[System.NonSerialized]
	public Achivment friends;
	[System.NonSerialized]
	public Achivment cosmos;

	[Space]
	public int achivmentStars;
	/// <summary>
	/// Index into the matching list. A value equal to or past the list length means that chain is
	/// finished, and Reset leaves its current entry unchanged.
	/// </summary>
	public int currentFeetAchivment;
	public int currentWaterAchivment;
	public int currentFriendAchivment;
    public int currentCosmosAchivment;



	[Space]
	public Achivment[] feetsList;
	public Achivment[] waterList;
	public Achivment[] friendsList;
    public Achivment[] cosmosList;



    /// <summary>
    /// Call this after SyncFromSettings or after any index change, and before
    /// GenerateAchivmentText, which reads the entries set here.
    /// </summary>
    public void Reset()
	{
		if(currentFeetAchivment < feetsList.Length)
			feets = feetsList[currentFeetAchivment];
		if(currentWaterAchivment < waterList.Length)
			water = waterList[currentWaterAchivment];
		if(currentFriendAchivment < friendsList.Length)
			friends = friendsList[currentFriendAchivment];
		if(currentCosmosAchivment < cosmosList.Length)
			cosmos = cosmosList[currentCosmosAchivment];
	}

	public string GenerateAchivmentText()
	{
		string text = string.Empty;
		
		// A finished chain adds no line. Example: with indices 1, 3, 0, 2 and list lengths 4, 3,
		// 5, 2, only the feet and friends entries can appear.
		if(currentFeetAchivment < feetsList.Length && !feets.achived)
			text += string.Format("· {0} ·\n", LocalizationManager.Instance.ApplyLocalizationToWords(feets.description));
		if(currentWaterAchivment < waterList.Length && !water.achived)
			text += string.Format("· {0} ·\n", LocalizationManager.Instance.ApplyLocalizationToWords(water.description));
		if(currentFriendAchivment < friendsList.Length && !friends.achived)
			text += string.Format("· {0} ·\n", LocalizationManager.Instance.ApplyLocalizationToWords(friends.description));
		if(currentCosmosAchivment < cosmosList.Length && !cosmos.achived)
			text += string.Format("· {0} ·\n", LocalizationManager.Instance.ApplyLocalizationToWords(cosmos.description));


		return text;
    }

    public void SyncFromSettings()
	{
		achivmentStars = GameSettings.achivmentStars;
		currentFeetAchivment = GameSettings.currentFeetAchivment;
		currentWaterAchivment = GameSettings.currentWaterAchivment;
		currentFriendAchivment = GameSettings.currentFriendAchivment;
        currentCosmosAchivment = GameSettings.currentCosmosAchivment;

    }
    public void SyncToSettings()
	{
		GameSettings.achivmentStars = achivmentStars;
		GameSettings.currentFeetAchivment = currentFeetAchivment;
		GameSettings.currentWaterAchivment = currentWaterAchivment;
		GameSettings.currentFriendAchivment = currentFriendAchivment;
		GameSettings.currentCosmosAchivment = currentCosmosAchivment;
    }
}
