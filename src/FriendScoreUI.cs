/*
 * A marker that shows a friend's first name and cached avatar at the height of their score. It
 * hides itself when no camera sees it and raises onBecomeAvailable so another friend can be shown.
 */
using UnityEngine;

public class FriendScoreUI : MonoBehaviour
{
    public delegate void FriendScoreUIAction();
    public static FriendScoreUIAction onBecomeAvailable;

    public TMPro.TextMeshPro textField;
    public SpriteRenderer avatarRenderer;

    private Transform myTransform;
    private Avatars avatars;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Caches the transform and the Avatars cache that Activate needs, so the marker must have run
    /// Start before Activate is called; it then hides itself until activated.
    /// </summary>
    void Start()
    {
        myTransform = transform;
        avatars = Avatars.Instance;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Cached avatars belong to Avatars and are shared by the markers, so only a sprite the cache
    /// doesn't hold is destroyed, with its texture, together with the marker.
    /// </summary>
    private void OnDestroy()
    {
        if (avatarRenderer.sprite != null && !avatars.avatarDictionary.ContainsValue(avatarRenderer.sprite))
        {
            Destroy(avatarRenderer.sprite.texture);
            Destroy(avatarRenderer.sprite);
        }
    }

    /// <summary>
    /// Unity calls this when the renderer is no longer seen by any camera.
    /// </summary>
    void OnBecameInvisible()
    {
        gameObject.SetActive(false);
        if (onBecomeAvailable != null)
            onBecomeAvailable();
    }

    public void Activate(SplitUserObject user)
    {
        // A marker already in use is left unchanged, so callers need an inactive one.
        if (gameObject.activeSelf) { return; }

        myTransform.position = (Vector3.up * user.score);
        textField.text = string.Format("{0} Was Here", user.firstName);
        if (!gameObject.activeSelf) { gameObject.SetActive(true); }

        Sprite sprite = null;
        if (avatars.avatarDictionary.ContainsKey(user.facebookID))
        {
            sprite = avatars.avatarDictionary[user.facebookID];
        }

        // Without a cached avatar for this ID, the previous sprite stays.
        if (sprite != null)
        {
            avatarRenderer.sprite = sprite;
        }
    }
}
