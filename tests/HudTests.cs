/*
 * Drives the race HUD through its buttons, sliders and pedals, and checks what the HUD, timers,
 * continue window and final table show as simulated frames pass. Each test starts a race through
 * Host, reaches HUD pieces through the static RaceScene, and advances time with Engine.Frame or
 * Engine.Run. So an assertion made right after a click sees only what that click did at once.
 * Helpers crash the car into traffic and collect health pop-up labels. Several tests lean on the
 * continue window lasting about ten seconds, the resume countdown about four, and a fresh player
 * holding three hearts.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
    /// <summary>
    /// Read anew on each use, because restarting reloads the scene and replaces the HUD object; a
    /// cached reference would keep pointing at the destroyed one.
    /// </summary>
    static HUD Hud => RaceScene.Hud;
    static HUD_FinalContinue Continue => Hud._HUD_FinalContinue;

    /// <summary>
    /// Steps one frame at a time until the condition holds or the given seconds of frame time have
    /// passed, then fails the test if it still does not hold; a condition that is already true
    /// returns without stepping.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Engine.FrameTime) Engine.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// Holds the accelerator until the car stops being active after hitting traffic (up to ten
    /// seconds), releases it, then waits up to three seconds for the continue window; returns the
    /// crashed car so callers can read its distance or use a heart.
    /// </summary>
    static ControllerCar CrashIntoTrafficUntilTheContinueWindowOpens(TrafficGameMode mode = TrafficGameMode.OneWay)
    {
        var car = Host.StartRace(mode);
        RaceScene.Pedal(PedalType.Acceleration).OnPointerDown(null);
        RunUntil(() => !car.isActive, 10);
        RaceScene.Pedal(PedalType.Acceleration).OnPointerUp(null);
        RunUntil(() => Continue.objWindow.activeSelf, 3);
        return car;
    }

    /// <summary>
    /// Only direct children of the HUD named as instantiated copies of the pop-up; a count of one
    /// after two hits shows the label is reused rather than cloned again.
    /// </summary>
    static Text[] HealthPopUps()
    {
        return Hud.transform.Cast<Transform>().Where(c => c.name == "DecHealth(Clone)").Select(c => c.GetComponent<Text>()).ToArray();
    }

    [Fact]
    public void TimeAttackClockCountsDownFromTheStartPeriodANearMissAddsTheBonusAndZeroEndsTheRace()
    {
        Host.StartRace(TrafficGameMode.TimeAtack);
        var timer = Hud.GetComponent<HUD_RaceTimer>();

        // A fresh time-attack race shows the full minute before any frame has run.
        Assert.Equal("01:00", timer.label_TimeTrial.text);
        Engine.Run(1f);
        Assert.Equal("00:59", timer.label_TimeTrial.text);
        RunUntil(() => timer.txtBonus.gameObject.activeSelf, 30);
        Assert.Equal("+10", timer.txtBonus.text);
        // In the frame the +10 appears the clock still reads 00:43, and a second later it reads
        // 00:52, that is 43 + 10 - 1, so the bonus is added to the remaining time.
        Assert.Equal("00:43", timer.label_TimeTrial.text);
        Engine.Run(1f);
        Assert.Equal("00:52", timer.label_TimeTrial.text);

        // At zero the race stops in the continue window, and Finish from there opens the final
        // table.
        RunUntil(() => Continue.objWindow.activeSelf, 150);
        Assert.Equal("00:00", timer.label_TimeTrial.text);
        Continue.buttonFinish.onClick.Invoke();
        Assert.True(Hud.FinalTable.objWindow.activeSelf);
    }

    [Fact]
    public void PauseSlidersSetControlQualitySoundAndVibrationAndTheHudShowsTheChosenLayoutOnClose()
    {
        // Quality starts at level 2 so that moving the slider to 1 and back can be seen to switch
        // the LUT and fog off and on.
        QualitySettings.SetQualityLevel(2);
        var car = Host.StartRace();
        var pause = Hud._HUD_RacePause;
        var lut = RaceScene.Cameras.GetComponent<PostProcessController>().lUT;
        Engine.Run(1f);

        // Opening settings freezes the game with a time scale of zero while the sliders are moved.
        Hud.buttonSettings.onClick.Invoke();
        Assert.Equal(0f, Time.timeScale);
        pause.sliderControl.value = 1;
        pause.sliderQuality.value = 1;
        pause.sliderSound.value = 0;
        pause.sliderVibro.value = 0;
        // Each slider applies its setting as soon as its value changes, before the window closes:
        // control 1 selects button control, and sound and vibration at 0 turn both off.
        Assert.Equal(ControlType.Button, PlayerData.CurrentControlType);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.False(lut.enabled || RenderSettings.fog);
        Assert.False(SoundSettings.Sound || SoundSettings.Vibro);
        pause.sliderQuality.value = 2;
        Assert.True(lut.enabled && RenderSettings.fog);

        // Closing shows the index-1 set of controls and pedals plus the steer buttons, and hides
        // the index-0 set.
        pause.btnClose.onClick.Invoke();
        Assert.True(Hud.objControls[1].activeSelf && Hud.objAccel[1].activeSelf && Hud.objBreak[1].activeSelf);
        Assert.True(Hud.objSteerLeft.activeSelf && Hud.objSteerRight.activeSelf);
        Assert.False(Hud.objControls[0].activeSelf || Hud.objAccel[0].activeSelf || Hud.objBreak[0].activeSelf);
        // 4.1 seconds outlasts the three-two-one-GO countdown that follows leaving the pause
        // window; after it, a held steer-right button moves the car more than one unit sideways in
        // half a second.
        Engine.Run(4.1f);
        float x = car.CarTransform.localPosition.x;
        RaceScene.Pedal(PedalType.SteerRight).OnPointerDown(null);
        Engine.Run(0.5f);
        Assert.True(car.CarTransform.localPosition.x > x + 1);
    }

    [Fact]
    public void ResumeCountsThreeTwoOneOnRealTimeWhileTheGameIsFrozenThenTheRaceGoesOn()
    {
        var car = Host.StartRace();
        var reset = Hud.GetComponent<HUD_ResetGameTimer>();
        Engine.Run(1f);
        Hud.buttonSettings.onClick.Invoke();
        Engine.Run(1f);
        // Distance taken while paused is the baseline, and it must not change during the
        // countdown.
        float distance = car.CarDistance;

        Hud._HUD_RacePause.btnResume.onClick.Invoke();
        Engine.Frame();
        Assert.True(reset.objReverseTimer.activeSelf);
        Assert.Equal("3", reset.txtTimer.text);
        // The digits change every second although Time.timeScale stays 0, so the countdown runs on
        // real time while the car stands still.
        Engine.Run(1f);
        Assert.Equal("2", reset.txtTimer.text);
        Engine.Run(1f);
        Assert.Equal("1", reset.txtTimer.text);
        Engine.Run(1f);
        Assert.Equal("GO!!!", reset.txtTimer.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(distance, car.CarDistance);
        // A fourth second hides the overlay and restores a time scale of 1, and the car covers
        // more than ten units in the next second.
        Engine.Run(1f);
        Assert.False(reset.objReverseTimer.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(1f);
        Assert.True(car.CarDistance > distance + 10);
    }

    [Fact]
    public void RestartFromThePauseWindowLoadsTheRaceSceneAgain()
    {
        Host.StartRace();
        var oldHud = Hud;
        Engine.Run(1f);
        Hud.buttonSettings.onClick.Invoke();

        Hud._HUD_RacePause.btnRestart.onClick.Invoke();
        // Two frames let the reloaded race scene replace the old one; Unity's overloaded equality
        // makes the destroyed old HUD compare equal to null.
        Engine.Frame();
        Engine.Frame();
        Assert.True(oldHud == null);
        Assert.Equal(RaceScene.BuildIndex, SceneManager.GetActiveScene().buildIndex);
        // The new race runs unpaused from near zero distance, although the pause window had set
        // the time scale to 0.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(RaceScene.Car.CarDistance < 1);
        Engine.Run(1f);
        Assert.True(RaceScene.Car.CarDistance > 10);
    }

    [Fact]
    public void ExitFromThePauseWindowFadesTheHangarScreenThenLoadsTheHangar()
    {
        Host.StartRace();
        var hangarScreen = RaceScene.Fader.Screens[0];
        Engine.Run(1f);
        Hud.buttonSettings.onClick.Invoke();

        Hud._HUD_RacePause.btnToHangar.onClick.Invoke();
        // The first fader screen shows at once. The race scene is still active 0.3 s later, and by
        // 0.8 s the scene with build index 0 is loaded, which destroys that screen.
        Assert.True(hangarScreen.gameObject.activeSelf);
        Engine.Run(0.3f);
        Assert.Equal(RaceScene.BuildIndex, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(0.5f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(hangarScreen == null);
    }

    [Fact]
    public void SwitchCamButtonTogglesTheInCarCameraAndTheCarsCameraInCar()
    {
        var car = Host.StartRace();
        var cameras = RaceScene.Cameras;
        Assert.Same(cameras.OutsideCamera, cameras.ActiveCamera);

        // Each click flips between the outside and in-car cameras, activating one game object and
        // deactivating the other, and mirrors the choice in the car's CameraInCar flag.
        Hud.buttonSwitchCam.onClick.Invoke();
        Assert.Same(cameras.InCarCamera, cameras.ActiveCamera);
        Assert.True(car.CameraInCar);
        Assert.True(cameras.InCarCamera.gameObject.activeSelf && !cameras.OutsideCamera.gameObject.activeSelf);

        Hud.buttonSwitchCam.onClick.Invoke();
        Assert.Same(cameras.OutsideCamera, cameras.ActiveCamera);
        Assert.False(car.CameraInCar);
        Assert.True(cameras.OutsideCamera.gameObject.activeSelf);
    }

    [Fact]
    public void LoadingScreenShowsOneOfTheTipsFromTheTipsFile()
    {
        Host.StartRace();
        // Reads the same Tips.json from the Resources folder next to the binaries and collects the
        // Text of every entry under Lines.
        var json = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Tips.json")));
        var tips = json.RootElement.GetProperty("Lines").EnumerateArray().Select(l => l.GetProperty("Text").GetString()).ToList();

        Assert.Contains(RaceScene.LoadingTips.Tip.text, tips);
    }

    [Fact]
    public void HealthLossPopsUpMinusNAndALaterPopUpReusesTheFreedLabel()
    {
        var car = Host.StartRace();
        // Waits for the first health loss; one more frame lets the pop-up label appear.
        RunUntil(() => car.CurrentCarHealth < car.CarHealth, 30);
        Engine.Frame();
        var label = Assert.Single(HealthPopUps());
        // Each hit here costs 20 and shows as -20, and the label hides again within a second.
        Assert.Equal("-20", label.text);
        Assert.True(label.gameObject.activeSelf);
        Engine.Run(1f);
        Assert.False(label.gameObject.activeSelf);

        float health = car.CurrentCarHealth;
        RunUntil(() => car.CurrentCarHealth < health, 60);
        Engine.Frame();
        // After a second hit the same label object is the only pop-up child, shown again, so a
        // freed label is reused instead of a second clone being made.
        Assert.Same(label, Assert.Single(HealthPopUps()));
        Assert.Equal("-20", label.text);
        Assert.True(label.gameObject.activeSelf);
    }

    [Fact]
    public void UsingAHeartInTheContinueWindowContinuesTheRaceWithFullHealthAndNoBotBehindHitsTheRestart()
    {
        var car = Host.StartRace();
        // A sideways tilt keeps the car steering while a bot is placed 9.4 units behind it and
        // health is cut to 1, so the next contact opens the continue window with traffic right
        // behind.
        Input.acceleration = new Vector3(0.3f, 0, 0);
        Engine.Run(1f);
        RaceScene.Traffic.Bots[0].transform.position = car.CarTransform.position - car.CarTransform.forward * 9.4f;
        car.CurrentCarHealth = 1;
        RunUntil(() => Continue.objWindow.activeSelf, 3);
        Input.acceleration = Vector3.zero;
        int hearts = PlayerData.Currency_GET(GameCurrency.Heart);

        // Using a heart costs exactly one and closes the window at once. After the 4.1 s countdown
        // the car is active, with full health and unlocked controls.
        Continue.buttonUse1heart.onClick.Invoke();
        Assert.Equal(hearts - 1, PlayerData.Currency_GET(GameCurrency.Heart));
        Assert.False(Continue.objWindow.activeSelf);
        Engine.Run(4.1f);
        Assert.True(car.isActive);
        Assert.Equal(car.CarHealth, car.CurrentCarHealth);
        Assert.False(Hud.objControlLocker.activeSelf);
        float distance = car.CarDistance;
        Engine.Run(1f);
        // More than ten units in a second with no final table shows the bot left behind did not
        // end the race again.
        Assert.True(car.CarDistance > distance + 10);
        Assert.False(Hud.FinalTable.objWindow.activeSelf);
    }

    [Fact]
    public void ContinueWindowRunningOutOpensTheFinalTableWithTheRacesFigures()
    {
        var car = CrashIntoTrafficUntilTheContinueWindowOpens();
        var table = Hud.FinalTable;
        // The continue window is still open at 9.5 s and has given way to the final table by 10.5
        // s.
        Engine.Run(9.5f);
        Assert.False(table.objWindow.activeSelf);

        Engine.Run(1f);
        Assert.False(Continue.objWindow.activeSelf);
        Assert.True(table.objWindow.activeSelf);
        int distance = Mathf.FloorToInt(car.CarDistance);
        Assert.True(distance > 50);
        Assert.Equal(distance.ToString(), table.labelDataDistance.text);
        // Distance coins are the floored distance divided by ten with integer division, so 57 m
        // gives 5 coins; the final score matches the HUD score label.
        Assert.Equal((distance / 10).ToString(), table.labelCoinsDistance.text);
        Assert.Equal(Hud.labelScore.text, table.labelScore.text);
    }

    [Fact]
    public void ASecondCrashAfterAContinueGoesStraightToTheFinalTable()
    {
        // After one continue, the next crash skips the continue window and the final table appears
        // within 2.1 s. Hearts fall from three to two, the only one spent being on the continue.
        var car = CrashIntoTrafficUntilTheContinueWindowOpens();
        Continue.buttonUse1heart.onClick.Invoke();
        Engine.Run(4.1f);

        RaceScene.Pedal(PedalType.Acceleration).OnPointerDown(null);
        RunUntil(() => !car.isActive, 20);
        RunUntil(() => Hud.FinalTable.objWindow.activeSelf, 2.1f);
        Assert.False(Continue.objWindow.activeSelf);
        Assert.Equal(2, PlayerData.Currency_GET(GameCurrency.Heart));
    }

    [Fact]
    public void FinalTableInTwoWayPaysHalfTheXpAsCoinsAndCreditsTheSumOfItsRows()
    {
        // In two-way mode the two-way row pays XP divided by two with integer division, so 15 XP
        // gives 7 coins. The total row is the sum of the distance, near-miss, top-speed-time and
        // two-way rows, and that sum is added to the player's coins.
        CrashIntoTrafficUntilTheContinueWindowOpens(TrafficGameMode.TwoWay);
        var table = Hud.FinalTable;
        int coins = PlayerData.Currency_GET(GameCurrency.Coins);

        Continue.buttonFinish.onClick.Invoke();
        int xp = int.Parse(table.labelXP.text);
        Assert.True(xp >= 10);
        Assert.Equal((xp / 2).ToString(), table.labelCoinsTwoWay.text);
        int sum = new[] { table.labelCoinsDistance, table.labelCoinsNearMiss, table.labelCoinsMaxSpeedTime, table.labelCoinsTwoWay }
            .Sum(l => int.Parse(l.text));
        Assert.True(int.Parse(table.labelCoinsMaxSpeedTime.text) > 0);
        Assert.Equal(sum.ToString(), table.labelCoinsTotal.text);
        Assert.Equal(coins + sum, PlayerData.Currency_GET(GameCurrency.Coins));
    }

    [Fact]
    public void TimeAttackHeartAfterTheClockRanOutStartsASecondAttemptFromTheFullPeriod()
    {
        var car = Host.StartRace(TrafficGameMode.TimeAtack);
        var timer = Hud.GetComponent<HUD_RaceTimer>();
        RunUntil(() => Continue.objWindow.activeSelf, 150);
        Assert.Equal("00:00", timer.label_TimeTrial.text);

        // A heart used after the clock ran out restarts the clock at 01:00, and it counts down
        // again from there.
        Continue.buttonUse1heart.onClick.Invoke();
        Engine.Run(4.1f);
        Assert.True(car.isActive);
        Assert.Equal("01:00", timer.label_TimeTrial.text);
        Engine.Run(1f);
        Assert.Equal("00:59", timer.label_TimeTrial.text);
    }

    [Fact]
    public void UsingAHeartWithNoneLeftOpensTheAddHeartOfferAndStopsTheCountdown()
    {
        CrashIntoTrafficUntilTheContinueWindowOpens();
        // All hearts are spent first, so Use 1 heart cannot continue and opens the add-heart offer
        // instead.
        PlayerData.Currency_DEC(GameCurrency.Heart, PlayerData.Currency_GET(GameCurrency.Heart));

        Continue.buttonUse1heart.onClick.Invoke();
        Assert.True(Continue.objAddHeart.activeSelf);
        Assert.False(Continue.objWindow.activeSelf);
        Assert.Equal(0, PlayerData.Currency_GET(GameCurrency.Heart));
        // Five seconds on the offer plus six after closing it exceed the window's ten-second span,
        // yet the window is still open and no final table appears, so time spent on the offer does
        // not use up the countdown.
        Engine.Run(5f);
        Continue.buttonCloseFB.onClick.Invoke();
        Engine.Run(6f);
        Assert.True(Continue.objWindow.activeSelf);
        Assert.False(Hud.FinalTable.objWindow.activeSelf);
    }
}
