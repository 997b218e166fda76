/*
 * Passes every rendered camera image through pass 0 of mat.
 */
using UnityEngine;

public class BasicPostProssessor : MonoBehaviour {

    public Material mat;

    void Start () {
		
	}

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        Graphics.Blit(source, destination, mat, 0);
    }

}
