using UnityEngine;

public enum TrafficGameMode {_UnLimitedTime,_GetInDistanceInTimer,_TimerRace,_OpenWorldMode,_GetInDistance};
public enum LevelName {san_francisco,ford_mustang};


/// <summary>
/// Global match settings, read statically by other scripts.
/// </summary>
public class GameSettings : MonoBehaviour {
	public static int BotCheckBonus=10;
	public static int ComboBonusTime=5;
	public static TrafficGameMode _TrafficType;
	public static LevelName CurrentLevelName;
}
