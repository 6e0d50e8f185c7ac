/*
 * Fills up to five HUD rows with the active car's leaderboard of friends plus the player. It
 * refreshes when friend hi-scores change, when the player's hi-score is set, or when the car
 * changes. Handlers are attached in OnEnable and removed in OnDisable, so a disabled panel gets no
 * updates.
 */
using UnityEngine;

public class FriendsConroller_UI : MonoBehaviour
{
    private const int max_visible_user = 5;

    public HUD_FBFriend[] FriendsList;
    private FriendsController Friends;

    private void OnEnable()
    {
        FriendsController.OnFriendsHiScoreUpdate += UpdateDate;
        EventManager.AddListener(GameEvent._SetHiScore, SetScore);
        EventManager.AddListener<int>(GameEvent._ChangeCar, UpdateDate);
    }
    private void OnDisable()
    {
        FriendsController.OnFriendsHiScoreUpdate -= UpdateDate;
        EventManager.RemoveListener(GameEvent._SetHiScore, SetScore);
        EventManager.RemoveListener<int>(GameEvent._ChangeCar, UpdateDate);
    }
    private void SetScore()
    {
        UpdateDate(PlayerData.ActiveCar);
    }
    /// <summary>
    /// Hides every row first, then shows rows one by one from the highest score down, so rows left
    /// over from a longer earlier list stay hidden. FriendsList needs at least five entries
    /// whenever five users are available, since index reaches 4.
    /// </summary>
    private void UpdateDate(int carID)
    {
        if (Friends == null)
        {
            Friends = new FriendsController();
        }
        var bestFriends = Friends.GetBestFriends(PlayerData.ActiveCar);
        for (int i = 0; i < FriendsList.Length; i++)
        {
            FriendsList[i].gameObject.SetActive(false);
        }
        int index = 0;
        bool isMe = false;
        foreach (var user in bestFriends)
        {
            // Once the player's own entry has been seen, isMe stays true, so a later friend may
            // then take the last row.
            isMe = isMe || (user.id == FBManager.MyID);
            // While the player is not shown yet, the last visible row is kept for the player, so a
            // player ranked below it still shows up; with 5 rows, 4 friends plus the player.
            if (index == max_visible_user-1 && !isMe)
            {
                continue;
            }
            FriendsList[index].SetData(user.id, user.name +"\t"+ user.surname, user.Score);
            FriendsList[index].gameObject.SetActive(true);
            index++;
            if (index >= max_visible_user)
                break;
        }
    }
}
