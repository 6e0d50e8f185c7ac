/*
 * Holds the player's currencies, XP and active car in static fields and writes each change through
 * a new LocalDataSaver. On load, ReadDataFromDB, InitXP and SetActiveCarFromDB fill the fields
 * without saving. InitResourcesForNewUser instead sets the starting values and saves all of them.
 * The control type is not cached; each access reads or writes PlayerPrefs.
 */
using UnityEngine;

/// <summary>
/// The player's resources, XP, active car and control type; resources and XP are saved through
/// LocalDataSaver.
/// </summary>
public static class PlayerData
{
    public const int TimeAtackPeriod = 10;
    public const int StartTimeAtackPeriod = 60;

    /// <summary>
    /// Starting amounts in GameCurrency order; their count also fixes the length of Currency.
    /// </summary>
    static readonly int[] StartResources = { 1000, 10, 3, 0 };
    static readonly float[] RoadLines = { -4.5f, -1.5f, 1.5f, 4.5f };
    static int[] Currency = new int[StartResources.Length];
    static int XP;

    public static int ActiveCar { get; private set; }
    public static int CarsCount => CarsSettings.Inst.CarCount;

    public static ControlType CurrentControlType
    {
        // With nothing saved, GetInt returns 0, so the default is the ControlType whose value is
        // 0.
        get => (ControlType)PlayerPrefs.GetInt(PlayerPrefsConst.pp_ControlType);
        set => PlayerPrefs.SetInt(PlayerPrefsConst.pp_ControlType, (int)value);
    }

    /// <summary>
    /// The x of road line 0..3, from left to right; 0 and 3 are the outer edges.
    /// </summary>
    public static float GetRoadLinePosition(int line) => RoadLines[line];

    public static int Currency_GET(GameCurrency currency) => Currency[(int)currency];

    /// <summary>
    /// Each change saves the whole currency array, not only the entry that changed.
    /// </summary>
    public static void Currency_INC(GameCurrency currency, int count)
    {
        Currency[(int)currency] += count;
        SaveCurrency();
    }

    public static void Currency_DEC(GameCurrency currency, int count)
    {
        Currency[(int)currency] -= count;
        SaveCurrency();
    }

    public static void IncXP(int xp)
    {
        XP += xp;
        new LocalDataSaver().SaveXP(XP);
    }

    public static void InitXP(int xp) => XP = xp;

    public static void InitResourcesForNewUser()
    {
        StartResources.CopyTo(Currency, 0);
        SaveCurrency();
        InitXP(0);
        // A new player starts with car 0.
        SetActiveCarFromDB(0);
        LocalDataSaver saver = new LocalDataSaver();
        saver.SaveXP(XP);
        saver.SaveActiveCar(ActiveCar);
    }

    public static void SetActiveCarFromDB(int car) => ActiveCar = car;

    public static void ReadDataFromDB(int[] data)
    {
        // A longer saved array is cut to fit, and a shorter one leaves the rest unchanged. For
        // example, a saved array of three values with four currencies keeps the fourth currency's
        // current amount.
        System.Array.Copy(data, Currency, Mathf.Min(data.Length, Currency.Length));
    }

    static void SaveCurrency()
    {
        new LocalDataSaver().SaveResurces(Currency);
    }
}
