/*
 * Keeps one static friend store keyed by Facebook id and shared by every FriendsController
 * instance, holding each friend's invite status and per-car hi-scores. FBManager fills it from the
 * friend list and from invites, and the store is saved to and loaded from PlayerPrefs as JSON. Two
 * static flags, friend list read and database connected, may be set in either order; whichever
 * setter makes both true starts CheckFriendsHisCore, which reads friend hi-scores from the
 * database at most once per remote-config period. GetBestFriends merges these scores with the
 * player's own into a sorted leaderboard, and OnFriendsHiScoreUpdate tells listeners about score
 * reads and list loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class FBUser
{
    public string ID;
    public string Name, SurName;
    public FBUserStatus Status;
    /// <summary>
    /// Holds at most one entry per car id; CheckFriendsHisCore creates the list on first use, so it
    /// can be null on newly added users.
    /// </summary>
    public List<HiScoreData> HiScore;
    public FBUser()
    {
        ID = string.Empty;
        Name = string.Empty;
        SurName = string.Empty;
    }
    [Serializable]
    public struct HiScoreData
    {
        public int carid;
        public int hiscore;
    }
}

/// <summary>
/// Flat leaderboard row built by GetBestFriends for display.
/// </summary>
public class FinalFBHiScoreUsers
{
    public string id;
    public string name, surname;
    public int Score;
    public FinalFBHiScoreUsers(string _id, string _name, string _surname, int _score)
    {
        id = _id;
        name = _name;
        surname = _surname;
        Score = _score;
    }
}

public class FriendsController
{
    /// <summary>
    /// Raised with a car id after a friend's score is stored, or with -1 after the saved list is
    /// loaded.
    /// </summary>
    public static UnityAction<int> OnFriendsHiScoreUpdate;

    /// <summary>
    /// Static so every instance works on the same data; the first constructor call creates it.
    /// </summary>
    static Dictionary<string, FBUser> FriendsList;

    public FriendsController()
    {
        if (FriendsList == null)
        {
            FriendsList = new Dictionary<string, FBUser>();
        }
    }

    #region Friends Progress Read

    static bool _friensListReaded;
    /// <summary>
    /// Setting this true again while connected runs the check again; the time period inside
    /// CheckFriendsHisCore limits the actual reads.
    /// </summary>
    public bool FB_ReadFreindListComplete
    {
        get => _friensListReaded;
        set
        {
            _friensListReaded = value;
            if (_friensListReaded && _DBConnected)
            {
                CheckFriendsHisCore();
            }
        }
    }

    static bool _DBConnected;
    public bool DB_ConnectComplete
    {
        get => _DBConnected;
        set
        {
            _DBConnected = value;
            if (_friensListReaded && _DBConnected)
            {
                CheckFriendsHisCore();
            }
        }
    }

    /// <summary>
    /// An invited friend who appears in the Facebook friend list moves from _InviteSended to
    /// _InviteAccepted, and unknown ids become _Installed; in every case the names take the latest
    /// values.
    /// </summary>
    public void AddUserFromFB(string id, string firstName, string LastName)
    {
        FBUser user;
        if (FriendsList.TryGetValue(id, out user))
        {
            if (user.Status == FBUserStatus._InviteSended)
                user.Status = FBUserStatus._InviteAccepted;
        }
        else
        {
            user = new FBUser();
            user.ID = id;
            user.Status = FBUserStatus._Installed;
        }
        user.Name = firstName;
        user.SurName = LastName;
        FriendsList[id] = user;
    }

    private void CheckFriendsHisCore()
    {
        DateTime s_dateTime;
        // The period is in minutes and is added to the last stored update time.
        int UpdatePeriod = Firebase_RemoteConfig.GetUpdateHiScorePeriod;
        Debug.Log("DEBUG MODE UPDATE PERIOD" + UpdatePeriod);
        if (PlayerPrefs.HasKey(PlayerPrefsConst.pp_FacebookFriends_LastUpdate))
        {
            long temp = Convert.ToInt64(PlayerPrefs.GetString(PlayerPrefsConst.pp_FacebookFriends_LastUpdate));
            Debug.Log("LAST UPDATE DATA" + DateTime.FromBinary(temp));
            s_dateTime = DateTime.FromBinary(temp).AddMinutes(UpdatePeriod);
        }
        else
        {
            // With no stored update time, the next-update time is set in the past, so the first
            // check always reads.
            s_dateTime = DateTime.Now.AddMinutes(-5);
        }
        Debug.Log("NEXT UPDATE DATA" + s_dateTime);
        // For example, with a last update at 10:00 and a 60-minute period, a check at 10:30 does
        // nothing and one at 11:05 reads.
        if (DateTime.Now > s_dateTime)
        {
            Debug.Log("DEBUG MODE READ DATA");
            DBController db = new DBController();
            if (!db.ifDBReady())
            {
                return;
            }
            for (int c = 0; c < PlayerData.CarsCount; c++)
            {
                // A copy for each iteration, because the for variable c is shared across
                // iterations and the asynchronous callback would otherwise see its final value.
                int carID = c;
                foreach (var user in FriendsList.Values)
                {
                    if (user.HiScore == null)
                    {
                        user.HiScore = new List<FBUser.HiScoreData>();
                    }
                    bool userPresent = user.HiScore.Exists(s => s.carid == carID);
                    FBUser.HiScoreData carScore = new FBUser.HiScoreData();
                    int currentIndex = 0;
                    if (userPresent)
                    {
                        carScore = user.HiScore.Where(s => s.carid == carID).First();
                        currentIndex = user.HiScore.FindIndex(s => s.carid == carID);
                    }
                    if (!userPresent || (userPresent && s_dateTime < DateTime.Now))
                    {
                        // The callback may run after the loop ends; it finds the user by the
                        // returned fbid and uses the currentIndex captured for that user and car.
                        db.ReadHiScore(carID, user.ID, (int index, string fbid, int hiscore) =>
                        {
                            // A score of zero or less is not stored, so a friend with no score for
                            // a car gets no entry and stays off that car's leaderboard.
                            if (hiscore > 0)
                            {
                                if (!userPresent)
                                {
                                    carScore.carid = carID;
                                    carScore.hiscore = hiscore;
                                    FriendsList[fbid].HiScore.Add(carScore);
                                }
                                else
                                {
                                    carScore.hiscore = hiscore;
                                    FriendsList[fbid].HiScore[currentIndex] = carScore;
                                }
                                SaveLocalFriendList();
                                if (OnFriendsHiScoreUpdate != null)
                                {
                                    OnFriendsHiScoreUpdate(carID);
                                }
                            }
                        });
                    }
                }
            }
            // The update time is saved when the reads are sent, not when they finish, so the
            // period counts from the requests.
            PlayerPrefs.SetString(PlayerPrefsConst.pp_FacebookFriends_LastUpdate, DateTime.Now.ToBinary().ToString());
        }
    }
    #endregion
    /// <summary>
    /// Includes only friends with a score for carID, always adds the player even with a score of 0,
    /// and sorts highest first; OrderByDescending is stable, so ties keep store order.
    /// </summary>
    public List<FinalFBHiScoreUsers> GetBestFriends(int carID)
    {
        List<FinalFBHiScoreUsers> users = new List<FinalFBHiScoreUsers>();
        foreach (var user in FriendsList.Values)
        {
            var car = user.HiScore != null && user.HiScore.Exists(s => s.carid == carID);
            if (car)
            {
                var currentIndex = user.HiScore.FindIndex(c => c.carid == carID);
                users.Add(new FinalFBHiScoreUsers(user.ID, user.Name, user.SurName, user.HiScore[currentIndex].hiscore));
            }
        }
        users.Add(new FinalFBHiScoreUsers(FBManager.MyID, FBManager.MyName, FBManager.MyLastName, new HiScore().GetCarHiScore(carID)));
        return users.OrderByDescending(x => x.Score).ToList();
    }

    #region Send/Recieve
    /// <summary>
    /// Returns true only for ids not yet in the store, and known ids keep their status; SendRequest
    /// counts new users this way.
    /// </summary>
    public bool InviteSended(string fb_id)
    {
        bool newUser = false;

        FBUser user;
        if (!FriendsList.TryGetValue(fb_id, out user))
        {
            Debug.Log("New user invited: " + fb_id);
            user = new FBUser();
            user.ID = fb_id;
            user.Status = FBUserStatus._InviteSended;
            FriendsList[user.ID] = user;
            newUser = true;
        }
        return newUser;
    }
    #endregion

    #region Save/Read
    /// <summary>
    /// Writes the whole store as JSON under one PlayerPrefs key through the FB_FriendLisToSave
    /// wrapper, since JsonUtility cannot serialise a Dictionary.
    /// </summary>
    public void SaveLocalFriendList()
    {
        FB_FriendLisToSave s_friends;
        s_friends = new FB_FriendLisToSave();
        s_friends.friends = FriendsList.Values.ToList();
        var saveFL = JsonUtility.ToJson(s_friends);
        PlayerPrefs.SetString(PlayerPrefsConst.pp_FacebookFriends, saveFL);
    }
    public void ReadLocalFriendsList()
    {
        if (!PlayerPrefs.HasKey(PlayerPrefsConst.pp_FacebookFriends))
        {
            return;
        }
        var _jsonFLoad = PlayerPrefs.GetString(PlayerPrefsConst.pp_FacebookFriends);
        FB_FriendLisToSave s_friends = JsonUtility.FromJson<FB_FriendLisToSave>(_jsonFLoad);
        // Clear replaces the in-memory store with the saved one, dropping any entries added since
        // the last save.
        FriendsList.Clear();
        foreach (var user in s_friends.friends)
        {
            FriendsList[user.ID] = user;    
        }
        Debug.Log("============== Read local user hi score OK!");
        if (OnFriendsHiScoreUpdate != null)
        {
            OnFriendsHiScoreUpdate(-1);
        }
    }
    #endregion
}
