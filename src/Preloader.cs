/*
 * Sets a 60 fps target, loads Scene3 asynchronously and shows the rounded percentage each frame
 * until loading ends, so a progress of 0.456 shows "Loading 46 %".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Preloader : MonoBehaviour {

    public Text progress;

	// Use this for initialization
	IEnumerator Start () {
        Application.targetFrameRate = 60;
        AsyncOperation operation = Application.LoadLevelAsync("Scene3");
        while (!operation.isDone)
        {
            yield return operation.isDone;
            progress.text = "Loading " + Mathf.Round(operation.progress * 100f) + " %";
        }
    }
}
