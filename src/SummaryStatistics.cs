/*
 * Adds each race's figures to running totals kept under PlayerPrefs keys prefixed with STATS_, and
 * reads the four totals back into a Stats struct. A total that was never saved reads as 0.
 */
using UnityEngine;

/// <summary>
/// The player's totals over every race, kept in PlayerPrefs.
/// </summary>
public class SummaryStatistics
{
    const string pp_Stats = "STATS_";

    public struct Stats
    {
        public int Distance, NearMisses, TopSpeedTime, Races;
    }

    public void SaveStats(int distance, int nearMisses, int topSpeedTime, int races)
    {
        Add("Distance", distance);
        Add("NearMisses", nearMisses);
        Add("TopSpeedTime", topSpeedTime);
        Add("Races", races);
    }

    public Stats GetStats()
    {
        return new Stats
        {
            Distance = PlayerPrefs.GetInt(pp_Stats + "Distance"),
            NearMisses = PlayerPrefs.GetInt(pp_Stats + "NearMisses"),
            TopSpeedTime = PlayerPrefs.GetInt(pp_Stats + "TopSpeedTime"),
            Races = PlayerPrefs.GetInt(pp_Stats + "Races")
        };
    }

    /// <summary>
    /// Reads, adds and writes back. For example, a stored 1200 plus a race's 300 is saved as 1500.
    /// </summary>
    void Add(string key, int value) => PlayerPrefs.SetInt(pp_Stats + key, PlayerPrefs.GetInt(pp_Stats + key) + value);
}
