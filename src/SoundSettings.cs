using UnityEngine;

/// <summary>
/// Sound and vibration switches, kept in PlayerPrefs and on by default.
/// </summary>
public static class SoundSettings
{
    const string pp_Sound = "SoundOn";
    const string pp_Vibro = "VibroOn";

    public static bool Sound
    {
        get { return PlayerPrefs.GetInt(pp_Sound, 1) == 1; }
        set { PlayerPrefs.SetInt(pp_Sound, value ? 1 : 0); }
    }

    public static bool Vibro
    {
        get { return PlayerPrefs.GetInt(pp_Vibro, 1) == 1; }
        set { PlayerPrefs.SetInt(pp_Vibro, value ? 1 : 0); }
    }
}
