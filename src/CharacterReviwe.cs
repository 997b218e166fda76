/*
 * Swaps the character's Spine skin between the helmet skin, set on Awake, and the bare-head skin,
 * which the revive bump event applies while passing the head transform to the helmet controller's
 * Activate.
 */
using Spine.Unity;
using UnityEngine;

public class CharacterReviwe : MonoBehaviour
{
    private SkeletonRenderer skeletonRenderer;
    [SpineSkin] public string had;
    [SpineSkin] public string helmet;
    public HelmetController helmetController;
    public Transform hadTransform;

    void Awake()
    {
        skeletonRenderer = GetComponent<SkeletonRenderer>();
        AddHelmet();
    }

    void OnEnable()
    {
       SpliteGameCharacter.CharacterController.OnPlayerReviweBump += _RemoveHelmet;
    }

    void OnDisable()
    {
       SpliteGameCharacter.CharacterController.OnPlayerReviweBump -= _RemoveHelmet;
    }

    /// <summary>
    /// Matches the PlayerAction signature so it can subscribe to the static revive event; the
    /// controller argument is ignored.
    /// </summary>
    private void _RemoveHelmet(SpliteGameCharacter.CharacterController controller = null)
    {
        RemoveHelmet();
    }
    public void AddHelmet()
    {
        skeletonRenderer.skeleton.SetSkin(helmet);
        helmetController.Reset();
    }

    public void RemoveHelmet()
    {
        skeletonRenderer.skeleton.SetSkin(had);
        helmetController.Activate(hadTransform);
    }
}
