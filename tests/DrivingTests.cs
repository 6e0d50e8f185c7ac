/*
 * These tests drive the race scene end to end. Each test starts a fresh race through
 * Host.StartRace, presses HUD pedals by calling their pointer handlers directly, and steers
 * through the static Input values. Engine.Run and Engine.Frame advance simulated time. The tests
 * then check the car's speed, position, health, effects and sounds, and the HUD labels and meters.
 * Input, Console and the stored addon statuses are shared static state, so tests that change them
 * put them back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTests
{
    /// <summary>
    /// The race starts at 50, which is also the floor that braking returns to. Over two seconds the
    /// gas pedal pushes speed past 100, and the HUD shows the speed rounded to a whole number.
    /// </summary>
    [Fact]
    public void GasRaisesTheSpeedCoastingFallsBackSlowlyAndBrakingFallsFasterToTheMinimum()
    {
        var car = Host.StartRace();
        Assert.Equal(50, car.CarSpeed);
        var gas = Press(PedalType.Acceleration);
        Engine.Run(2f);
        float top = car.CarSpeed;
        Assert.True(top > 100);
        Assert.Equal(Mathf.RoundToInt(top).ToString(), RaceScene.Hud.labelSpeed.text);

        gas.OnPointerUp(null);
        Engine.Run(1f);
        float coasted = car.CarSpeed;
        // Coasting loses at least one unit in a second but stays above the floor of 50.
        Assert.InRange(coasted, 51, top - 1);

        Press(PedalType.Break);
        Engine.Run(0.5f);
        // Half a second of braking must lose more speed than a whole second of coasting did, and
        // the stop lights must be on while braking.
        Assert.True(coasted - car.CarSpeed > top - coasted);
        Assert.True(car.Effects.Stops.activeSelf);
        Engine.Run(1f);
        Assert.Equal(50, car.CarSpeed);
    }

    /// <summary>
    /// This test selects accelerometer control, then captures Console output to see the edge name
    /// the car logs when it reaches a road edge.
    /// </summary>
    [Fact]
    public void TiltAndGamepadSteerTheCarAndTheRoadEdgesClampItWhileScrapingCostsHealthAndLogsTheEdge()
    {
        var car = Host.StartRace();
        PlayerData.CurrentControlType = ControlType._FromAccelerometer;
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Input.acceleration = new Vector3(0.3f, 0, 0);
            Engine.Run(0.5f);
            Assert.True(car.CarTransform.localPosition.x > 1.7f);
            Assert.Equal(car.CarHealth, car.CurrentCarHealth);
            // Before the car reaches an edge, no health is lost and nothing is logged.
            Assert.Equal("", log.ToString());

            Engine.Run(2f);
            Assert.Equal(PlayerData.GetRoadLinePosition(3), car.Target.localPosition.x);
            Assert.InRange(car.CarTransform.localPosition.x, 4.2f, 4.5f);
            Assert.True(car.Effects.RightSideSparks.isPlaying);
            float health = car.CurrentCarHealth;
            Assert.InRange(health, 80, 99);
            // After two seconds of scraping only one line is logged, so the edge name is written
            // when the car arrives at the edge, not on every frame.
            Assert.Equal(new[] { "RIGHT" }, Lines(log));

            // With a joystick name present the Horizontal axis takes over: the car heads left even
            // though the 0.3 tilt is still set.
            Input.joystickNames = new[] { "Gamepad" };
            Input.SetAxis("Horizontal", -1);
            Engine.Run(0.5f);
            Assert.True(car.CarTransform.localPosition.x < 4f);

            Engine.Run(3f);
            Assert.Equal(PlayerData.GetRoadLinePosition(0), car.Target.localPosition.x);
            Assert.InRange(car.CarTransform.localPosition.x, -4.5f, -4.2f);
            Assert.True(car.Effects.LeftSideSparks.isPlaying);
            Assert.True(car.CurrentCarHealth < health);
            Assert.Equal(new[] { "RIGHT", "LEFT" }, Lines(log));
        }
        finally
        {
            Console.SetOut(console);
            // Input is static, so the axis is reset here or it would carry into the next test.
            Input.SetAxis("Horizontal", 0);
        }
    }

    /// <summary>
    /// Empty entries are dropped, so the trailing newline after the last log line adds no empty
    /// string.
    /// </summary>
    static string[] Lines(StringWriter log)
    {
        return log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Both addons are set active before the race loads. The saved statuses are written back in the
    /// finally block, whether the test passes or fails.
    /// </summary>
    [Fact]
    public void BoostWithItsAddonGoesPastTopSpeedAndDrainsItsMeterAndJumpLiftsTheCar()
    {
        var saved = SetBoostAndJump(PartStatus._Active);
        try
        {
            var car = Host.StartRace();
            var hud = RaceScene.Hud;
            Assert.True(car.BoostStatus && car.JumpStatus);
            float boostFull = hud.BoostMeter.fillAmount, jumpFull = hud.JumpMeter.fillAmount;
            // With the addon active, a full meter shows a fill of 0.75.
            Assert.Equal(0.75f, boostFull, 3);
            Assert.Equal(0.75f, jumpFull, 3);
            // Shifts the car sideways with a short tilt, then levels it again before the pedals
            // are used.
            Tilt(0.5f, 0.4f);

            var boost = Press(PedalType.Boost);
            Engine.Run(2f);
            Assert.True(car.Boosted && car.Effects.BoostEffect.isPlaying);
            // Holding boost for two seconds plays the boost sound only once, at the start.
            Assert.Equal(1, car.Car_Sound.Sources[(int)Car_Sound.CarSoundType._Boost].timesPlayed);
            Assert.True(car.CarSpeed > car.MaxSpeed);
            Assert.InRange(car.CurrentBostTime, 0.9f, 1.1f);
            // The meter is the full fill times the remaining boost time over 3 seconds. After 2 of
            // the 3 seconds are used, about 1 second is left: 0.75 × 1 / 3 = 0.25.
            Assert.Equal(boostFull * car.CurrentBostTime / 3, hud.BoostMeter.fillAmount, 3);

            Engine.Run(1.5f);
            // The remaining time stops at 0 instead of going negative, and boosting ends, so speed
            // falls back within MaxSpeed.
            Assert.Equal(0, car.CurrentBostTime);
            Assert.False(car.Boosted || car.Effects.BoostEffect.isPlaying);
            Assert.True(car.CarSpeed <= car.MaxSpeed);
            boost.OnPointerUp(null);
            Engine.Run(1f);
            // With the pedal released, boost time refills slowly, to about 0.1 after one second.
            Assert.InRange(car.CurrentBostTime, 0.09f, 0.11f);

            var jump = Press(PedalType.Jump);
            Engine.Run(0.5f);
            Assert.True(car.CarTransform.localPosition.y > 1);
            Assert.Equal(1, car.Car_Sound.Sources[(int)Car_Sound.CarSoundType._Jump].timesPlayed);
            // The jump meter uses the same rule as boost, with 2 seconds as the full jump time.
            Assert.Equal(jumpFull * car.CurrentJumpTime / 2, hud.JumpMeter.fillAmount, 3);
            Assert.True(hud.JumpMeter.fillAmount < jumpFull);
            jump.OnPointerUp(null);
            Engine.Run(2f);
            // Two seconds after releasing the jump pedal, the car is back on the road, within 0.1
            // of height 0.
            Assert.InRange(car.CarTransform.localPosition.y, -0.1f, 0.1f);
        }
        finally
        {
            new CarsData().SetAddonsStatusFromDB(0, saved);
        }
    }

    [Fact]
    public void WithoutTheAddonsBoostAndJumpAreDimmedWithEmptyMetersAndNeitherBoostsNorLifts()
    {
        var saved = SetBoostAndJump(PartStatus._Default);
        try
        {
            var car = Host.StartRace();
            var hud = RaceScene.Hud;
            Assert.False(car.BoostStatus || car.JumpStatus);
            foreach (var button in new[] { hud.objBoost, hud.objJump })
            {
                Assert.Equal(0.4f, button.GetComponent<CanvasGroup>().alpha);
                Assert.False(button.GetComponent<CanvasGroup>().blocksRaycasts);
            }
            Assert.Equal(0, hud.BoostMeter.fillAmount);
            Assert.Equal(0, hud.JumpMeter.fillAmount);

            Press(PedalType.Boost);
            Press(PedalType.Jump);
            Engine.Run(1f);
            Assert.False(car.Boosted || car.Effects.BoostEffect.isPlaying);
            Assert.InRange(car.CarTransform.localPosition.y, -0.1f, 0.1f);
        }
        finally
        {
            new CarsData().SetAddonsStatusFromDB(0, saved);
        }
    }

    [Fact]
    public void PassingTrafficInTheNextLaneAtSpeedGivesNearMissBonusesAndCombosAndTrafficStaysAhead()
    {
        var car = Host.StartRace();
        var hud = RaceScene.Hud;
        var combo = hud.GetComponent<HUD_RaceCombo>();
        Tilt(0.5f, 0.4f);
        Press(PedalType.Acceleration);

        // The first near miss shows +10 with no combo. One frame later the score has grown by at
        // least that 10.
        Assert.True(RunUntil(() => hud.labelBonus.gameObject.activeSelf, 8));
        Assert.True(car.CarSpeed >= 100);
        Assert.Equal("+10", hud.labelBonus.text);
        Assert.False(combo.objCombo.activeSelf);
        int score = int.Parse(hud.labelScore.text);
        Engine.Frame();
        Assert.True(int.Parse(hud.labelScore.text) >= score + 10);

        Assert.True(RunUntil(() => combo.objCombo.activeSelf, 8));
        // The second near miss in a row makes a combo of 2, and the bonus becomes 10 × 2 = +20.
        Assert.Equal("2", combo.labelCombo.text);
        Assert.Equal("+20", hud.labelBonus.text);
        Assert.Equal(car.CarHealth, car.CurrentCarHealth);
        Assert.True(car.CarDistance > 350);
        foreach (var bot in RaceScene.Traffic.Bots)
            Assert.True(bot.transform.position.z - car.transform.position.z > -15);
    }

    [Fact]
    public void TrafficSideHitPushesTheCarAndAHeadOnHitAtSpeedCrashesItThenTheContinueWindowOpens()
    {
        var car = Host.StartRace(TrafficGameMode.TwoWay);
        var hud = RaceScene.Hud;
        var sounds = car.Car_Sound.Sources;
        Tilt(-0.1f, 0.8f);
        Press(PedalType.Acceleration);
        float x = car.Target.localPosition.x;

        Assert.True(RunUntil(() => car.CurrentCarHealth < car.CarHealth, 5));
        Assert.True(car.CarSpeed > 100 && car.isActive);
        // A side hit costs 20 health. A hit on the left moves the steering target 2 units to the
        // right and shows the left sparks.
        Assert.Equal(car.CarHealth - 20, car.CurrentCarHealth);
        Assert.Equal(x + 2, car.Target.localPosition.x, 3);
        Assert.True(car.Effects.LeftSideSparks.isPlaying);
        Assert.Equal(1, sounds[(int)Car_Sound.CarSoundType._TouchInBot].timesPlayed);

        // The head-on hit happens above speed 100, so it crashes the car outright. Health goes to
        // 0, the crash sound plays once and the bonus label is hidden.
        Assert.True(RunUntil(() => !car.isActive, 3));
        float crashTime = Time.time;
        Assert.True(car.CarSpeed > 100);
        Assert.Equal(0, car.CurrentCarHealth);
        Assert.Equal(1, sounds[(int)Car_Sound.CarSoundType._Crash].timesPlayed);
        Assert.False(hud.labelBonus.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(car.Effects.VisualCarParts.activeSelf);
        Assert.True(hud.BrokenGlass.gameObject.activeSelf);
        Assert.Equal("0", hud.labelHealth.text);

        Assert.True(RunUntil(() => hud._HUD_FinalContinue.objWindow.activeSelf, 3));
        // The continue window opens about two seconds after the crash. The range allows for frame
        // steps, and by then the car has almost stopped.
        Assert.InRange(Time.time - crashTime, 1.95f, 2.1f);
        Assert.True(car.CarSpeed < 1);
    }

    /// <summary>
    /// Without gas the car keeps its starting speed, so the first hit can take up to 30 seconds.
    /// That hit is a slow one: it leaves the car active and shows only the light broken glass.
    /// </summary>
    [Fact]
    public void SlowHeadOnHitCostsTwentyOnceRightHitsPushLeftAndHealthAtZeroCrashesOnce()
    {
        var car = Host.StartRace();
        var crashSound = car.Car_Sound.Sources[(int)Car_Sound.CarSoundType._Crash];
        Assert.True(RunUntil(() => car.CurrentCarHealth < car.CarHealth, 30));
        Assert.True(car.isActive && car.Effects.UnderCrashEffects);
        Engine.Run(0.2f);
        Assert.True(RaceScene.Hud.BrokenGlassLight.gameObject.activeSelf);
        Engine.Run(3f);
        // Three more seconds in crash effects still cost only 20 in total, so one hit is charged
        // once.
        Assert.Equal(car.CarHealth - 20, car.CurrentCarHealth);

        float x = car.Target.localPosition.x;
        // Touches are called directly here. A right touch moves the target 2 units left and costs
        // another 20, for 40 in all, without crashing.
        car.CarTouchWithBot(CarSide.Right);
        Assert.Equal(x - 2, car.Target.localPosition.x, 3);
        Assert.True(car.Effects.RightSideSparks.isPlaying);
        Assert.Equal(car.CarHealth - 40, car.CurrentCarHealth);
        Assert.Equal(0, crashSound.timesPlayed);

        for (int i = 0; i < 3; i++) car.CarTouchWithBot(CarSide.Left);
        Assert.False(car.isActive);
        Assert.Equal(0, car.CurrentCarHealth);
        // Once the car has crashed, a further touch does not play the crash sound again.
        car.CarTouchWithBot(CarSide.Left);
        Assert.Equal(1, crashSound.timesPlayed);
    }

    [Fact]
    public void NearMissBonusNeedsSpeedOfHundredDoublesForReverseTrafficAndFreeRideOnlyPlaysTheSound()
    {
        var car = Host.StartRace(TrafficGameMode.TwoWay);
        var hud = RaceScene.Hud;
        var sound = Race_Sound.Inst.Sources[(int)Race_Sound.SoundClipType._NearMiss];
        // At the starting speed of 50 a near-miss report does nothing at all: no label and no
        // sound.
        EventManager.Broadcast<Vector3, bool>(GameEvent._Bot_BonusChecked, car.CarTransform.position, true);
        Assert.False(hud.labelBonus.gameObject.activeSelf);
        Assert.Equal(0, sound.timesPlayed);

        Press(PedalType.Acceleration);
        Assert.True(RunUntil(() => hud.labelBonus.gameObject.activeSelf, 5));
        Assert.True(car.CarSpeed >= 100);
        Assert.Equal("+20", hud.labelBonus.text);
        // The flag selects reverse traffic. Here it is false, and the combo is now 2: 10 × 2 = 20,
        // so the label still reads +20. Each of the two bonuses plays the sound once.
        EventManager.Broadcast<Vector3, bool>(GameEvent._Bot_BonusChecked, car.CarTransform.position, false);
        Assert.Equal("+20", hud.labelBonus.text);
        Assert.Equal("2", hud.GetComponent<HUD_RaceCombo>().labelCombo.text);
        Assert.Equal(2, sound.timesPlayed);

        car = Host.StartRace(TrafficGameMode.FreeRide);
        // StartRace builds a new engine, so the sound source is looked up again from the new
        // Race_Sound.Inst.
        sound = Race_Sound.Inst.Sources[(int)Race_Sound.SoundClipType._NearMiss];
        Press(PedalType.Acceleration);
        Engine.Run(2.5f);
        EventManager.Broadcast<Vector3, bool>(GameEvent._Bot_BonusChecked, car.CarTransform.position, true);
        // In FreeRide a near miss only plays the sound. No bonus label is shown and no combo is
        // counted.
        Assert.Equal(1, sound.timesPlayed);
        Assert.False(RaceScene.Hud.labelBonus.gameObject.activeSelf);
        Assert.Equal(0, RaceScene.Hud.GetComponent<HUD_RaceCombo>().MaxComboInRace);
    }

    [Fact]
    public void TheEndlessRoadPlacesEachPieceAtTheLastConnectPointAndRecyclesThePiecesBehind()
    {
        var car = Host.StartRace();
        var road = RaceScene.Road.transform;
        Tilt(0.5f, 0.4f);
        Press(PedalType.Acceleration);
        Engine.Run(6.5f);
        float carZ = car.CarTransform.position.z;
        Assert.True(carZ > 200);

        var pieces = road.Cast<Transform>().Select(t => t.GetComponent<RoadMarker>()).ToList();
        var active = pieces.Where(p => p.gameObject.activeSelf).OrderBy(p => p.transform.position.z).ToList();
        Assert.True(active.Count >= 3);
        for (int i = 1; i < active.Count; i++)
            Assert.True(active[i].transform.position == active[i - 1].ConnectPoint.position);
        Assert.Same(RaceScene.Road.CurrentRoad, active.Last().transform);
        Assert.True(active.Last().ConnectPoint.position.z - carZ > 150);
        foreach (var piece in pieces)
        {
            // Active pieces are tagged busy and pooled pieces free. A piece's change marker stays
            // on only while it is still ahead of the car.
            Assert.Equal(piece.gameObject.activeSelf ? "busy" : "free", piece.gameObject.tag);
            if (piece.gameObject.activeSelf)
                Assert.Equal(piece.ChangeRoadMarker.transform.position.z > carZ, piece.ChangeRoadMarker.activeSelf);
        }
        Assert.False(pieces.Single(p => p.name == "RoadStart").gameObject.activeSelf);
        Assert.True(active[0].ConnectPoint.position.z > carZ - RaceScene.RoadLength);

        // With RoadDown cut to one piece type, the test fires the place-next event 100 times on a
        // background task. If placing never returns, the test fails through the five-second wait
        // instead of hanging. First() needs an active piece with its marker still on in every
        // round.
        RaceScene.Road.RoadDown = new[] { RaceScene.Road.RoadDown[0] };
        var placing = System.Threading.Tasks.Task.Run(() =>
        {
            for (int i = 0; i < 100; i++)
            {
                var next = pieces.Where(p => p.gameObject.activeSelf && p.ChangeRoadMarker.activeSelf).OrderBy(p => p.transform.position.z).First();
                next.ChangeRoadMarker.SetActive(false);
                EventManager.Broadcast<GameObject>(GameEvent._CreateNextRoadPart, next.gameObject);
            }
        });
        Assert.True(placing.Wait(5000));
    }

    static PartStatus[] SetBoostAndJump(PartStatus status)
    {
        // This starts a race first, so the engine and prefs are fresh before car 0's addons are
        // read. The clones keep the returned array apart from the one that is changed.
        Host.StartRace();
        var saved = (PartStatus[])new CarsData().GetAddonsStatus(0).Clone();
        var set = (PartStatus[])saved.Clone();
        set[(int)CarPropery._Boost] = set[(int)CarPropery._Jump] = status;
        new CarsData().SetAddonsStatusFromDB(0, set);
        return saved;
    }

    static HUD_Pedal Press(PedalType type)
    {
        var pedal = RaceScene.Pedal(type);
        // This returns the pedal so the caller can later release it with OnPointerUp.
        pedal.OnPointerDown(null);
        return pedal;
    }

    static void Tilt(float x, float seconds)
    {
        Input.acceleration = new Vector3(x, 0, 0);
        Engine.Run(seconds);
        Input.acceleration = Vector3.zero;
        // After zeroing the tilt, one extra frame runs so the next step starts level.
        Engine.Frame();
    }

    static bool RunUntil(Func<bool> done, float seconds)
    {
        // The condition is checked after each frame. The result is false once the frames have
        // covered the given number of seconds of FrameTime steps.
        for (float t = 0; t < seconds; t += Engine.FrameTime)
        {
            Engine.Frame();
            if (done()) return true;
        }
        return false;
    }
}
