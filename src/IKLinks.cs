using UnityEngine;

/// <summary>
/// The control transforms a character's TransformLinkUpdater follows, paired by index.
/// </summary>
public class IKLinks : MonoBehaviour
{
    public Transform[] links;
}
