/*
 * Checks that resources, XP, car upgrades, paint, decals, addons, high scores and race totals are
 * loaded from PlayerPrefs, applied to the race car and written back as they change. Race resets
 * saved data, can seed a returning player with an active car, XP 120 and resources 2500:7:1:40,
 * stores extra key-value pairs, then loads the game and returns the car. Several tests zero the
 * data in memory and call ReadAllData to show that values really come back from PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    /// <summary>
    /// Order matches the colon-separated fields of UD_Resources, as the starting-resources test
    /// shows.
    /// </summary>
    static readonly GameCurrency[] Currencies = { GameCurrency.Coins, GameCurrency.Gold, GameCurrency.Heart, GameCurrency.Score };

    /// <summary>
    /// An activeCar below zero leaves the player new. saved is read as key, value pairs, and the i
    /// + 1 bound skips a trailing key without a value.
    /// </summary>
    static ControllerCar Race(int activeCar = -1, params string[] saved)
    {
        Host.Fresh();
        if (activeCar >= 0)
        {
            PlayerPrefs.SetInt("UD_ActiveCar", activeCar);
            PlayerPrefs.SetInt("UD_XP", 120);
            PlayerPrefs.SetString("UD_Resources", "2500:7:1:40");
        }
        for (int i = 0; i + 1 < saved.Length; i += 2) PlayerPrefs.SetString(saved[i], saved[i + 1]);
        return Host.Load();
    }

    /// <summary>
    /// Snapshot of one car's color and decal status, upgrade levels and addon status as plain int
    /// arrays, so two snapshots compare by value.
    /// </summary>
    static int[][] CarArrays(CarsData cars, int car) => new[]
    {
        cars.GetCarsSkinStatus(SkinType._Color, car).Select(s => (int)s).ToArray(),
        cars.GetCarsSkinStatus(SkinType._Decal, car).Select(s => (int)s).ToArray(),
        cars.GetCarProgress(car).ToArray(),
        cars.GetAddonsStatus(car).Select(s => (int)s).ToArray()
    };

    [Fact]
    public void ANewPlayerGetsTheStartingResourcesAndTheyAreSaved()
    {
        Host.Fresh();
        // Zeroing resources in memory first shows that the 1000 coins, 10 gold and 3 hearts come
        // from starting a new player and are saved in that order.
        PlayerData.ReadDataFromDB(new int[4]);
        var car = Race();

        Assert.Equal("Car0", car.name);
        Assert.Equal(new[] { 1000, 10, 3, 0 }, Currencies.Select(PlayerData.Currency_GET));
        Assert.Equal("1000:10:3:0", PlayerPrefs.GetString("UD_Resources"));
        Assert.True(PlayerPrefs.HasKey("UD_XP") && PlayerPrefs.HasKey("UD_ActiveCar"));
    }

    [Fact]
    public void AReturningPlayersSavedProgressIsReadBackAndSavedAgainAsItChanges()
    {
        var car = Race(1, "UD_car1_Upgrades", "2:1:3:0:4", "UD_car1_Color", "1:2:1", "UD_car1_Decals", "1:1:2",
            "UD_car1_Addons", "0:0:1:0:0:2:1", "HI_SCORE_USER", "10:300:20", "HI_SCORE_MODE", "0;150;1;90;2;0;3;0");
        var cars = new CarsData();
        var hiScore = new HiScore();

        Assert.Equal("Car1", car.name);
        Assert.Equal(new[] { 2500, 7, 1, 40 }, Currencies.Select(PlayerData.Currency_GET));
        Assert.Equal(new[] { 2, 1, 3, 0, 4 }, cars.GetCarProgress(1));
        Assert.Equal((1, 2), (cars.GetActiveColor(1), cars.GetActiveDecal(1)));
        // The saved addon codes read 0 as default, 1 as available and 2 as active.
        Assert.Equal(new[] { PartStatus._Default, PartStatus._Default, PartStatus._Available, PartStatus._Default,
            PartStatus._Default, PartStatus._Active, PartStatus._Available }, cars.GetAddonsStatus(1));
        Assert.Equal((300, 150, 90), (hiScore.GetCarHiScore(1), hiScore.GetModeHiScore(TrafficGameMode.OneWay),
            hiScore.GetModeHiScore(TrafficGameMode.TwoWay)));

        // XP 120 + 5 = 125 and coins 2500 + 100 = 2600 are saved at once, and the raised first
        // upgrade is saved explicitly. Memory is then zeroed and reread to prove all three come
        // from PlayerPrefs.
        PlayerData.IncXP(5);
        PlayerData.Currency_INC(GameCurrency.Coins, 100);
        cars.GetCarProgress(1)[0] = 3;
        new LocalDataSaver().SaveCarData(1, LocalDataSaver.CarDataType._Upgrades);
        PlayerData.ReadDataFromDB(new int[4]);
        cars.ReadFromDBCarProgress(1, new int[5]);
        new LocalDataSaver().ReadAllData();

        Assert.Equal(125, PlayerPrefs.GetInt("UD_XP"));
        Assert.Equal(2600, PlayerData.Currency_GET(GameCurrency.Coins));
        Assert.Equal(new[] { 3, 1, 3, 0, 4 }, cars.GetCarProgress(1));
    }

    [Fact]
    public void TheActiveCarsStatsComeFromItsUpgradeLevelsAndActiveAddons()
    {
        var car = Race(2, "UD_car2_Upgrades", "1:2:3:4:0", "UD_car2_Addons", "2:2:2:2:2:2:2");
        var p = car.GetComponent<CarParametrs>();

        // With these upgrade levels and every addon active the car gets speed 235, acceleration
        // 235/56, braking 5.1, handling 5.3, health 140, boost and jump; the controller takes its
        // max speed and health from these parameters.
        Assert.Equal(235, p.CarSpeed);
        Assert.Equal(235f / 56f, p.CarAcceleration, 4);
        Assert.Equal((5.1f, 5.3f, 140f), (p.CarBreak, p.CarHandling, p.CarHealth));
        Assert.Equal((true, 5, true, 4), (p.BoostStatus, p.BoostTime, p.JumpStatus, p.JumpTime));
        Assert.Equal((235f, 140f), (car.MaxSpeed, car.CarHealth));
    }

    [Fact]
    public void TheCarsLookComesFromItsSavedAddonsDecalAndPaint()
    {
        var car = Race(1, "UD_car1_Addons", "0:0:0:0:0:2:1", "UD_car1_Decals", "0:0:2", "UD_car1_Color", "1:1:2");
        var visuals = car.GetComponent<CarVisuals>();
        var decals = visuals.CarBody.Cast<Transform>().Where(t => t.name == "Decal").ToList();

        Assert.True(visuals.CurrentCarAddons[0].Obj.activeSelf);
        Assert.False(visuals.CurrentCarAddons[1].Obj.activeSelf);
        Assert.True(Assert.Single(decals).gameObject.activeInHierarchy);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), visuals.carRenderer.sharedMaterial.color);
    }

    [Fact]
    public void RaceTotalsAddUpFromRaceToRaceAndTheDistanceAchievementReadsThem()
    {
        const string achievement = "ACHIEVEMENT_DIST_10KM_ID";
        Host.StartRace();
        Social.ReportedProgress.Remove(achievement);

        // The first race's 6000 m does not reach the achievement. Try again reloads the scene
        // within two frames, and a second race of 4000 m brings the total to 10000 and reports it
        // complete.
        RaceScene.Hud.FinalTable.ShowFinalTable(100, 6000, 3, 2.5f, 0, 10, 0);
        Assert.False(Social.ReportedProgress.ContainsKey(achievement));
        RaceScene.Hud.FinalTable.buttonTryAgain.onClick.Invoke();
        Engine.Frame();
        Engine.Frame();
        RaceScene.Hud.FinalTable.ShowFinalTable(50, 4000, 2, 1.5f, 0, 10, 100);

        var stats = new SummaryStatistics().GetStats();
        Assert.Equal((10000, 5, 3, 2), (stats.Distance, stats.NearMisses, stats.TopSpeedTime, stats.Races));
        Assert.Equal(100.0, Social.ReportedProgress[achievement]);
    }

    [Fact]
    public void AddonDataCountsOnlyWhileTheAddonIsActiveAndJumpSetsOnlyTheJumpTime()
    {
        // With no upgrades and only the sixth addon active, the car has speed 220, health 120 and
        // boost.
        var p = Race(2, "UD_car2_Upgrades", "0:0:0:0:0", "UD_car2_Addons", "1:1:1:1:1:2:1").GetComponent<CarParametrs>();

        Assert.Equal((220, 120f), (p.CarSpeed, p.CarHealth));
        Assert.Equal((true, 5, false, 0), (p.BoostStatus, p.BoostTime, p.JumpStatus, p.JumpTime));

        new CarsData().SetAddonsStatusFromDB(2, new[] { PartStatus._Active, PartStatus._Available, PartStatus._Available,
            PartStatus._Available, PartStatus._Available, PartStatus._Available, PartStatus._Active });
        p.ReadParametrs();

        // With the first and last addons active instead, rereading gives speed 230, jump time 4
        // and no boost, so an addon that is only available adds nothing.
        Assert.Equal((230, 120f), (p.CarSpeed, p.CarHealth));
        Assert.Equal((false, 0, true, 4), (p.BoostStatus, p.BoostTime, p.JumpStatus, p.JumpTime));
    }

    [Fact]
    public void HiScoresOnlyRiseAndTheModeStringRoundTripsThroughSaveAndRead()
    {
        Host.StartRace();
        var hiScore = new HiScore();
        hiScore.localDB_ReadHiScore(new int[3]);
        hiScore.localDB_ReadGameModeHiScore("0;0;1;0;2;0;3;0");

        hiScore.SetHiScoreAfterRace(1, 500, TrafficGameMode.TwoWay);
        hiScore.SetHiScoreAfterRace(2, 200, TrafficGameMode.TimeAtack);
        // This 300 is below car 1's 500 and changes nothing. The mode string stores mode;score
        // pairs, and the car string holds one score per car index.
        hiScore.SetHiScoreAfterRace(1, 300, TrafficGameMode.TwoWay);

        Assert.Equal("0;0;1;500;2;200;3;0", PlayerPrefs.GetString("HI_SCORE_MODE"));
        Assert.Equal("0:500:200", PlayerPrefs.GetString("HI_SCORE_USER"));
        // Clearing memory and reading back restores the values from both saved strings.
        hiScore.localDB_ReadHiScore(new int[3]);
        hiScore.localDB_ReadGameModeHiScore("0;0;1;0;2;0;3;0");
        new LocalDataSaver().ReadAllData();
        Assert.Equal((500, 200, 500, 200), (hiScore.GetCarHiScore(1), hiScore.GetCarHiScore(2),
            hiScore.GetModeHiScore(TrafficGameMode.TwoWay), hiScore.GetModeHiScore(TrafficGameMode.TimeAtack)));
    }

    [Fact]
    public void EverySavedCarArrayReadsBackAsSaved()
    {
        Race(2);
        var cars = new CarsData();
        var saver = new LocalDataSaver();
        cars.SetColorStatusFromDB(1, new[] { PartStatus._Available, PartStatus._Active, PartStatus._Default }, true);
        cars.SetDecalStatusFromDB(1, new[] { PartStatus._Default, PartStatus._Available, PartStatus._Active });
        cars.ReadFromDBCarProgress(1, new[] { 4, 0, 2, 0, 0 });
        cars.SetAddonsStatusFromDB(1, new[] { 2, 1, 0, 2, 1, 0, 2 }.Select(s => (PartStatus)s).ToArray());
        foreach (var type in new[] { LocalDataSaver.CarDataType._Decals, LocalDataSaver.CarDataType._Upgrades, LocalDataSaver.CarDataType._Addons })
            saver.SaveCarData(1, type);
        var saved = CarArrays(cars, 1);

        // All four arrays are cleared in memory, and ReadAllData must restore the snapshot taken
        // after saving.
        cars.SetColorStatusFromDB(1, new PartStatus[3], false);
        cars.SetDecalStatusFromDB(1, new PartStatus[3]);
        cars.ReadFromDBCarProgress(1, new[] { 1, 1, 1, 1, 1 });
        cars.SetAddonsStatusFromDB(1, new PartStatus[7]);
        saver.ReadAllData();

        Assert.Equal(saved, CarArrays(cars, 1));
    }
}
