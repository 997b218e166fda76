using UnityEngine;
using UnityEngine.UI;

public class UIScale : MonoBehaviour {

	public Texture[] logos;
	public RawImage logo;
	// Use this for initialization
	void Start () {
		// The logos array needs at least scaleFactor entries, one per scale, with scale 1 at index
		// 0.
		logo.texture = logos [DeviceDisplay.scaleFactor - 1];
		logo.SetNativeSize ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
