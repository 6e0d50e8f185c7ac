using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the friends' leaderboard.
/// </summary>
public class HUD_FBFriend : MonoBehaviour
{
    public Text labelName, labelScore;

    public void SetData(string id, string name, int score)
    {
        labelName.text = name;
        labelScore.text = score.ToString();
    }
}
