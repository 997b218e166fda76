using UnityEngine;

public class Planet : MonoBehaviour {
    // One sprite per planet number, 0 to 5.
    public Sprite[] sprites;
    public int planetNumber;

    private Vector3 _startPosition;

    public Vector3 startPosition {
        get { return _startPosition; }
        set {
            _startPosition = value;
            transform.position = value;
        }
    }

    public void SetPlanetNumber(int number) {
        planetNumber = number;
        GetComponent<SpriteRenderer>().sprite = sprites[number];
    }

    /// <summary>
    /// A planet left below the camera is handed back to be placed above the last one.
    /// </summary>
    void OnBecameInvisible() {
        if (PlanetsManager.Instance != null && transform.position.y < Camera.main.transform.position.y) {
            PlanetsManager.Instance.AddPlanet(this);
        }
    }
}
