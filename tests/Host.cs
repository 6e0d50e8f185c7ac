using System;
using System.IO;
using Facebook.Unity;
using Firebase.Database;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a fresh engine, with a PlayerPrefs file of the tests' own, no Facebook account and
/// an empty online database, and loads the race scene as the example does.
/// </summary>
static class Host
{
    static Host()
    {
        RaceScene.Register();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "race-scene-tests-" + Environment.ProcessId + ".json");
    }

    public static void Fresh(TrafficGameMode mode = TrafficGameMode.OneWay)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GameSettings._TrafficType = mode;
        FacebookAccount.Reset();
        FirebaseDatabase.DefaultInstance.RootReference.SetValueAsync(null);
        Input.acceleration = Vector3.zero;
        Input.joystickNames = new string[0];
    }

    public static ControllerCar StartRace(TrafficGameMode mode = TrafficGameMode.OneWay)
    {
        Fresh(mode);
        return Load();
    }

    public static ControllerCar Load()
    {
        RaceScene.Load();
        Engine.Frame();
        Engine.Frame();
        return RaceScene.Car;
    }
}
