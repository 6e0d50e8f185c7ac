/*
 * Persists player progress in PlayerPrefs, storing ints directly and int arrays as colon-joined
 * strings. ReadAllData restores everything at startup and treats a missing resources key as a new
 * player. In both cases it then loads the hi-scores and broadcasts _ReadDataFromDBComplete.
 * Per-car data uses keys built from pp_CarPrefix, the car index and the CarDataType name, and
 * SaveCarData writes the same keys that ReadAllData reads.
 */
using System.Linq;
using UnityEngine;

public class LocalDataSaver
{
    const string pp_ActiveCar = "UD_ActiveCar";
    const string pp_Resources = "UD_Resources";
    const string pp_XP = "UD_XP";
    const string pp_CarStatus = "UD_CarStatus";
    const string pp_MapStatus = "UD_MapStatus";
    const string pp_CarPrefix = "UD_car";

    #region Read
    private struct SaveCar
    {
        public int id;
        public int[] Colors;
        public int[] Decals;
        public int[] Progress;
        public int[] Addons;
    }

    public void ReadAllData()
    {
        if (!PlayerPrefs.HasKey(pp_Resources))
        {
            PlayerData.InitResourcesForNewUser();
        }
        else
        {
            PlayerData.SetActiveCarFromDB(ReadIntData(pp_ActiveCar));

            PlayerData.InitXP(ReadIntData(pp_XP));
            PlayerData.ReadDataFromDB(ReadStringToArray(pp_Resources));
            var carData = ReadStringToArray(pp_CarStatus);
            // Length > 1 tells real data apart from the one-element default that ReadStringToArray
            // returns for a missing key.
            if (carData != null && carData.Length > 1)
            {
                new CarBalance().ReadStatusFromDB(carData);
            }

            carData = ReadStringToArray(pp_MapStatus);
            if (carData != null && carData.Length > 1)
            {
                new MapBalance().ReadStatusFromDB(ReadStringToArray(pp_MapStatus));
            }

            CarsData carsData = new CarsData();
            for (int c = 0; c < PlayerData.CarsCount; c++)
            {
                // Keys join the prefix, the index and the enum name, so car 2's colours are read
                // from "UD_car2_Color".
                var car_colors = ReadStringToArray(pp_CarPrefix + c + CarDataType._Color);
                if (car_colors.Length > 1)
                {
                    // Saved ints are cast back to PartStatus by value.
                    var clrStatus = System.Array.ConvertAll(car_colors, value => (PartStatus)value);
                    carsData.SetColorStatusFromDB(c, clrStatus, false);
                }
                var car_decals = ReadStringToArray(pp_CarPrefix + c + CarDataType._Decals);
                if (car_decals.Length > 1)
                {
                    var declStatus = System.Array.ConvertAll(car_decals, value => (PartStatus)value);
                    carsData.SetDecalStatusFromDB(c, declStatus);
                }
                var car_progres = ReadStringToArray(pp_CarPrefix + c + CarDataType._Upgrades);
                if (car_progres.Length > 1)
                {
                    CarsData cd = new CarsData();
                    cd.ReadFromDBCarProgress(c, car_progres);
                }
                var addons_data = ReadStringToArray(pp_CarPrefix + c + CarDataType._Addons);
                if (addons_data.Length > 1)
                {
                    var addonsStatus = System.Array.ConvertAll(addons_data, value => (PartStatus)value);
                    carsData.SetAddonsStatusFromDB(c, addonsStatus);
                }
            }
        }
        // Hi-scores are read on both branches, new player or not.
        ReadLocalHiScore();
        EventManager.Broadcast(GameEvent._ReadDataFromDBComplete);
    }
    int ReadIntData(string key)
    {
        return PlayerPrefs.GetInt(key);
    }
    /// <summary>
    /// Returns a one-element array holding 0 when the key is missing, which is why callers check
    /// Length &gt; 1; a stored "3:0:1" becomes {3, 0, 1}. int.Parse throws on any non-numeric part.
    /// </summary>
    int[] ReadStringToArray(string key)
    {
        //recover the data
        int[] arr = new int[1];
        if (PlayerPrefs.HasKey(key))
        {
            string datas = PlayerPrefs.GetString(key);
            string[] dataArr = datas.Split(':');
            arr = System.Array.ConvertAll(dataArr, int.Parse);
        }
        return arr;
    }
    #endregion

    #region Save
    public enum CarDataType { _Color, _Decals, _Upgrades, _Addons }
    public void SaveActiveCar(int actvieCar)
    {
        PlayerPrefs.SetInt(pp_ActiveCar, actvieCar);
    }
    public void SaveResurces(int[] Resources)
    {
        SaveArrayInString(Resources, pp_Resources);
    }
    public void SaveXP(int XP)
    {
        PlayerPrefs.SetInt(pp_XP, XP);
    }
    public void SaveCarStatus(int[] Status)
    {
        SaveArrayInString(Status, pp_CarStatus);
    }
    public void SaveMapStatus(int[] Status)
    {
        SaveArrayInString(Status, pp_MapStatus);
    }
    /// <summary>
    /// Reads the car's current state from CarsData and writes it under the key ReadAllData uses for
    /// that car and type.
    /// </summary>
    public void SaveCarData(int i, CarDataType type)
    {
        CarsData carsData = new CarsData();
        switch (type)
        {
            case CarDataType._Color:
                {
                    var clr = carsData.GetCarsSkinStatus(SkinType._Color, i);
                    var data = System.Array.ConvertAll(clr, value => (int)value);
                    SaveArrayInString(data, pp_CarPrefix + i + type);
                    break;
                }
            case CarDataType._Decals:
                {
                    var decl = carsData.GetCarsSkinStatus(SkinType._Decal, i);
                    var data = System.Array.ConvertAll(decl, value => (int)value);
                    SaveArrayInString(data, pp_CarPrefix + i + type);
                    break;
                }
            case CarDataType._Upgrades:
                {
                    SaveArrayInString(carsData.GetCarProgress(i), pp_CarPrefix + i + type);
                    break;
                }
            case CarDataType._Addons:
                {
                    var addons = carsData.GetAddonsStatus(i);
                    var data = System.Array.ConvertAll(addons, value => (int)value);
                    SaveArrayInString(data, pp_CarPrefix + i + type);
                    break;
                }
        }
    }
    void SaveArrayInString(int[] arr, string key)
    {
        // Inverse of ReadStringToArray: {3, 0, 1} becomes "3:0:1". A one-element array is saved as
        // a single number, and ReadAllData's Length > 1 checks then treat it as missing.
        string newDBString = string.Join(":", arr.Select(i => i.ToString()).ToArray());
        PlayerPrefs.SetString(key, newDBString);
    }
    /// <summary>
    /// Always writes all car hi-scores and the score of every TrafficGameMode, so any caller saves
    /// the full set. Mode data alternates id and score; for modes with values 0 and 1 and scores
    /// 120 and 0 this gives "0;120;1;0", the format localDB_ReadGameModeHiScore parses.
    /// </summary>
    public void SaveLocalHiScore(int carID)
    {
        HiScore hiscore = new HiScore();
        SaveArrayInString(hiscore.GetAllHiScore(), PlayerPrefsConst.pp_UserHiScore);
        var values = System.Enum.GetValues(typeof(TrafficGameMode));
        string save = string.Empty;       
        string s_delim = string.Empty;
        foreach (TrafficGameMode mode in values)
        {
            save += $"{s_delim}{(int)mode}";
            save += $";{hiscore.GetModeHiScore(mode)}";
            s_delim = ";";
        }
        PlayerPrefs.SetString(PlayerPrefsConst.pp_ModeHiScore, save);
    }
    void ReadLocalHiScore()
    {
        int[] hArr = ReadStringToArray(PlayerPrefsConst.pp_UserHiScore);
        // A one-element array means nothing was saved, so the in-memory car scores stay as they
        // are.
        if(hArr.Length > 1)
        {
            HiScore _h = new HiScore();
            _h.localDB_ReadHiScore(hArr);
        }
        if (PlayerPrefs.HasKey(PlayerPrefsConst.pp_ModeHiScore))
        {
            string data = PlayerPrefs.GetString(PlayerPrefsConst.pp_ModeHiScore);
            HiScore _h = new HiScore();
            _h.localDB_ReadGameModeHiScore(data);
        }
    }
    #endregion
}
