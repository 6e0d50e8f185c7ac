/*
 * Shared definitions for the game: generic callback delegates, enums for game events, currencies,
 * road and car parts, menus, controls and modes, a CarData struct of per-car progress and part
 * states, and the string keys used with PlayerPrefs. None of it holds logic; other code passes
 * these values around, so each enum member's position fixes its integer value.
 */
using UnityEngine;

/// <summary>
/// Callback shapes for zero to three arguments, told apart by generic arity so one name covers all
/// four.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
 public enum GameCurrency { Coins, Gold, Heart, Score};
 /// <summary>
 /// Members take implicit values counting up from zero, so inserting or reordering one shifts every
 /// later value wherever they are stored or compared as integers.
 /// </summary>
 public enum GameEvent
 {
    _Bot_OnDestroy,
    _HUD_Pedal,
    _HUD_Fade,
    _CreateNextRoadPart,
    _Bot_BonusChecked,
    _PlayerCarController,
    _CarCrashed,
    _ChangeCar,
    _OnMenuButtonClick,
    _OnSubMenuButtonClick,
    _UpgradeCar,
    _UpdateCurrency,
    _ChangeColor,
    _ChangeDecal,
    _SetAddon,
    _ReadDataFromDBComplete,
    _SetHiScore,
    _ContinueGameAfterCrash,
    _XPChanged,
    _LevelUp,
    _ReturnFromRace,
    _onAddonsClick
 }


public enum SkinType
{
    _Color,
    _Decal
}

public enum RoadType
{
    _Line,
    _Up,
    _Down
}

public enum CarSide
{
    Forward,
    Left,
    Right,
    Back,
    BonusChecker,
    RoadPartChanger
}

public enum TextTransform {_Default, _lowercase, _UPPERCASE, _Capitalize };
public enum PartStatus { _Default, _Available, _Active }

/// <summary>
/// Each array is null in a new CarData, so callers must allocate them before indexing.
/// </summary>
public struct CarData
{
    public int[] Progress;
    public PartStatus[] Color;
    public PartStatus[] Decal;
    public PartStatus[] Adds;
}

public enum LevelName
{
    _Hangar,
    _Race,
    _Arizona,
    _City,
    _ChinaTown
}

/// <summary>
/// Marked serializable so the wrapped friend list can be serialized as one object.
/// </summary>
[System.Serializable]
public struct FB_FriendLisToSave
{
    public System.Collections.Generic.List<FBUser> friends;
}

public enum ModalWindowType {NoEnouphCoins, BuyGold, SpendGold};

public enum CarPropery{_Speed,_Acceleration,_Break,_Steering,_Health,_Boost, _Jump}

public enum PedalType
{
    Acceleration,
    Break,
    Jump,
    Boost,
    SteerLeft,
    SteerRight
}

public enum MenuButton{
    _Color,
    _Addons,
    _Engine,
    _Decals,
    _Play,
    _HideAll,
    _SubMenu,
    _EngineUpgrade
}

public enum ControlType {_FromAccelerometer,Button}

public enum TrafficGameMode
{
    OneWay,
    TwoWay,
    TimeAtack,
    FreeRide
}

/// <summary>
/// Each constant is a PlayerPrefs key; changing a string leaves values already saved under the old
/// key unreachable.
/// </summary>
public static class PlayerPrefsConst
{
    public const string pp_FB_ID = "FB_ID";
    public const string pp_FB_NAME = "FB_NAME";
    public const string pp_FB_LAST_NAME = "FB_LASTNAME";

    public const string pp_UserHiScore = "HI_SCORE_USER";
    public const string pp_ModeHiScore = "HI_SCORE_MODE";

    public const string pp_DayInRow = "DAILY_BONUS_inRow";
    public const string pp_LastDate = "DAILY_BONUS_LastDate";

    public const string pp_LastTime = "SPIN_LastTime";
    public const string pp_PurchasedAttempt = "SPIN_PurchasedAttempt";
    public const string pp_FreeSpin = "SPIN_FreeCount";

    public const string pp_FacebookFriends = "FB_Friends";
    public const string pp_FacebookFriends_LastUpdate = "FB_Fr_LastUpdate";

    public const string pp_tmp_XP_FroRace = "tmp_XP_Race";

    public const string pp_REMOVE_ADS = "noADS";
    public const int pp_REMOVE_ADS_VALUE = 100;
    public const string pp_CountRaceForADS = "SessionRaceCount";

    public const string pp_ControlType = "CntrlType";
}

public enum FBUserStatus{_Installed, _InviteSended, _InviteAccepted, _Invited}
