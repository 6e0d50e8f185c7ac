using UnityEngine;

/// <summary>
/// The car balance asset, Resources/CarSettings: one entry per car.
/// </summary>
public class ScriptableCarSettings : ScriptableObject
{
    public CarSetting[] Cars;

    /// <summary>
    /// Stats at each upgrade level (brake and steering ten times larger), add-ons in CarPropery
    /// order, paints, decal count and race XP.
    /// </summary>
    [System.Serializable]
    public class CarSetting
    {
        public int[] Speed, Acceleration, Break, Steering, Health;
        public Addon[] Addons;
        public Color[] Colors;
        public int Decals;
        public int XPPerRace, XPPerNearMiss;
    }
}
