/*
 * Drives a physics character built from a body, two toes and a head. Each push alternates the
 * horizontal direction and stiffens one leg spring. Foot contacts relax both springs and, after a
 * warm-up count, raise footstep events. A head contact either uses up a pending revive or starts a
 * fall that later makes the toes heavy. Static events broadcast these moments to scripts such as
 * the sound and skin components, and inspector events carry the contact points. Start caches the
 * rigidbodies and calls Reset, which freezes the parts in their stored pose and deactivates the
 * object; the first PushPlayer unfreezes them and marks the game as playing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A concrete Serializable subclass, so a float-argument event can be a serialized inspector field.
/// </summary>
[Serializable]
public class FloatEvent : UnityEvent<float>
{
}

/// <summary>
/// Used by onFolling, onHadBump and onFootGrounded to pass a world contact point.
/// </summary>
[Serializable]
public class Vector3Event : UnityEvent<Vector3>
{
}

namespace SpliteGameCharacter
{
    public class CharacterController : MonoBehaviour
    {
        /// <summary>
        /// Every static event passes the controller that raised it; listeners here accept it and
        /// may ignore it.
        /// </summary>
        public delegate void PlayerAction(CharacterController controller);

        public static event PlayerAction OnPlayerDie;

        public static event PlayerAction OnPlayerFoll;

        public static event PlayerAction OnPlayerFootTouch;

        public static event PlayerAction OnPlayerFirstPush;

        public static event PlayerAction OnPlayerPush;

        public static event PlayerAction OnPlayerHadBump;

        public static event PlayerAction OnPlayerReviweBump;

        private Rigidbody2D rig;

        public GameParameters GameParams;
        public float horizontalForce;
        public float verticalForce;
        public float initialForce;
        public float forceDuration = 1f;
        public AnimationCurve forceCurve;
        [Space(10)] public Body body;
        public Toe leftToe;
        public Toe rightToe;
        public Rigidbody2D head;
        [Space(10)] public SpringJoint2D leftSpring;
        public SpringJoint2D rightSpring;
        public AudioSource audioSourceFollDown;
        [Space(10)] public float idleAnimationSpeed = 2f;
        /// <summary>
        /// How many scoring-eligible foot landings are swallowed before footstep events start
        /// firing.
        /// </summary>
        public int numberOfTouchesBeforeStart = 2;
        /// <summary>
        /// firsRun is true until the first accepted push. horisontalForceDirection flips sign on
        /// every push, so starting at 1 makes the first push go toward -x. isJumping blocks pushes
        /// until a foot lands.
        /// </summary>
        private bool firsRun = true;
        private int horisontalForceDirection = 1;
        private bool isJumping = true;
        /// <summary>
        /// A one-shot shield: the next head bump clears it and raises the revive event instead of
        /// starting a fall.
        /// </summary>
        [Header("special")] public bool reviwe;
        [Header("positions")] public Vector3 bodyPosition;
        public Vector3 leftFootPosition;
        public Vector3 rightFootPosition;
        public Vector3 headPosition;
        [Header("Events")] public UnityEvent onReset;
        public Vector3Event onFolling;
        public Vector3Event onHadBump;
        public Vector3Event onFootGrounded;
        public UnityEvent onFirstStep;
        private int tochIndex = 0;
        [HideInInspector] public bool isFolling;
        private Rigidbody2D leftToeRig;
        private Rigidbody2D rightToeRig;
        [HideInInspector] public Vector3 touchPoint;
        public Action<bool> onAnimateToIdleComplite;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened
        /// controller.
        /// </summary>
        public static CharacterController Instance;

        /// <summary>
        /// Freezes the body and both toes, then eases them back to the stored pose. It uses the
        /// right toe's current y as the vertical offset for the body. The callback is stored and
        /// invoked with true when the coroutine finishes.
        /// </summary>
        public void AnimateToIdle(Action<bool> onComplite)
        {
            onAnimateToIdleComplite = onComplite;
            leftToeRig.isKinematic = true;
            rightToeRig.isKinematic = true;
            rig.isKinematic = true;

            StartCoroutine(AnimateIdleCoroutine(rightToeRig.transform.position.y));
        }

        /// <summary>
        /// Each frame lerps from the current pose with a growing t, so the approach speeds up over
        /// time. With an idleAnimationSpeed of 2 at 60 fps, t rises about 0.033 per frame, so the
        /// loop runs about 30 frames. The head is not moved.
        /// </summary>
        private IEnumerator AnimateIdleCoroutine(float offsetY, float timeStart = 0)
        {
            while (timeStart < 1)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, bodyPosition + Vector3.up * offsetY,
                    timeStart);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, timeStart);

                leftToe.transform.localPosition =
                    Vector3.Lerp(leftToe.transform.localPosition, leftFootPosition, timeStart);
                leftToe.transform.rotation = Quaternion.Lerp(leftToe.transform.rotation, Quaternion.identity, timeStart);

                rightToe.transform.localPosition =
                    Vector3.Lerp(rightToe.transform.localPosition, rightFootPosition, timeStart);
                rightToe.transform.rotation =
                    Quaternion.Lerp(rightToe.transform.rotation, Quaternion.identity, timeStart);
                timeStart += Time.deltaTime * idleAnimationSpeed;
                yield return new WaitForEndOfFrame();
            }

            onAnimateToIdleComplite(true);
        }

        /// <summary>
        /// Returns the character to a frozen starting pose. Stopping coroutines and cancelling the
        /// pending FollDown keeps an earlier idle animation or fall timer from acting on the new
        /// round. Gravity goes back to 1 after FollDown's 5, and velocities are zeroed before
        /// bodies turn kinematic, so nothing carries over. The object is deactivated, so a caller
        /// must reactivate it before pushes are accepted.
        /// </summary>
        public void Reset(float offsetY = 0f)
        {
            StopAllCoroutines();
            CancelInvoke("FollDown");

            tochIndex = 0;
            firsRun = true;
            horisontalForceDirection = 1;
            isJumping = false;
            isFolling = false;
            head.Sleep();

            leftToeRig.gravityScale = 1f;
            rightToeRig.gravityScale = 1f;

            leftToeRig.velocity = Vector2.zero;
            rightToeRig.velocity = Vector2.zero;
            rig.velocity = Vector2.zero;
            leftToeRig.isKinematic = true;
            rightToeRig.isKinematic = true;
            rig.isKinematic = true;

            transform.localPosition = bodyPosition + Vector3.up * offsetY;
            transform.rotation = Quaternion.identity;
            leftToe.transform.localPosition = leftFootPosition;
            leftToe.transform.rotation = Quaternion.identity;

            rightToe.transform.localPosition = rightFootPosition;
            rightToe.transform.rotation = Quaternion.identity;

            head.transform.localPosition = headPosition;
            head.transform.rotation = Quaternion.identity;
            gameObject.SetActive(false);

            if (onReset != null)
            {
                onReset.Invoke();
            }
        }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Only three of the static events are cleared here; subscribers to OnPlayerFirstPush,
        /// OnPlayerPush, OnPlayerHadBump and OnPlayerReviweBump stay attached.
        /// </summary>
        void OnDestroy()
        {
            Instance = null;
            OnPlayerDie = null;
            OnPlayerFoll = null;
            OnPlayerFootTouch = null;
        }

        // Use this for initialization
        void Start()
        {
            Application.targetFrameRate = 60;

            // Must run before Reset, which reads these rigidbodies.
            rig = GetComponent<Rigidbody2D>();
            leftToeRig = leftToe.GetComponent<Rigidbody2D>();
            rightToeRig = rightToe.GetComponent<Rigidbody2D>();

            gameObject.SetActive(false);
            Reset();
        }

        IEnumerator addForce(float value = 0)
        {
            while (value < 1)
            {
                float iforce = forceCurve.Evaluate(value) * initialForce / forceDuration;
                rig.AddRelativeForce(new Vector2(iforce * horisontalForceDirection, iforce));
                value += Time.smoothDeltaTime / forceDuration;
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// Each toe's curve is driven by the body's distance to the opposite toe divided by 4, and
        /// the body's by the toe spacing divided by 10. For example, a right toe 2 units from the
        /// body gives the left toe a progress of 0.5.
        /// </summary>
        private void UpdateToes()
        {
            leftToe.AnimateToe(Vector3.Distance(transform.position, rightToe.transform.position) / 4);
            rightToe.AnimateToe(Vector3.Distance(transform.position, leftToe.transform.position) / 4);
            body.AnimateToe(Vector3.Distance(rightToe.transform.position, leftToe.transform.position) / 10);
        }

        // Update is called once per frame
        void Update()
        {
            if (GameParams.isPaused)
            {
                return;
            }

            UpdateToes();
        }

        /// <summary>
        /// Ignored while isJumping is set. The first push unfreezes the parts and applies
        /// initialForce in the body's local frame, but it leaves isJumping false, so a second push
        /// is accepted before any landing. Later pushes set isJumping, so the next one waits for
        /// FootTouch. OnPlayerPush fires for every accepted push.
        /// </summary>
        public void PushPlayer()
        {
            if (!isJumping)
            {
                // Starting from 1: the first push gives -1 and stiffens the right spring, the
                // second gives +1 and stiffens the left, and so on. FootTouch later restores both
                // springs to 1.
                horisontalForceDirection = -horisontalForceDirection;
                if (horisontalForceDirection > 0)
                {
                    leftSpring.frequency = 1.5f;
                }
                else
                {
                    rightSpring.frequency = 1.5f;
                }

                if (firsRun)
                {
                    leftToeRig.isKinematic = false;
                    rightToeRig.isKinematic = false;
                    rig.isKinematic = false;
                    GameParams.isPlaying = true;
                    onFirstStep.Invoke();

                    if (OnPlayerFirstPush != null)
                    {
                        OnPlayerFirstPush(this);
                    }

                    firsRun = false;

                    rig.AddRelativeForce(new Vector2(initialForce * horisontalForceDirection, initialForce));
                }
                else
                {
                    isJumping = true;

                    rig.AddRelativeForce(new Vector2(horizontalForce * horisontalForceDirection, verticalForce));
                }

                if (OnPlayerPush != null)
                {
                    OnPlayerPush(this);
                }
            }
        }

        /// <summary>
        /// Clears isJumping before any early return, so a landing always re-enables pushing, even
        /// before the first push or during a fall. Needs at least one contact in the collision.
        /// </summary>
        public void FootTouch(Collision2D coll)
        {
            isJumping = false;
            if (firsRun || isFolling)
            {
                return;
            }

            touchPoint = coll.contacts[0].point;
            // Restores both springs after the stiffer frequency set by the last push, warm-up
            // landings included.
            leftSpring.frequency = 1f;
            rightSpring.frequency = 1f;

            // With the default of 2, the first two landings after the first push only relax the
            // springs; the third and later ones raise OnPlayerFootTouch and onFootGrounded.
            if (tochIndex < numberOfTouchesBeforeStart)
            {
                tochIndex += 1;
                return;
            }

            if (OnPlayerFootTouch != null)
            {
                OnPlayerFootTouch(this);
            }

            if (onFootGrounded != null)
            {
                onFootGrounded.Invoke(touchPoint);
            }
        }

        /// <summary>
        /// Called on a head contact and ignored once falling. onHadBump fires even when a revive
        /// absorbs the hit. Otherwise it schedules FollDown, sets isFolling, which also stops
        /// CharacterInput, plays the fall sound and raises both fall events.
        /// </summary>
        public void SetFolling(Collision2D coll)
        {
            if (isFolling)
            {
                return;
            }

            if (onHadBump != null)
            {
                onHadBump.Invoke(coll.contacts[0].point);
            }

            if (reviwe)
            {
                reviwe = false;
                if (OnPlayerReviweBump != null)
                {
                    OnPlayerReviweBump(this);
                }

                return;
            }

            if (OnPlayerHadBump != null)
            {
                OnPlayerHadBump(this);
            }

            // Invoke looks the method up by name, so renaming FollDown breaks this call and the
            // CancelInvoke in Reset.
            Invoke("FollDown", 1f);
            isFolling = true;
            audioSourceFollDown.Play();
            if (onFolling != null)
            {
                onFolling.Invoke(coll.contacts[0].point);
            }

            if (OnPlayerFoll != null)
            {
                OnPlayerFoll(this);
            }
        }

        /// <summary>
        /// Only the toes get heavier, so the feet drop first. Reset restores both toes to 1.
        /// </summary>
        private void FollDown()
        {
            leftToeRig.gravityScale = 5f;
            rightToeRig.gravityScale = 5f;
        }

        /// <summary>
        /// The same fall path as a head bump, but without bump events, the revive check, the fall
        /// sound or onFolling.
        /// </summary>
        public void Drawn()
        {
            if (isFolling)
            {
                return;
            }

            isFolling = true;

            if (OnPlayerFoll != null)
            {
                OnPlayerFoll(this);
            }

            Invoke("FollDown", 1f);
        }
    }
}
