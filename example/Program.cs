using System;
using UnityEngine;

/// <summary>
/// Plays one race: holds the gas pedal and prints the HUD once a simulated second until the final
/// table opens, then prints the table.
/// </summary>
public static class Program
{
    public static void Main()
    {
        RaceScene.Register();
        RaceScene.Load();
        Engine.Frame();

        RaceScene.Pedal(PedalType.Acceleration).OnPointerDown(null);
        var hud = RaceScene.Hud;
        var table = hud.FinalTable;
        for (int second = 1; second <= 600 && !table.objWindow.activeSelf; second++)
        {
            Engine.Run(1f);
            Console.WriteLine("{0,3}s speed {1,4} km/h  distance {2,6} m  score {3,6}  health {4,4}",
                second, hud.labelSpeed.text, hud.labelDistanceMeter.text, hud.labelScore.text, hud.labelHealth.text);
        }

        Console.WriteLine("Final table: score {0}, distance {1} m ({2} coins), near misses {3} ({4} coins), " +
            "top speed {5} s ({6} coins), coins {7}, XP {8}, hi score {9}",
            table.labelScore.text, table.labelDataDistance.text, table.labelCoinsDistance.text,
            table.labelDataNearMiss.text, table.labelCoinsNearMiss.text, table.labelDataMaxSpeedTime.text,
            table.labelCoinsMaxSpeedTime.text, table.labelCoinsTotal.text, table.labelXP.text, table.labelHiScore.text);
    }
}
