/*
 * Keeps a static Instance pointing at the live rig, so other code can call Reset to rewind both
 * fly clips and move the rig to a given height.
 */
using UnityEngine;

public class AnimationRigController : MonoBehaviour {


	Transform rigTransform;
	Animation anim;
	public static AnimationRigController Instance;
	/// <summary>
	/// Depends on Start having run first, since rigTransform and anim are only assigned there.
	/// </summary>
	public void Reset (float offsetY = 0)
	{
		anim.Rewind ("FlyIn");
		anim.Rewind ("FlyOut");
		rigTransform.position = Vector3.up * offsetY;
	}

	void Awake ()
	{
		Instance = this;
	}

	void OnDestroy ()
	{
		Instance = null;
	}
	void Start () {
		rigTransform = transform;
		anim = GetComponent<Animation> ();
		Reset ();
	}

}
