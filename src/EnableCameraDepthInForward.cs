/*
 * Turns on the camera's depth texture at start, setting Depth only when no depth mode is set yet.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Set();
	}
	
	void Set () {
        Camera cam = GetComponent<Camera>();
		if (cam.depthTextureMode == DepthTextureMode.None)
        {
            cam.depthTextureMode = DepthTextureMode.Depth;
        }
	}
}
