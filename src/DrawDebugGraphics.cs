/*
 * Draws editor gizmos for the character rig: a green sphere at the body, a smaller yellow one at
 * the head, and lines from the body to the head and to each foot.
 */
using UnityEngine;

public class DrawDebugGraphics : MonoBehaviour
{
    public Transform leftFoot;
    public Transform rightFoot;
    public Transform Body;
    public Transform Had;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Unity calls this in the editor even outside play mode, so all four transforms must be
    /// assigned.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(Body.position, 1f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(Had.position, .2f);

        Gizmos.color = Color.green;
        Gizmos.DrawLine(Body.position, Had.position);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(Body.position, rightFoot.position);

        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Body.position, leftFoot.position);
    }
}
