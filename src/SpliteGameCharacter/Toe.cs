/*
 * Slides a child toe along local x by direction × toeOffsetX × the curve value at the given
 * progress; with direction 1, an offset of 0.2 and a curve value of 0.5, x becomes -0.1.
 */
using UnityEngine;

namespace SpliteGameCharacter
{
    public class Toe : MonoBehaviour
    {
        public Transform toe;
        public AnimationCurve animationCurve;
        public float direction;
        public float toeOffsetX = 0.2f;
        private bool isTouching;
        public float angle = 90f;

        void Start()
        {
        }

        public void AnimateToe(float progress)
        {
            toe.localPosition = Vector3.left * direction * toeOffsetX * animationCurve.Evaluate(progress);
        }
    }
}
