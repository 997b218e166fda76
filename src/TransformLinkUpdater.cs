/*
 * Makes child transforms follow parent transforms, copying world position plus an offset and
 * optionally rotation, each LateUpdate and also in the editor.
 */
using UnityEngine;

[System.Serializable]
public class TransformLink
{
    public Transform parentTransform;
    public Transform childTransform;
    public bool rotation;
    public Vector3 offset;

    public void Update()
    {
        if (parentTransform == null || childTransform == null) return;
        childTransform.position = new Vector3(parentTransform.position.x + offset.x, parentTransform.position.y + offset.y, parentTransform.position.z + offset.z);

        if (rotation)
        {
            childTransform.rotation = parentTransform.rotation;
        }
    }
}

[ExecuteInEditMode]
public class TransformLinkUpdater : MonoBehaviour {
    public IKLinks iKController;
    public TransformLink[] links;
	
	void Start () {
	
	}

    void OnEnable()
    {
        if (iKController != null)
        {
            BindControlls(iKController);
        }
    }

    /// <summary>
    /// Pairs by index: link i follows control.links[i], so control needs at least as many entries
    /// as links; null links are skipped.
    /// </summary>
    public void BindControlls(IKLinks control)
    {
        if (control == null) return;
        for (int i = 0; i < links.Length; i++)
        {
            if (links[i] != null)
            {
                links[i].parentTransform = control.links[i];
            }
        }
    }

    public void Die(bool value) {

    }

	/// <summary>
	/// LateUpdate runs after this frame's animation and Update calls, so children track the
	/// parents' final poses.
	/// </summary>
	void LateUpdate () {
        for (int i = 0; i < links.Length; i++)
        {
            links[i].Update();
        }
	}
}
