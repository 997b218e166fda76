/*
 * Runs a looping character carousel: a set of boxes shows the selected character in the centre box
 * and its neighbours on either side, and both the box array and the skin list wrap at their ends.
 * Activate fills the boxes and flies the centre character in. MoveLeft and MoveRight slide every
 * box one step, and cleanup then recycles whichever box ran off the edge. BuyCurrentCharacter and
 * StartGame act on the centre character. The shared isAnimating flag blocks moves and purchases
 * until each animation finishes, and StartGame or Deactivate destroy the spawned characters and
 * switch the selector off.
 */
using System.Collections;
using UnityEngine;

namespace SpliteGameCharacter {
    public class CharacterSelector : MonoBehaviour {
        #region Properties
        public GameParameters gameParams;
        public CharacterSkins charSkins;
        public AnimationCurve animationCurve;
        /// <summary>
        /// Distance between neighbouring box rest positions; each slide moves every box this far,
        /// and a box left beyond it after a slide is wrapped to the far side.
        /// </summary>
        public float offset = 9.4f;
        /// <summary>
        /// Seconds a slide takes for progress to go from 0 to 1.
        /// </summary>
        public float animationTime = 2f;

        /// <summary>
        /// Index into charSkins.characters of the character shown in the centre box.
        /// </summary>
        public int currentCaracterIndex = 0;
        /// <summary>
        /// Index into characterBoxes of the centre box; it shifts as boxes are recycled, so the
        /// centre is not a fixed array slot.
        /// </summary>
        public int currentSelectBoxIndex = 1;

        /// <summary>
        /// Input lock: while true, MoveLeft, MoveRight and BuyCurrentCharacter return at once. It
        /// starts true, so nothing moves before the first fly-in finishes.
        /// </summary>
        public bool isAnimating = true;

        /// <summary>
        /// Rig that carries the character while the FlyIn and FlyOut clips on its Animation
        /// component play.
        /// </summary>
        public IKLinks animationBox;
        public IKLinks interactiveBox; // ACTIVE CHARACTER CONTROLS
        public CharacterSelectBox[] characterBoxes;

        public CharacterEvent onCharacterDidChange;
        public GameObjectEvent onGameStartWithCharacter;

        /// <summary>
        /// Its clip length also sets how long the unlock desaturation fade lasts.
        /// </summary>
        private AudioSource openAudioSorce;
        #endregion

        /// <summary>
        /// Passing true locks carousel input and false unlocks it.
        /// </summary>
        public void ActivateMenu(bool value) {
            isAnimating = value;
        }

        void Start () {
            openAudioSorce = GetComponent<AudioSource> ();
        }

        /// <summary>
        /// Lerps each box from its stored rest offset toward offset + direction * offset, shaped by
        /// animationCurve; progress runs past 1, to 1.1, before cleanup recycles the boxes.
        /// </summary>
        private IEnumerator AnimateTransition (Vector3 direction, float progress) {

            while (progress < 1.1f) {
                for (int i = 0; i < characterBoxes.Length; ++i) {
                    var charBox = characterBoxes [i];
                    charBox.transform.localPosition = Vector3.Lerp (charBox.offset, charBox.offset + (direction * offset), animationCurve.Evaluate (progress));
                }
                // With animationTime 2, a 60 fps frame adds about 0.0083, so the loop lasts a
                // little over 2.2 seconds.
                progress += Time.deltaTime / animationTime;
                yield return 0;
            }
            cleanup ();
        }

        public void BuyCurrentCharacter () {
            // Ignored, like a swipe, while a transition, unlock or fly-in is running.
            if (isAnimating)
                return;
            gameObject.SetActive (true);
            var character =  charSkins.characters [currentCaracterIndex];
            // BindCharacterToBox reads open to choose full or zero desaturation for later spawns.
            character.open = true;
            //prymotion means we dont have to pay, still get reward
            // in this case we buy it has refere to unlock it
            if (!string.Equals (charSkins.promoCharacter, character.id)) {
                	gameParams.numberOfStars -=  character.price;					
            }
            //always set it as a current
            charSkins.currentCharacterId = character.id;

            gameParams.Save ();
            openAudioSorce.Play ();

            // Locks input until AnimateCharacterOpen finishes.
            isAnimating = true;
            StartCoroutine (AnimateCharacterOpen (
                              character.Skin.GetComponent<CharacterAnimator> ()));
        }

        /// <summary>
        /// Fades desaturation from 0 to 1 over the opening sound's length: each frame adds
        /// smoothDeltaTime divided by the clip length, so a 1.5 s clip gives a 1.5 s fade.
        /// Afterwards it pins the value at 1, stops this behaviour's coroutines and unlocks input.
        /// </summary>
        IEnumerator AnimateCharacterOpen (CharacterAnimator characterAnimator, float time = 0f) {
            while (time < 1f) {
                characterAnimator.desaturation = Mathf.Lerp (0, 1, time);
                time += Time.smoothDeltaTime / openAudioSorce.clip.length;
                yield return new WaitForEndOfFrame ();
            }
            characterAnimator.desaturation = 1;
            StopAllCoroutines ();
            isAnimating = false;
        }

        /// <summary>
        /// Hands the centre character to the gameplay controls and tears the selector down; it does
        /// not check isAnimating.
        /// </summary>
        public void StartGame () {	
            interactiveBox.gameObject.SetActive (true);
            GameObject _character = characterBoxes [NormalizedSelectBoxIndex (currentSelectBoxIndex)].character;

            charSkins.currentCharacterId = charSkins.characters [currentCaracterIndex].id;        

            // Listeners get the live instance before its rig is rebound.
            if (onGameStartWithCharacter != null)
                onGameStartWithCharacter.Invoke (_character);

            // BIND ALL THE PLAYABLE CHARACTER NODES INTO A CHARACTER CONTROLL IK LINK
            _character.GetComponent<TransformLinkUpdater> ().BindControlls (interactiveBox);
            // BURST THE DESATURTION OVER THE CHARACTER
            _character.GetComponent<CharacterAnimator> ().desaturation = 1;

            //tutorial asociate character
            if (!gameParams.tutorial && charSkins.GetCharacterById (charSkins.currentCharacterId).reviwable) {				
				interactiveBox.GetComponent<CharacterController> ().reviwe = true;
				}

            // CLEAN UP EVERY OTHER CHARACTER
            Destroy (characterBoxes [NormalizedSelectBoxIndex (currentSelectBoxIndex - 1)].character);
            Destroy (characterBoxes [NormalizedSelectBoxIndex (currentSelectBoxIndex + 1)].character);
            // Frees assets of the destroyed skins and forces a collection before the selector
            // object is disabled.
            Resources.UnloadUnusedAssets ();
            System.GC.Collect ();
            gameObject.SetActive (false); 
        }

        /// <summary>
        /// Rebinds the centre character to the animation rig and plays FlyOut; after that clip's
        /// length CleanUpSelector destroys every box's character and disables the selector.
        /// </summary>
        public void Deactivate () {
            var _characterBox = characterBoxes [NormalizedSelectBoxIndex (currentSelectBoxIndex)];
            _characterBox.character.GetComponent<TransformLinkUpdater> ().BindControlls (animationBox);

            Animation _anim = animationBox.GetComponent<Animation> ();
            _anim.Play ("FlyOut");			
            Invoke ("CleanUpSelector", _anim.GetClip ("FlyOut").length);	
        }

        public void Activate (string characterID = null) {
            gameObject.SetActive (true);
            if (string.IsNullOrEmpty (characterID)) {
                currentCaracterIndex = charSkins.GetIndexOfCharacterById (charSkins.currentCharacterId);
            } else {
                currentCaracterIndex = charSkins.GetIndexOfCharacterById (characterID);
            }
            // Example: with 5 characters, character index 0 and centre box 1, characters 0, 4 and
            // 1 go to boxes 1, 0 and 2.
            BindCharacterToBox (NormalizedCharacterIndex (currentCaracterIndex), NormalizedSelectBoxIndex (currentSelectBoxIndex), true);
            BindCharacterToBox (NormalizedCharacterIndex (currentCaracterIndex - 1), NormalizedSelectBoxIndex (currentSelectBoxIndex - 1), false);
            BindCharacterToBox (NormalizedCharacterIndex (currentCaracterIndex + 1), NormalizedSelectBoxIndex (currentSelectBoxIndex + 1), false);
            
            onCharacterDidChange.Invoke (charSkins.characters [currentCaracterIndex]);

            // Input stays locked until the fly-in has handed the centre character to its box.
            isAnimating = true;
        }

        /// <summary>
        /// Records the box's current position as its rest offset for the next slide, spawns a fresh
        /// skin instance, and sets desaturation 1 for open characters and 0 for locked ones. The
        /// animated path drives the character through the fly-in first; the other path ties it
        /// straight to the box's own IKLinks.
        /// </summary>
        void BindCharacterToBox (int charIndex, int boxIndex, bool animate = false) {
            CharacterSelectBox _characterBox = characterBoxes [boxIndex];
            _characterBox.offset = _characterBox.transform.localPosition;

            Character _character = charSkins.characters [charIndex];
            _characterBox.character = Instantiate (_character.Skin);
            CharacterAnimator _characterAnimator = _characterBox.character.GetComponent<CharacterAnimator> ();
            if (_character.open)
                _characterAnimator.desaturation = 1;
            else
                _characterAnimator.desaturation = 0;

            if (animate) {
                Animation _anim = animationBox.GetComponent<Animation> ();
                // Rewind makes FlyIn start from its beginning even if it was part-way through.
                _anim.Rewind ("FlyIn");
                _anim.Play ("FlyIn");
                StartCoroutine (WateForAnimation (_anim, _characterBox));
            } else {
                _characterBox.character.GetComponent<TransformLinkUpdater> ().BindControlls (_characterBox.GetComponent<IKLinks> ());
            }
        }

		/// <summary>
		/// Polls every 0.1 s until FlyIn is playing, binds the character to the animation rig, then
		/// schedules SetSelectController for the clip's length.
		/// </summary>
		IEnumerator WateForAnimation (Animation _anim, CharacterSelectBox _selectBox) {
			//wait until the animation has started playing
			while (!_anim.IsPlaying ("FlyIn")) {
				yield return new WaitForSeconds (0.1f);
			}
			StopCoroutine ("WateForAnimation");
			_selectBox.character.GetComponent<TransformLinkUpdater> ().BindControlls (animationBox);
			Invoke ("SetSelectController", _anim.GetClip ("FlyIn").length);
		}

        void CleanUpSelector () {
            for (int i = 0; i < characterBoxes.Length; ++i)
                Destroy (characterBoxes [i].character);

            Resources.UnloadUnusedAssets ();
            System.GC.Collect ();
            gameObject.SetActive (false); 
        }

        /// <summary>
        /// Moves the centre character from the animation rig to its box's IKLinks and unlocks
        /// input, ending the Activate sequence.
        /// </summary>
        void SetSelectController () {
            CharacterSelectBox _characterBox = characterBoxes [NormalizedSelectBoxIndex (currentSelectBoxIndex)];
            _characterBox.character.GetComponent<TransformLinkUpdater> ().BindControlls (_characterBox.GetComponent<IKLinks> ());
            isAnimating = false;
        }

        /// <summary>
        /// Wraps by one step only: -1 gives the last box and Length gives 0, while any other value
        /// is returned unchanged, so callers must pass values at most one step outside the range.
        /// </summary>
        int NormalizedSelectBoxIndex (int value) {
            if (value < 0)
                return characterBoxes.Length - 1;
            if (value == characterBoxes.Length)
                return 0;
            return value;
        }

        /// <summary>
        /// Same one-step wrap for character indices; with 5 characters, -1 becomes 4 and 5 becomes
        /// 0.
        /// </summary>
        int NormalizedCharacterIndex (int value) {
            if (value < 0)
                return charSkins.characters.Length - 1;
            if (value == charSkins.characters.Length)
                return 0;
            return value;
        }

        public void MoveRight () {
            // The flag is set before the coroutine starts, so repeated taps during a slide are
            // ignored.
            if (isAnimating)
                return;
            isAnimating = true;
            StartCoroutine (AnimateTransition (Vector3.right, 0));
        }

        public void MoveLeft () {
            if (isAnimating)
                return;
            isAnimating = true;
            StartCoroutine (AnimateTransition (-Vector3.right, 0));
        }

        // when the animation has finished, we are going to rebind the new coordinates of the boxes in order to have an inifinite array
        void cleanup () {
            CharacterSelectBox _cBox;
            for (int i = 0; i < characterBoxes.Length; ++i) {
                _cBox = characterBoxes [i];
                float flip;
                // A box beyond offset was pushed off an edge. Example, if the curve ends at 1:
                // boxes at -9.4, 0 and 9.4 with centre box 1 end a MoveRight at 0, 9.4 and 18.8.
                // Box 2 has sign +1, so both indices drop by one and the centre box becomes 0. Box
                // 2 then moves to -9.4 and receives the character left of the new centre.
                if (Mathf.Abs (_cBox.transform.localPosition.x) > offset) {
                    // The -= writes the field before normalisation, and the wrapped result is
                    // assigned back.
                    currentCaracterIndex = NormalizedCharacterIndex (currentCaracterIndex -= (int)Mathf.Sign (_cBox.transform.localPosition.x));
                    currentSelectBoxIndex = NormalizedSelectBoxIndex (currentSelectBoxIndex -= (int)Mathf.Sign (_cBox.transform.localPosition.x));
                    flip = Mathf.Sign (_cBox.transform.localPosition.x);
                    Destroy (_cBox.character);
                    _cBox.transform.localPosition = Vector3.left * flip * offset;
                    BindCharacterToBox (NormalizedCharacterIndex (currentCaracterIndex - (int)flip), NormalizedSelectBoxIndex (currentSelectBoxIndex - (int)flip));
                }
                // Every box stores where it ended up as its rest position for the next slide.
                _cBox.offset = _cBox.transform.localPosition;
            }

			// Listeners hear the new centre character once per finished slide.
			onCharacterDidChange.Invoke (charSkins.characters [currentCaracterIndex]);
		
            isAnimating = false;
        }
    }
}
