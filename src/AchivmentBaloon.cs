/*
 * Shows an achievement balloon. Activate places it at offsetX and a requested height plus offsetY,
 * fills in localized text, and starts a 60 Hz repeating call. That call slides the balloon down
 * until it is 11 units below the camera, then hides it.
 */
using TMPro;
using UnityEngine;

public class AchivmentBaloon : LocalizationBase {

    public TextMeshPro textField;
    public float offsetY = 2;
    public float offsetX = 4.7f;

    public float speed = 1;

    private Transform myTransform;
    private Vector3 startPosition;
    private float startOffsetY;
    private float EndOffsetX;
    private Transform camTransform;

	void Start () {
        // Activate uses these cached references, so it relies on Start having run first.
        myTransform = transform;
        camTransform = Camera.main.transform;
        gameObject.SetActive(false);
    }
	
	void OnDestroy () {
        CancelInvoke();
    }

    public void Activate(string description, float _offsetY) {
        // A new request is dropped, not queued, while a balloon is still showing.
        if (gameObject.activeSelf) {
            return;
        } else {
            startOffsetY = 0;

            gameObject.SetActive(true);
            textField.text = string.Format("{0}\n{1}", LocalizationManager.Instance.ApplyLocalizationToWords(description), LocalizationManager.Instance.ApplyLocalizationToWords("Achieved"));
            myTransform.position = new Vector3(offsetX, _offsetY+ offsetY, 0.1f);
            // Clears any earlier timer so only one animation loop runs.
            CancelInvoke();
            InvokeRepeating("AnimateBaloon", 0, 1/60.0f);
        }
    }

    private void AnimateBaloon() {
        // Example: with the camera at y 20, the balloon hides once it drops below y 9.
        if((myTransform.position.y - camTransform.position.y) < -11) {
            CancelInvoke();
            gameObject.SetActive(false);
        }
        myTransform.position += Vector3.down * Time.deltaTime * speed;
    }
}
