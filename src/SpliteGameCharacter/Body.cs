/*
 * Moves the body vertically by OffsetY times direction times the curve at progress; direction 1
 * and curve value 0.5 give 0.1 up.
 */
using UnityEngine;


namespace SpliteGameCharacter
{
	public class Body : MonoBehaviour
	{
		public  AnimationCurve animationCurve;
		public float direction;
		public float OffsetY = .2f;

		public void AnimateToe (float progress)
		{
			transform.localPosition = Vector3.up * direction * OffsetY * animationCurve.Evaluate (progress);
		}
	}
}
