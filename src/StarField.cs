using UnityEngine;

public class StarField : MonoBehaviour {
    private Vector3 startPosition;
    private bool hasStart;

    void Awake() {
        RememberStart();
    }

    // Reset may come before Awake (inactive parent), so the start is taken on first need.
    private void RememberStart() {
        if (!hasStart) {
            startPosition = transform.localPosition;
            hasStart = true;
        }
    }

    public void Reset() {
        RememberStart();
        transform.localPosition = startPosition;
    }
}
