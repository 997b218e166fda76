/*
 * Moves objects by the motion vector that UIMotionEffect broadcasts. Each component subscribes
 * while enabled and records a baseline in Awake, then sets its local position or RectTransform
 * pivot to that baseline plus the vector scaled per axis by offset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MotionUpdater : MonoBehaviour
{
	public Vector2 offset;

	private Transform t;
	public Vector3 startPosition;

	void Awake() {
		t = transform;
		startPosition = t.localPosition;
	}

	void OnEnable()
	{
		UIMotionEffect.onMotionUpdate += EffectUpdate;
	}

	void OnDisable()
	{
		UIMotionEffect.onMotionUpdate -= EffectUpdate;
	}

	void EffectUpdate(Vector2 v)
	{
        // Y is negated and z is set to 0; e.g. v=(1,1) and offset=(2,3) from (0,0) give (2,-3,0).
        t.localPosition = new Vector3 (startPosition.x +  v.x * offset.x, startPosition.y + -v.y * offset.y);
	}

}

[ExecuteInEditMode]
public class MotionUpdaterUI : MonoBehaviour
{
    public Vector2 offset;

    private RectTransform t;
    private Vector2 startPosition;

    void Awake()
    {
        t = GetComponent<RectTransform>();
        startPosition = t.pivot;
    }

    void OnEnable()
    {
        UIMotionEffect.onMotionUpdate += EffectUpdate;
    }

    void OnDisable()
    {
        UIMotionEffect.onMotionUpdate -= EffectUpdate;
    }

    void EffectUpdate(Vector2 v)
    {
        t.pivot = startPosition + Vector2.Scale(v, offset);
    }

}
