using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Play Games achievements; while nobody is signed in Play Games refuses them and nothing is kept.
/// </summary>
public class GPSAchievements
{
    public void SetAchievements(string id)
    {
        Social.ReportProgress(id, 100.0, success => OnReported(id, success));
    }

    /// <summary>
    /// Adds steps to an incremental achievement, which unlocks when its steps reach the total set in Play Games.
    /// </summary>
    public void SetAchievementsInc(string id, int steps)
    {
        PlayGamesPlatform.Instance.IncrementAchievement(id, steps, success => OnReported(id, success));
    }

    void OnReported(string id, bool success)
    {
        if (!success)
        {
            Debug.LogWarning("Achievement not reported: " + id);
        }
    }
}
