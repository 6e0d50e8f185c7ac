/*
 * Starts a race as a new player and checks the starting 1000 coins and that the car uses the
 * scene's traffic generator. It then checks that two seconds of full throttle raise the speed and
 * the HUD's distance and score.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheRaceStartsFromInitGameAndTheHudCountsDistanceAndScore()
    {
        var car = Host.StartRace();

        Assert.Equal(1000, PlayerData.Currency_GET(GameCurrency.Coins));
        Assert.Same(RaceScene.Traffic, car._BotGenerator);
        RaceScene.Pedal(PedalType.Acceleration).OnPointerDown(null);
        Engine.Run(2f);

        Assert.True(car.CarSpeed > 60);
        Assert.True(int.Parse(RaceScene.Hud.labelDistanceMeter.text) > 30);
        Assert.True(int.Parse(RaceScene.Hud.labelScore.text) > 10);
    }
}
