using System.Collections.Generic;
using UnityEngine;
using CharacterController = SpliteGameCharacter.CharacterController;

/// <summary>
/// Puts the friends (sorted by ascending score) on free FriendScoreUI markers, one after another,
/// and counts the friends passed in a run.
/// </summary>
public class FriendScoreUIManager : MonoBehaviour
{
    public delegate void FriendPassAction(FriendScoreUIManager manager);
    public static event FriendPassAction onFriendPass;

    public SocialDatabase socialDatabase;
    public FriendScoreUI[] markers;
    public int friendPassd;

    private SplitUserObject[] friends;
    private int nextFriend;
    private HashSet<string> passed = new HashSet<string>();
    // Only markers this manager activated are hidden by it: those have run their Start.
    private HashSet<FriendScoreUI> used = new HashSet<FriendScoreUI>();

    void OnEnable()
    {
        CharacterController.OnPlayerFootTouch += PlayerFootTouch;
        FriendScoreUI.onBecomeAvailable += PlaceFriends;
    }

    void OnDisable()
    {
        CharacterController.OnPlayerFootTouch -= PlayerFootTouch;
        FriendScoreUI.onBecomeAvailable -= PlaceFriends;
    }

    /// <summary>
    /// friendArray is filled by a background task, so it is picked up here. A new array waits until
    /// its avatars have been asked for, so the first markers show them.
    /// </summary>
    void Update()
    {
        SplitUserObject[] array = socialDatabase.friendArray;
        if (array == friends) { return; }
        if (array != null && Avatars.Instance != null && Avatars.Instance.links.Length != array.Length) { return; }
        friends = array;
        nextFriend = 0;
        HideMarkers();
        PlaceFriends();
    }

    /// <summary>
    /// Starts a new run; the friends are placed again from the first at the next Update.
    /// </summary>
    public void Reset()
    {
        friendPassd = 0;
        passed.Clear();
        friends = null;
        nextFriend = 0;
        HideMarkers();
    }

    void HideMarkers()
    {
        foreach (FriendScoreUI marker in used)
        {
            if (marker != null && marker.gameObject.activeSelf) { marker.gameObject.SetActive(false); }
        }
    }

    /// <summary>
    /// Friends already passed in this run are skipped.
    /// </summary>
    void PlaceFriends()
    {
        if (friends == null || markers == null) { return; }
        foreach (FriendScoreUI marker in markers)
        {
            if (marker == null || marker.gameObject.activeSelf) { continue; }
            while (nextFriend < friends.Length && passed.Contains(friends[nextFriend].ObjectId)) { nextFriend++; }
            if (nextFriend >= friends.Length) { return; }
            marker.Activate(friends[nextFriend++]);
            used.Add(marker);
        }
    }

    /// <summary>
    /// A friend counts once per run, on the first counted step above the friend's score.
    /// </summary>
    void PlayerFootTouch(CharacterController controller)
    {
        if (friends == null) { return; }
        bool changed = false;
        foreach (SplitUserObject friend in friends)
        {
            if (controller.touchPoint.y > friend.score && passed.Add(friend.ObjectId))
            {
                friendPassd++;
                changed = true;
            }
        }
        if (changed && onFriendPass != null) { onFriendPass(this); }
    }
}
