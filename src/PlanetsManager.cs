/*
 * Stacks planets above the cosmos start height and fades in a star material as the camera climbs.
 * Start registers the static Instance and calls Reset. Reset gives each planet a random sprite
 * index that differs from the previous planet's, spaces them offsetY apart and zeroes star
 * opacity. When the object is active, Reset also raises onCosmosReached and starts a 30 Hz opacity
 * animation. AddPlanet puts one more planet above the last, sharing lastStarPosition and
 * lastPlanet with Reset.
 */
using UnityEngine;

public class PlanetsManager : MonoBehaviour {
    public delegate void PlanetsDelegate();
    public static PlanetsManager Instance;
    public static PlanetsDelegate onCosmosReached;


    public GameParameters gameParams;
    public Planet[] planets;
    public StarField[] starFields;

    public float startY;
    public float offsetX;
    public float offsetY;
    public float cameraDistance;

    public float starAnimationDuration = 100;

    [Space]
    public Material starMaterial;
    public AnimationCurve starsAnimCurve;

    private Vector3 lastStarPosition;
    private Transform camTransform;
    private Planet lastPlanet;

    private void OnDisable() {
        CancelInvoke();
    }
    void OnDestroy() {
        Instance = null;
    }

    public void Reset(bool active = false) {

        //Setting start position 
        startY = gameParams.cosmosStartPoint;

        // Reset() with the default deactivates the object, so the event and star animation only
        // start when Reset(true) is called.
        if (active != gameObject.activeSelf) {
            gameObject.SetActive(active);
        }

        // Example: startY 100 and offsetY 5 put the planets at y 106, 111, 116.
        lastStarPosition = Vector3.up;
        for (int i = 0; i < planets.Length; i++) {
            Planet p = planets[i];
            int index = Random.Range(0, 6);

            //Prevent same sprite
            if (lastPlanet != null) {
                // Redraws from the six indices until the index differs from the previous one.
                // lastPlanet survives Reset, so the first planet also avoids the last planet
                // placed.
                while (index == lastPlanet.planetNumber) {
                    index = Random.Range(0, 6);
                }
            }

            p.SetPlanetNumber(index);

            lastStarPosition = new Vector3(offsetX, offsetY + lastStarPosition.y, 1f);
            p.startPosition = Vector3.up * startY + lastStarPosition;
            lastPlanet = p;
        }

        starMaterial.SetFloat("_Opacity", 0);

        if (gameObject.activeSelf) {
            if (onCosmosReached != null) {
                onCosmosReached();
            }
            // AnimateStarMaterial reads camTransform, which Start assigns.
            InvokeRepeating("AnimateStarMaterial", 0, 1 / 30.0f);
        }
        //Reset all stars
        for (int i = 0; i < starFields.Length; i++) {
            starFields[i].Reset();
        }
    }

    private void AnimateStarMaterial() {
        // Progress is the camera's height above cosmosStartPoint divided by starAnimationDuration;
        // 50 above with duration 100 gives 0.5, which is then shaped by starsAnimCurve.
        float v = Mathf.Clamp((camTransform.position.y - gameParams.cosmosStartPoint) / starAnimationDuration, 0, 1);
        starMaterial.SetFloat("_Opacity", starsAnimCurve.Evaluate(v));
        if (v >= 1) {
            // Stops once fully faded in; CancelInvoke clears every pending Invoke on this
            // component.
            CancelInvoke();
        }
    }

    private void Start() {
        Instance = this;
        camTransform = Camera.main.transform;

        Reset();
    }

    public void AddPlanet(Planet _planet) {
        int index = Random.Range(0, 6);
        //Prevent same sprite
        if (lastPlanet != null) {
            while (index == lastPlanet.planetNumber) {
                index = Random.Range(0, 6);
            }
        }
        _planet.SetPlanetNumber(index);

        lastPlanet = _planet;
        // Continues the stack one offsetY above where Reset or the previous AddPlanet stopped.
        lastStarPosition = new Vector3(offsetX, offsetY + lastStarPosition.y, 1f);
        _planet.startPosition = Vector3.up * startY + lastStarPosition;
    }
}
