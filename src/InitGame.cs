using UnityEngine;

/// <summary>
/// The race scene's start, beside InitPlayerCar: loads the saved progress before the scripts that read
/// PlayerData, and sets the online services going. Runs each time the scene loads.
/// </summary>
public class InitGame : MonoBehaviour
{
    void Awake()
    {
        new LocalDataSaver().ReadAllData();
        new FBManager().InitFB(() => Debug.Log("Facebook session restored"), () => Debug.Log("No Facebook session"));
        new DBController().Connect();
        Social.localUser.Authenticate(success => Debug.Log(success ? "Play Games signed in" : "Play Games sign-in failed"));
    }
}
