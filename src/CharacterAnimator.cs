/*
 * Plays Spine animations for the character on track 1. It subscribes to the static fall and bump
 * events while enabled to play death or show the stars object, and exposes eyebrow open and close.
 * desaturation reads and writes a shader float on the assigned material.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class CharacterAnimator : MonoBehaviour
{

	[SpineAnimation ()]
	public string death;
	[SpineAnimation ()]
	public string ayeBrowsOpen;
	[SpineAnimation ()]
	public string ayesOpen;
	[SpineAnimation ()]
	public string ayeBrowsClose;
	[SpineAnimation ()]
	public string ayesClose;
	public GameObject stars;
	public Material characterMaterial;
	SkeletonAnimation skeletonAnimation;

	void OnEnable ()
	{
		SpliteGameCharacter.CharacterController.OnPlayerFoll += DieAnimation;
		SpliteGameCharacter.CharacterController.OnPlayerHadBump += StarsAnimation;
	}

	void OnDisable ()
	{
		// The events are static, so without unsubscribing here a disabled or destroyed animator
		// would stay referenced and keep being called.
		SpliteGameCharacter.CharacterController.OnPlayerFoll -= DieAnimation;
		SpliteGameCharacter.CharacterController.OnPlayerHadBump -= StarsAnimation;
	}

	/// <summary>
	/// Works on the characterMaterial object itself, so anything else using that same material
	/// object changes too.
	/// </summary>
	public float desaturation {
		get {
			return characterMaterial.GetFloat ("_Desaturate");
		}
		set {
			characterMaterial.SetFloat ("_Desaturate", value);
		}
	}

	void Awake ()
	{
		skeletonAnimation = GetComponent<SkeletonAnimation> ();
		desaturation = 1;
		Debug.Log (ayeBrowsClose);
		Debug.Log (ayeBrowsOpen);
	}

	public void AyeBrowAnimation (bool open)
	{
		if (open) {
			skeletonAnimation.state.SetAnimation (1, ayeBrowsOpen, false);
		} else {
			skeletonAnimation.state.SetAnimation (1, ayeBrowsClose, false);
		}
	}

	public void StarsAnimation (SpliteGameCharacter.CharacterController controller = null)
	{
		stars.SetActive (true);
	}

	public	void DieAnimation (SpliteGameCharacter.CharacterController controller = null)
	{
		
		skeletonAnimation.state.SetAnimation (1, death, false);
	}

	public void AliveAnimation (SpliteGameCharacter.GameController controller)
	{
		skeletonAnimation.state.SetAnimation (1, ayesClose, false);
		// Both clips go to track 1, and SetAnimation replaces what that track is playing, so
		// ayeBrowsClose supersedes ayesClose in the same frame.
		skeletonAnimation.state.SetAnimation (1, ayeBrowsClose, false);
	}

	void Update ()
	{
		// Keys d, o and c trigger death, eyebrows open and eyebrows close directly, bypassing the
		// game events.
		if (Input.GetKeyDown ("d")) {

			DieAnimation (null);
		}
		if (Input.GetKeyDown ("o")) {
			AyeBrowAnimation (true);

		}
		if (Input.GetKeyDown ("c")) {
			AyeBrowAnimation (false);

		}
	}
}
