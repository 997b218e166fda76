using UnityEngine;

namespace SpliteGameCharacter
{
    /// <summary>
    /// One carousel slot: offset is its resting position, character the skin bound to it.
    /// </summary>
    public class CharacterSelectBox : MonoBehaviour
    {
        public Vector3 offset;
        public GameObject character;
    }
}
