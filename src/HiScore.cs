/*
 * Holds the player's best score per car and per game mode in static storage shared by all HiScore
 * instances. LocalDataSaver loads the local scores through the localDB_ methods.
 * firebase_SetDBHiScore records the database copy and writes back a higher local score.
 * SetHiScoreAfterRace updates both records after a race, saves locally, and writes to the database
 * when the new score beats its copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class HiScore
{
    #region Beheviour
    /// <summary>
    /// Database copy of each car's score, compared with CarsHiScore to decide when to write a
    /// higher score.
    /// </summary>
    static int[] DBHiScore;
    static int[] CarsHiScore;

    static Dictionary<TrafficGameMode, int> GameModeHiScore;

    public HiScore()
    {
        if (CarsHiScore == null)
        {
            CarsHiScore = new int[PlayerData.CarsCount];
        }

        if (DBHiScore == null)
        {
            DBHiScore = new int[PlayerData.CarsCount];
        }

        if (GameModeHiScore == null)
        {
            GameModeHiScore = new Dictionary<TrafficGameMode, int>();
        }
    }
    public void firebase_SetDBHiScore(int carid, int score)
    {
        // Car ids past the end of the array are ignored.
        if (carid < DBHiScore.Length)
        {
            DBHiScore[carid] = score;
        }
        if (carid < DBHiScore.Length && GetCarHiScore(carid) > DBHiScore[carid])
        {
            //rewrite more hiscore
            DBController db = new DBController();
            db.UpdateHiScore(carid, CarsHiScore[carid]);
        }
    }
    public void localDB_ReadHiScore(int[] Data)
    {
        // Replaces the array with the loaded one, so its length follows the saved data rather than
        // CarsCount.
        CarsHiScore = Data;
        EventManager.Broadcast(GameEvent._SetHiScore);
    }

    public void localDB_ReadGameModeHiScore(string Data)
    {
        // Data alternates key and value, split on ';': "0;120;1;80" sets mode 0 to 120 and mode 1
        // to 80. A non-numeric key is skipped, and a value that fails to parse becomes 0.
        string[] arr = Data.Split(';');
        for (int i = 0; i < arr.Length; i++)
        {
            int key = 0;
            if (int.TryParse(arr[i], out key))
            {
                i++;
                int value = 0;
                int.TryParse(arr[i], out value);
                GameModeHiScore[(TrafficGameMode)key] = value;
            }
        }
    }

    public void SetHiScoreAfterRace(int CarID, int newScore, TrafficGameMode mode)
    {
        if (CarsHiScore[CarID] < newScore)
        {
            CarsHiScore[CarID] = newScore;
            EventManager.Broadcast(GameEvent._SetHiScore);
            //Save local
            LocalDataSaver db_local = new LocalDataSaver();
            db_local.SaveLocalHiScore(CarID);
            if (newScore > DBHiScore[CarID])
            {
                DBController db = new DBController();
                db.SaveHiScore(CarID, newScore);
            }
        }

        // The mode score is updated apart from the car score, and the first score for a mode is
        // always stored.
        int _data = 0;
        if (GameModeHiScore.TryGetValue(mode, out _data))
        {
            if (_data < newScore)
            {
                GameModeHiScore[mode] = newScore;
                //Save local
                LocalDataSaver db_local = new LocalDataSaver();
                db_local.SaveLocalHiScore(CarID);
            }
        }
        else
        {
            GameModeHiScore[mode] = newScore;
            LocalDataSaver db_local = new LocalDataSaver();
            db_local.SaveLocalHiScore(CarID);
        }
    }

    public int GetCarHiScore(int CarID)
    {
        if (CarID >= 0 && CarID < CarsHiScore.Length)
        {
            return CarsHiScore[CarID];
        }
        return 0;
    }

    public int[] GetAllHiScore()
    {
        return CarsHiScore;
    }

    public int GetModeHiScore(TrafficGameMode mode)
    {
        int _data = 0;
        GameModeHiScore.TryGetValue(mode, out _data);
        return _data;
    }

    #endregion
}
