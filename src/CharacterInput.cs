/*
 * Turns a left mouse press into a push on the required sibling character controller, ignoring
 * clicks while the game is paused or the character is already falling.
 */
using UnityEngine;

[RequireComponent(typeof(SpliteGameCharacter.CharacterController))]
public class CharacterInput : MonoBehaviour
{
    private SpliteGameCharacter.CharacterController cController;

    void Start()
    {
        cController = GetComponent<SpliteGameCharacter.CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (cController.GameParams.isPaused) return;
        if (cController.isFolling) return;

        if (Input.GetMouseButtonDown(0))
        {
            cController.PushPlayer();
        }
    }
}
