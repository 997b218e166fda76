/*
 * Moves a camera toward the highest height the player has reached and decides what happens when
 * the player is lost. SetVerticalPosition only ever raises the tracked height, and LateUpdate
 * eases the camera toward that height plus the current offset. A trigger contact, or a direct
 * PlayerDie call, runs the death handling once per round: a tutorial event, a revive offer, or the
 * death events. Restet clears the one-shot flags and the height for a new round.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SpliteGameCharacter
{
    public class CameraFollow : MonoBehaviour
    {
        public delegate void OnPlayerDieAction();

        /// <summary>
        /// Static, so listeners can subscribe without holding a reference to the camera; OnDestroy
        /// clears it so subscribers do not outlive this camera.
        /// </summary>
        public static OnPlayerDieAction onPlayerDieAction;

        public GameParameters gameParams;
        public float speed;
        public Vector3 inicialPosition;
        public Vector3 playPosition;
        public Vector3 tutorialPosition;
        public Vector3 offset;
        public UnityEvent onPlayerDie;
        public UnityEvent onPlayerReviwe;
        public UnityEvent onPlayerDieTutorial;
        private bool gameOver;
        /// <summary>
        /// Highest y reached this round. It only grows through SetVerticalPosition and is reset by
        /// Restet.
        /// </summary>
        private float _posY;

        public float ortogonalSize = 4.7f;
        private bool playerDed;
        private Camera cam;
        private Transform camTransform;

        /// <summary>
        /// Chooses the play or tutorial framing. Until this is called, the offset left by Restet is
        /// inicialPosition.
        /// </summary>
        public void ChangeOffset()
        {
            if (!gameParams.tutorial)
            {
                offset = playPosition;
            }
            else
            {
                offset = tutorialPosition;
            }
        }

        void OnDestroy()
        {
            onPlayerDieAction = null;
        }

        /// <summary>
        /// Places the camera at playPosition raised by offsetY, while the offset reverts to
        /// inicialPosition, so LateUpdate then eases from the play framing toward the initial
        /// framing.
        /// </summary>
        public void Restet(float offsetY = 0f)
        {
            playerDed = false;
            gameOver = false;
            _posY = offsetY;

            offset = inicialPosition;
            transform.position = playPosition + Vector3.up * _posY;
        }

        void Awake()
        {
            cam = GetComponent<Camera>();
            camTransform = transform;
            // Dividing by the aspect fixes the visible width instead of the height. The half-width
            // is orthographicSize × aspect, which equals ortogonalSize. At 4.7 and a 0.5625
            // aspect, the size becomes about 8.36.
            cam.orthographicSize = ortogonalSize / cam.aspect;
            Application.targetFrameRate = 60;
            Restet();
        }

        void LateUpdate()
        {
            // Exponential easing: each frame covers deltaTime × speed of the remaining distance.
            // With a speed of 5 at 60 fps, that is about 8% of the distance per frame. Once the
            // factor reaches 1, Vector3.Lerp clamps and the camera snaps to the target.
            camTransform.position = Vector3.Lerp(camTransform.position,
                new Vector3(offset.x, _posY + offset.y, offset.z), Time.deltaTime * speed);
        }

        /// <summary>
        /// Ratchet: a lower value is ignored, so the camera never scrolls back down.
        /// </summary>
        public void SetVerticalPosition(Vector3 value)
        {
            if (value.y > _posY)
            {
                _posY = value.y;
            }
        }

        /// <summary>
        /// Any 2D trigger entering the camera's collider ends the round; gameOver ensures that
        /// happens only once until Restet.
        /// </summary>
        void OnTriggerEnter2D(Collider2D other)
        {
            if (gameOver)
            {
                return;
            }

            gameOver = true;
            PlayerDie();
        }

        /// <summary>
        /// Guarded by playerDed, so repeated calls from the trigger or elsewhere act once per
        /// round. It stops play first, then checks the cases in order: tutorial, then the revive
        /// offer, then plain death.
        /// </summary>
        public void PlayerDie()
        {
            if (playerDed)
            {
                return;
            }

            gameParams.isPlaying = false;
            playerDed = true;

            if (gameParams.tutorial)
            {
                if (onPlayerDieTutorial != null)
                {
                    onPlayerDieTutorial.Invoke();
                }

                return;
            }

            // A revive is offered only when it is enabled, a rewarded ad is available, the score
            // is at least 10 and the internet helper reports a connection. Otherwise both the
            // inspector event and the static delegate fire.
            if (gameParams.reviwe && Heyzap.HZIncentivizedAd.IsAvailable() && gameParams.currentScore >= 10 && Helpers.InternetIsConnected)
            {
                if (onPlayerReviwe != null)
                {
                    onPlayerReviwe.Invoke();
                }
            }
            else
            {
                if (onPlayerDie != null)
                {
                    onPlayerDie.Invoke();
                }

                if (onPlayerDieAction != null)
                {
                    onPlayerDieAction.Invoke();
                }
            }
        }
    }
}
