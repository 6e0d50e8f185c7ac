using System.Collections.Generic;
using Firebase.RemoteConfig;

/// <summary>
/// Values tuned from the Firebase console; each one answers its in-app default until a fetched value is active.
/// </summary>
public static class Firebase_RemoteConfig
{
    const string key_UpdateHiScorePeriod = "update_hiscore_period";

    static bool defaultsSet;

    /// <summary>
    /// Minutes between two reads of the friends' best scores.
    /// </summary>
    public static int GetUpdateHiScorePeriod
    {
        get
        {
            SetDefaults();
            return (int)FirebaseRemoteConfig.DefaultInstance.GetValue(key_UpdateHiScorePeriod).LongValue;
        }
    }

    static void SetDefaults()
    {
        if (defaultsSet)
        {
            return;
        }
        defaultsSet = true;
        FirebaseRemoteConfig.DefaultInstance.SetDefaultsAsync(new Dictionary<string, object>
        {
            { key_UpdateHiScorePeriod, 60 }
        });
    }
}
