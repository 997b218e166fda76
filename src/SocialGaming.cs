using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Game Center / Google Play: signs the local player in, reports achievements and the leaderboard
/// score, and reads the player's best back.
/// </summary>
public class SocialGaming : MonoBehaviour
{
    public static SocialGaming Instance;
    public GameParameters gameParams;
    public string leaderboardID;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this) { Instance = null; }
    }

    void Start()
    {
        Social.localUser.Authenticate(success =>
        {
            Debug.Log("Social sign in: " + success);
            if (success && ParseController.Instance != null)
            {
                ParseController.Instance.SaveGameCenterID(Social.localUser.id);
            }
        });
    }

    public void CalculateAchivments(string id)
    {
        Social.ReportProgress(id, 100.0, success => Debug.Log("Achievement " + id + " reported: " + success));
    }

    public void ReportScore(float score)
    {
        Social.ReportScore((long)score, leaderboardID, success => Debug.Log("Score " + score + " reported: " + success));
    }

    /// <summary>
    /// Only the local player's entry counts; with no entry bestScore is left as it is.
    /// </summary>
    public void LoadScore()
    {
        Social.LoadScores(leaderboardID, scores =>
        {
            if (scores == null) { return; }
            foreach (IScore s in scores)
            {
                if (s.userID == Social.localUser.id) { gameParams.bestScore = s.value; }
            }
        });
    }
}
