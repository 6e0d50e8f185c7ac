/*
 * Static game-wide values, shared without needing an instance.
 */
using UnityEngine;



public class GameSettings : MonoBehaviour {
	public static int BotCheckBonus=10;
	public static int ComboBonusTime=5;
	public static TrafficGameMode _TrafficType;
	public static LevelName CurrentLevelName;
}
