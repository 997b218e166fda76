/*
 * Serializable achievement record: text, reached flag, category, numeric value, star count, and
 * Game Center, Google Play and character IDs.
 */
using UnityEngine;

[System.Serializable]
public struct Achivment
{
	[TextArea] public string description;
	public bool achived;
	public AchivmentType type;
	public float value;
	public int numberOfStars;
	public string gameCenterID;
	public string googlePlayID;
	public string characterID;
	public enum AchivmentType
	{
		Feets,
		Water,
		Friends,
		Cosmos
	}
}
