using UnityEngine;

/// <summary>
/// The player's per-car upgrades, paint, decals and add-ons, in static storage shared by every
/// instance; a car starts at level 0 with its first paint active, no decal and its add-ons'
/// balance status.
/// </summary>
public class CarsData
{
    static CarData[] Cars = new CarData[0];

    static CarData Car(int car)
    {
        if (car >= Cars.Length)
            System.Array.Resize(ref Cars, CarsSettings.Inst.CarCount);
        if (Cars[car].Progress == null)
        {
            var settings = CarsSettings.Inst.GetCar(car);
            Cars[car].Progress = new int[(int)CarPropery._Boost];
            Cars[car].Color = new PartStatus[settings.Colors.Length];
            Cars[car].Color[0] = PartStatus._Active;
            Cars[car].Decal = new PartStatus[settings.Decals];
            Cars[car].Adds = System.Array.ConvertAll(settings.Addons, addon => addon.Status);
        }
        return Cars[car];
    }

    public int CarLevel(int car, CarPropery property) => Car(car).Progress[(int)property];

    public PartStatus GetCarAddonStatus(int car, CarPropery property) => Car(car).Adds[(int)property];

    public int GetActiveColor(int car) => System.Array.IndexOf(Car(car).Color, PartStatus._Active);

    public int GetActiveDecal(int car) => System.Array.IndexOf(Car(car).Decal, PartStatus._Active);

    public PartStatus[] GetCarsSkinStatus(SkinType type, int car) => type == SkinType._Color ? Car(car).Color : Car(car).Decal;

    public int[] GetCarProgress(int car) => Car(car).Progress;

    public PartStatus[] GetAddonsStatus(int car) => Car(car).Adds;

    public void SetColorStatusFromDB(int car, PartStatus[] status, bool save)
    {
        Copy(status, Car(car).Color);
        if (save)
            new LocalDataSaver().SaveCarData(car, LocalDataSaver.CarDataType._Color);
    }

    public void SetDecalStatusFromDB(int car, PartStatus[] status) => Copy(status, Car(car).Decal);

    public void ReadFromDBCarProgress(int car, int[] progress) => Copy(progress, Car(car).Progress);

    public void SetAddonsStatusFromDB(int car, PartStatus[] status) => Copy(status, Car(car).Adds);

    /// <summary>
    /// Saved arrays longer than the balance are cut; shorter ones leave the rest unchanged.
    /// </summary>
    static void Copy<T>(T[] from, T[] to) => System.Array.Copy(from, to, Mathf.Min(from.Length, to.Length));
}
