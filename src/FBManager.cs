/*
 * Connects the game to the Facebook SDK: it initialises and logs in, keeps the player's id and
 * names in static fields and PlayerPrefs, and loads the friend list into the shared
 * FriendsController store. FBAuth and InitFB both call FB.Init first. FBAuth then goes on to
 * FBLogin, which asks for read permissions when there is no session. InitFB only reports whether a
 * session is already open. After a successful login, GetLocalUserData and ReadFriendsList run as
 * separate asynchronous API calls, and the friend-list callback sets FB_ReadFreindListComplete to
 * true even when the read failed. SendRequest and AddHeart send app invites and count recipients
 * not seen before.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FBManager
{
    /// <summary>
    /// Static, so every FBManager instance shares one identity; the constructor reloads these from
    /// PlayerPrefs, and login and the /me call overwrite and persist them.
    /// </summary>
    public static string MyID;
    public static string MyName;
    public static string MyLastName;

    #region Init

    /// <summary>
    /// Restores the identity saved by earlier sessions; PlayerPrefs.GetString returns an empty
    /// string for a missing key, so on a first run all three are empty.
    /// </summary>
    public FBManager()
    {
        MyID = PlayerPrefs.GetString(PlayerPrefsConst.pp_FB_ID);
        MyName = PlayerPrefs.GetString(PlayerPrefsConst.pp_FB_NAME);
        MyLastName = PlayerPrefs.GetString(PlayerPrefsConst.pp_FB_LAST_NAME);
    }

    /// <summary>
    /// Calls FB.Init only when the SDK is not initialised yet, since the login calls need an
    /// initialised SDK; either path ends in FBLogin, which may show the login dialog.
    /// </summary>
    public void FBAuth(UnityAction _OnSuccess, UnityAction _onError)
    {
        if (!FB.IsInitialized)
        {
            FB.Init(() =>
            {
                FBLogin(_OnSuccess, _onError);
            }, OnHideUnity);
        }
        else
        {
            FBLogin(_OnSuccess, _onError);
        }
    }

    /// <summary>
    /// Loads the saved friend list before FB.Init, so cached friends and their scores are present
    /// even when the player is not logged in. Unlike FBAuth, this never asks the player to log in:
    /// with no session it just calls _onError.
    /// </summary>
    public void InitFB(UnityAction _OnSuccess, UnityAction _onError)
    {
        FriendsController users = new FriendsController();
        users.ReadLocalFriendsList();
        FB.Init(() =>
        {
            //Logined
            FB.ActivateApp();
            if (FB.IsLoggedIn)
            {
                _OnSuccess();
                Debug.Log("FB LOGINEN");
                // User data and the friend list arrive asynchronously after _OnSuccess has already
                // run, so the success callback cannot rely on fresh names or friends.
                GetLocalUserData();
                ReadFriendsList(OnFriendListRecieved);
            }
            else
            {
                Debug.Log("FB NOT LOGINEN");
                _onError();
            }
        }, OnHideUnity);
    }
    #endregion

    /// <summary>
    /// Marks the friend list as read whatever Status is, so a failed read still lets the friends'
    /// hi-score refresh start once the database is connected; the new FriendsController only works
    /// on shared static state.
    /// </summary>
    private void OnFriendListRecieved(bool Status)
    {
        if (Status)
        {
            Debug.Log("Friends list read ok");
        }
        else
        {
            Debug.LogError("Friends list Error");
        }
        FriendsController users = new FriendsController();
        users.FB_ReadFreindListComplete = true;
    }
    /// <summary>
    /// Passed to FB.Init as the hide-Unity callback; both branches are empty, so hiding or showing
    /// the game has no effect here.
    /// </summary>
    private void OnHideUnity(bool isGameShow)
    {
        if (isGameShow)
        {

        }
        else
        {

        }
    }

    /// <summary>
    /// Uses an open session directly; otherwise asks for public_profile, email and user_friends,
    /// and counts the login as good only when the SDK reports a session with no cancellation and no
    /// error.
    /// </summary>
    private void FBLogin(UnityAction _OnSuccess, UnityAction _onError)
    {
        Debug.Log("INIT FB");
        FB.ActivateApp();
        if (FB.IsLoggedIn)
        {
            Debug.Log("Logined");
            _OnSuccess();
            ReadFriendsList(OnFriendListRecieved);
            GetLocalUserData();
        }
        else
        {
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            Debug.Log("Try Login");
            FB.LogInWithReadPermissions(perms, result =>
            {
                if (FB.IsLoggedIn && (!result.Cancelled) && result.Error == null)
                {
                    IDictionary<string, object> resultData = result.ResultDictionary;
                    // The user_id from the login result is stored at once; GetLocalUserData later
                    // overwrites it with the id from /me when that field is present.
                    if (resultData.ContainsKey("user_id"))
                    {
                        MyID = resultData["user_id"].ToString();
                        PlayerPrefs.SetString(PlayerPrefsConst.pp_FB_ID, MyID);
                    }
                    GetLocalUserData();
                    ReadFriendsList(OnFriendListRecieved);
                    _OnSuccess();
                    Debug.Log("Login Succesed");
                }
                else
                {
                    Debug.Log("Login Error");
                    _onError();
                }
            });
        }
    }
    private void OnIconRecieve(Sprite icon)
    {
        Debug.Log("Recieve ICON");
    }
    /// <summary>
    /// Reads first and last name from the Graph API /me endpoint; each field is stored and
    /// persisted only when present, so a missing field keeps its cached value.
    /// </summary>
    private void GetLocalUserData()
    {
        FB.API("/me?fields=first_name,last_name", HttpMethod.GET, userdata =>
        {
            if (userdata.Error != null)
            {
                Debug.LogError("FB ERROR on user data recieve");
            }
            else
            {
                var player = Json.Deserialize(userdata.RawResult) as Dictionary<string, object>;
                if (player.ContainsKey("id"))
                {
                    MyID = player["id"].ToString();
                    PlayerPrefs.SetString(PlayerPrefsConst.pp_FB_ID, MyID);
                }

                if (player.ContainsKey("first_name"))
                {
                    MyName = player["first_name"].ToString();
                    PlayerPrefs.SetString(PlayerPrefsConst.pp_FB_NAME, MyName);
                }

                if (player.ContainsKey("last_name"))
                {
                    MyLastName = player["last_name"].ToString();
                    PlayerPrefs.SetString(PlayerPrefsConst.pp_FB_LAST_NAME, MyLastName);
                }
            }
        });
    }

    /// <summary>
    /// Clears the shared read-complete flag before fetching; when OnFriendListRecieved is the
    /// callback, the flag is set again whether the fetch succeeds or fails.
    /// </summary>
    public void ReadFriendsList(UnityAction<bool> _Callback, int limit = -1)
    {
        FriendsController users = new FriendsController();
        users.FB_ReadFreindListComplete = false;
        if (!FB.IsInitialized || !FB.IsLoggedIn)
        {
            Debug.Log(" Please Init FB first");
            _Callback(false);
            return;
        }
        // Reloads the saved list first, so AddUserFromFB merges fresh names into stored records
        // and keeps their statuses and hi-scores.
        users.ReadLocalFriendsList();
        FB.API("/me?fields=friends.fields(id,first_name,last_name)", HttpMethod.GET, result =>
        {
            if (result.Error != null)
            {
                Debug.Log(result.Error.ToString());
                _Callback(false);
            }
            else
            {
                var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                object friendObj;
                List<object> friendList = new List<object>();
                // Without a friends key, nothing is added, but the list is still saved and the
                // callback gets true.
                if (dictionary.TryGetValue("friends", out friendObj))
                {
                    friendList = (List<object>)((Dictionary<string, object>)friendObj)["data"];
                    if (friendList.Count > 0)
                    {
                        for (int i = 0; i < friendList.Count; i++)
                        {
                            var friend = (Dictionary<string, object>)friendList[i];
                            users.AddUserFromFB((string)friend["id"], (string)friend["first_name"], (string)friend["last_name"]);
                        }
                    }
                }
                users.SaveLocalFriendList();
                _Callback(true);
            }
        });
    }

    public void AddHeart(UnityAction<int> OnSucces, UnityAction OnError)
    {
        // Sends the invite dialog to all friends (AllUser defaults to true) and passes on the
        // number of recipients not yet in the friend store; only a nonzero count advances the
        // achievement, and by that amount.
        SendRequest("Let's burn the asphalt!", "Rocket Carz Racing", (int all, int newuser) =>
        {
            Debug.Log($"All Request: {all} New User: {newuser}");
            if (newuser != 0)
            {
                GPSAchievements gps = new GPSAchievements();
                gps.SetAchievementsInc("YOUR_FB_FRIENDS_ACHIEVEMENT_ID", newuser);
            }
            else
            {
                Debug.LogWarning("\tNO\tNEW!!!!\tUSER ADDED");
            }
            OnSucces(newuser);
        }, OnError);
    }

    /// <summary>
    /// With AllUser false, the dialog is limited to the app_non_users filter; with true, no filter
    /// is passed. A cancelled dialog is reported as success with (0, 0).
    /// </summary>
    public void SendRequest(string Msg, string PopUpTitle, UnityAction<int, int> OnSuccess, UnityAction OnError, bool AllUser = true)
    {
        if (!FB.IsInitialized)
        {
            Debug.Log(" Please Init FB first");
            OnError();
            return;
        }
        List<object> filters = new List<object>() { "app_non_users" }; // send to all user that not installed app
        FB.AppRequest(
            Msg,
            null,
            AllUser ? null : filters,
            null,
            null,
            null,
            PopUpTitle,
            result =>
            {
                if (result.Error != null)
                {
                    OnError();
                }
                else
                {
                    var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                    if (dictionary.ContainsKey("cancelled"))
                    {
                        OnSuccess(0, 0);
                    }
                    else
                    {
                        string to = string.Empty;
                        int newUsers = 0;
                        int totalReq = 0;
                        FriendsController users = new FriendsController();
                        if (Utilities.TryGetValue(dictionary, "to", out to))
                        {
                            // The to value is a comma-separated id list: for "a,b,c" where only b
                            // is already stored, totalReq is 3 and newUsers is 2, because
                            // InviteSended adds a and c as _InviteSended.
                            string[] selectedFriends = to.Split(',');
                            totalReq = selectedFriends.Length;
                            for (int i = 0; i < selectedFriends.Length; i++)
                            {
                                if (users.InviteSended(selectedFriends[i]))
                                {
                                    newUsers++;
                                }
                            }
                        }
                        // The friend list is saved only when an invite added a record, since
                        // nothing else in it changed.
                        if (newUsers > 0)
                        {
                            users.SaveLocalFriendList();
                        }
                        OnSuccess(totalReq, newUsers);
                    }
                }
            }
        );
    }
}
