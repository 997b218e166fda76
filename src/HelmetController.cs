using UnityEngine;

/// <summary>
/// The helmet knocked off by a revive bump: it flies up and sideways, spinning, falls under its own
/// gravity and hides once well below where it started.
/// </summary>
public class HelmetController : MonoBehaviour
{
    public Vector3 startVelocity = new Vector3(2f, 6f, 0f);
    public float gravity = 20f;
    public float spinSpeed = 360f;
    public float hideDistance = 10f;

    private Vector3 homePosition;
    private Quaternion homeRotation;
    private bool hasHome;
    private bool flying;
    private Vector3 velocity;
    private float angle;
    private float startY;

    // Reset may come before this object's Awake, so its place is taken on first need.
    private void RememberHome()
    {
        if (hasHome) return;
        homePosition = transform.localPosition;
        homeRotation = transform.localRotation;
        hasHome = true;
    }

    public void Reset()
    {
        RememberHome();
        flying = false;
        transform.localPosition = homePosition;
        transform.localRotation = homeRotation;
        gameObject.SetActive(false);
    }

    public void Activate(Transform head)
    {
        RememberHome();
        transform.position = head.position;
        startY = head.position.y;
        velocity = startVelocity;
        angle = 0f;
        flying = true;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (!flying) return;
        velocity += Vector3.down * gravity * Time.deltaTime;
        transform.position += velocity * Time.deltaTime;
        angle += spinSpeed * Time.deltaTime;
        transform.eulerAngles = Vector3.forward * angle;
        if (transform.position.y < startY - hideDistance)
        {
            flying = false;
            gameObject.SetActive(false);
        }
    }
}
