/*
 * Uses up the level-set flag in the game parameters, clearing it only when it is set.
 */
using UnityEngine;

using TMPro;

public class UITutorial : MonoBehaviour {
	[Space(10)]
	public GameParameters gameParams;
	public TextMeshProUGUI messageField;

	void Start() {
		
	}

	public void UpdateUI()
	{
		if (!gameParams.levelIsSet)
			return;
		
		gameParams.levelIsSet = false;
	}
}
