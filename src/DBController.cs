using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Each player's best score per car in Firebase's Realtime Database, under users/{Facebook id}/hiscore/{car}.
/// Callers create a new instance each time, so the connection state is static.
/// </summary>
public class DBController
{
    static DatabaseReference Users;

    public bool ifDBReady()
    {
        return Users != null;
    }

    /// <summary>
    /// Once Firebase is available, lets FriendsController read the friends' scores and hands the player's
    /// stored bests to HiScore, which writes back any higher local best.
    /// </summary>
    public void Connect()
    {
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted || task.Result != DependencyStatus.Available)
            {
                Debug.LogError("Firebase is not available");
                return;
            }
            Users = FirebaseDatabase.DefaultInstance.GetReference("users");
            new FriendsController().DB_ConnectComplete = true;
            for (int c = 0; c < PlayerData.CarsCount; c++)
            {
                ReadHiScore(c, FBManager.MyID, (car, fbid, hiscore) => new HiScore().firebase_SetDBHiScore(car, hiscore));
            }
        });
    }

    /// <summary>
    /// Answers 0 when nothing is stored; no answer while not connected, for an unknown id, or when the read fails.
    /// </summary>
    public void ReadHiScore(int car, string fbid, UnityAction<int, string, int> callback)
    {
        if (!ifDBReady() || string.IsNullOrEmpty(fbid))
        {
            return;
        }
        HiScoreRef(fbid, car).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.LogError("DB read error: " + task.Exception);
                return;
            }
            DataSnapshot snapshot = task.Result;
            callback(car, fbid, snapshot.Exists ? System.Convert.ToInt32(snapshot.Value) : 0);
        });
    }

    public void SaveHiScore(int car, int score)
    {
        // Without a connection or a Facebook id the score waits: the next connection writes back a higher local best.
        if (!ifDBReady() || string.IsNullOrEmpty(FBManager.MyID))
        {
            return;
        }
        HiScoreRef(FBManager.MyID, car).SetValueAsync(score).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
            {
                Debug.LogError("DB write error: " + task.Exception);
            }
        });
    }

    public void UpdateHiScore(int car, int score)
    {
        SaveHiScore(car, score);
    }

    DatabaseReference HiScoreRef(string fbid, int car)
    {
        return Users.Child(fbid).Child("hiscore").Child(car.ToString());
    }
}
