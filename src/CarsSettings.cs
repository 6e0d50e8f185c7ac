using UnityEngine;

/// <summary>
/// The car balance from the ScriptableCarSettings asset: stats per upgrade level, add-ons, paints
/// and race XP.
/// </summary>
public class CarsSettings
{
    public static CarsSettings Inst;
    ScriptableCarSettings Settings;

    public void Init(ScriptableCarSettings settings)
    {
        Settings = settings;
        Inst = this;
    }

    public int CarCount => Settings.Cars.Length;

    public ScriptableCarSettings.CarSetting GetCar(int car) => Settings.Cars[car];

    public Addon[] GetAddonsList(int car) => Settings.Cars[car].Addons;

    public Color GetColor(int colorIndex, int car) => Settings.Cars[car].Colors[colorIndex];

    /// <summary>
    /// A level past the last one reads the last.
    /// </summary>
    public int GetCarElementData(int car, CarPropery property, int level)
    {
        var c = Settings.Cars[car];
        int[] levels = property switch
        {
            CarPropery._Speed => c.Speed,
            CarPropery._Acceleration => c.Acceleration,
            CarPropery._Break => c.Break,
            CarPropery._Steering => c.Steering,
            _ => c.Health
        };
        return levels[Mathf.Clamp(level, 0, levels.Length - 1)];
    }

    /// <summary>
    /// The race's XP: the car's XP per race plus its XP per near miss for each near miss.
    /// </summary>
    public int GetXPBonus(int car, int nearMisses) => Settings.Cars[car].XPPerRace + nearMisses * Settings.Cars[car].XPPerNearMiss;
}
