/*
 * Shows the end-of-race results window, turns the race figures into coins, saves them to the
 * player's data and reports scores and achievements. ShowFinalTable fills the labels, animates the
 * rows open, credits coins, score and XP, reports to the leaderboard and achievement service, and
 * marks a new record. The two buttons lead on: Try Again reloads the current scene at once. Exit
 * counts finished races in PlayerPrefs, shows an interstitial ad once the count reaches 3, and
 * only then fades out and loads scene 0 through OnAdsEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class HUD_FinalTable : MonoBehaviour
{

    public GameObject objWindow;
    public Transform[] Rows;
    public Text labelScore;
    public Text labelCoinsDistance;
    public Text labelDataDistance;
    public Text labelCoinsNearMiss;
    public Text labelDataNearMiss;
    public Text labelCoinsMaxSpeedTime;
    public Text labelDataMaxSpeedTime;
    public Text labelCoinsTwoWay;
    public Text labelCoinsTotal;
    public Text labelXP;
    public Text labelHiScore;
    public RectTransform rectNewRecord;
    public Button buttonTryAgain;
    public Button buttonExit;

    /// <summary>
    /// Listeners are added on enable and all removed on disable, so re-enabling the window does not
    /// stack duplicate handlers on the buttons.
    /// </summary>
    void OnEnable()
    {
        buttonExit.onClick.AddListener(GoToHangar);
        buttonTryAgain.onClick.AddListener(Restart);        
    }



    void OnDisable()
    {
        buttonExit.onClick.RemoveAllListeners();
        buttonTryAgain.onClick.RemoveAllListeners();
    }

    void GoToHangar()
    {
        Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._Click);
        SceneFader.ScreenToFade = 0;
        ADSControl ads = new ADSControl(); ads.AdsBanner(false);
        // The counter persists between sessions and only goes back to 0 when an ad reports success
        // in OnAdsEnd; a failed or skipped ad leaves it at 3 or more, so the next exit tries
        // again.
        int rCount = PlayerPrefs.GetInt(PlayerPrefsConst.pp_CountRaceForADS); rCount++; PlayerPrefs.SetInt(PlayerPrefsConst.pp_CountRaceForADS, rCount);
        if (rCount >= 3)
        {
            new ADSControl().ShowInter(OnAdsEnd);
        }
        else
        {
            OnAdsEnd(false);
        }
    }

    void LoadHangar()
    {
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// status is the ad result, or false when no ad was due. In both cases the screen fades over
    /// 0.5 s and LoadHangar runs as the fade's callback.
    /// </summary>
    void OnAdsEnd(bool status)
    {
        if (status)
        {
            PlayerPrefs.SetInt(PlayerPrefsConst.pp_CountRaceForADS, 0);
        }

        EventManager.Broadcast<int, float, UnityAction>(GameEvent._HUD_Fade, 1, 0.5f, LoadHangar);
    }

    /// <summary>
    /// Coins per race, traced with distance 2345, nearMiss 7, hightSpeed 12.37 and twoWay 5:
    /// 2345/10 = 234 (integer division), 7*10 = 70, FloorToInt(123.7) = 123, plus 5, giving 432
    /// coins. The speed figure is shown floored to one decimal, "12.3".
    /// </summary>
    public void ShowFinalTable(int score, int distance, int nearMiss, float hightSpeed, int twoWay, int XP, int currentHiScore)
    {

        Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._Click);
        Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._FinalWindow);

        ADSControl ads = new ADSControl(); ads.AdsBanner(true);

        int moneyEarned = 0;

        labelScore.text = score.ToString();

        labelDataDistance.text = distance.ToString();
        labelCoinsDistance.text = (distance / 10).ToString();
        moneyEarned += distance / 10;

        labelDataNearMiss.text = nearMiss.ToString();
        labelCoinsNearMiss.text = (nearMiss * 10).ToString();
        moneyEarned += (nearMiss * 10);

        labelDataMaxSpeedTime.text = string.Format("{0,3:N1}", (Mathf.FloorToInt(hightSpeed * 10) / 10f));
        labelCoinsMaxSpeedTime.text = (Mathf.FloorToInt(hightSpeed * 10)).ToString();
        moneyEarned += Mathf.FloorToInt(hightSpeed * 10);

        labelCoinsTwoWay.text = twoWay.ToString();
        moneyEarned += twoWay;

        labelXP.text = XP.ToString();
        labelCoinsTotal.text = moneyEarned.ToString();


        // Rows are flattened before the window is shown, so they do not appear at full size for a
        // frame before the animation starts.
        for (int i = 0; i < Rows.Length; i++)
        {
            Rows[i].localScale = new Vector3(1, 0, 1f);
        }

        objWindow.SetActive(true);

        for (int c = 0; c < Rows.Length; c++)
        {
            // Row c starts growing at 0.1*c seconds, so with 5 rows the last one starts at 0.4 s
            // and finishes at 0.5 s.
            Rows[c].DOScaleY(1f, 0.1f).SetDelay(0.1f * c);
        }

        // Set current record to SharedPrefs
        HiScore hs = new HiScore();
        hs.SetHiScoreAfterRace(PlayerData.ActiveCar, score, GameSettings._TrafficType);

        // Update data from current race, in player settings
        PlayerData.Currency_INC(GameCurrency.Coins, moneyEarned);
        PlayerData.Currency_INC(GameCurrency.Score, score);
        // twoWay is counted twice: once as coins above and once as extra XP here.
        PlayerData.IncXP(XP + twoWay);


        if (Social.localUser.authenticated)
        {
            // The reported value is the player's total score currency, read after this race's
            // score was added on the line above, so that order must be kept.
            Social.ReportScore(PlayerData.Currency_GET(GameCurrency.Score), "LEADERBOARD_SCORE_ID", (bool success) =>
            {
                if (success)
                {
                    Debug.Log("<color=orange>Leaderboard updatet</color>");
                }
                else
                {
                    Debug.Log("<color=orange>Leaderboard update ERROR</color>");
                }
            });
        }

        // Update distance metter
        SummaryStatistics dist = new SummaryStatistics();
        dist.SaveStats(distance, nearMiss, Mathf.FloorToInt(hightSpeed), 1);
        // The distance achievements test whatever GetStats returns after this race has been saved,
        // not this race's distance alone.
        int AchievementDistans = dist.GetStats().Distance;

        // Achievements
        GPSAchievements GPSEnv = new GPSAchievements();

        GPSEnv.SetAchievementsInc("ACHIEVEMENT_RACER_ID", 1);
        GPSEnv.SetAchievementsInc("ACHIEVEMENT_DRIVER_ID", 1);
        GPSEnv.SetAchievementsInc("ACHIEVEMENT_FAST_DRIVER_ID", 1);

        if (AchievementDistans >= 10000)
        {
            GPSEnv.SetAchievements("ACHIEVEMENT_DIST_10KM_ID");

            // The two level-specific achievements are only checked once the 10000 threshold is
            // met.
            if (GameSettings.CurrentLevelName == LevelName._City)
            {
                GPSEnv.SetAchievements("ACHIEVEMENT_NIGHT_DRIVING_ID");
            }

            if (GameSettings.CurrentLevelName == LevelName._ChinaTown)
            {
                GPSEnv.SetAchievements("ACHIEVEMENT_CHINATOWN_RACER_ID");
            }
        }
        if (AchievementDistans >= 30000) GPSEnv.SetAchievements("ACHIEVEMENT_DIST_30KM_ID");
        if (AchievementDistans >= 50000) GPSEnv.SetAchievements("ACHIEVEMENT_DIST_50KM_ID");

        if (moneyEarned >= 500) GPSEnv.SetAchievements("ACHIEVEMENT_COINS_500_ID");
        if (moneyEarned >= 1000) GPSEnv.SetAchievements("ACHIEVEMENT_COINS_1000_ID");
        if (moneyEarned >= 5000) GPSEnv.SetAchievements("ACHIEVEMENT_COINS_5000_ID");

        rectNewRecord.gameObject.SetActive(false);
        if (score > currentHiScore)
        {
            // The badge starts hidden at triple size. After a 1 s delay it is switched on as its
            // tween starts and shrinks to normal size with an overshoot.
            rectNewRecord.localScale = new Vector3(3f, 3f, 3f);
            rectNewRecord.DOScale(1f, 0.4f).SetDelay(1f).SetEase(Ease.OutBack)
                .OnStart(() => { rectNewRecord.gameObject.SetActive(true); });
            labelHiScore.text = score.ToString();
        }
        else
        {
            labelHiScore.text = currentHiScore.ToString();
        }

        ESystem.SetFocus(buttonTryAgain.gameObject);
    }


    /// <summary>
    /// Restarting skips the ad counter and fade used by Exit and reloads the current scene by its
    /// build index.
    /// </summary>
    void Restart()
    {
        Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._Click);
        SceneFader.ScreenToFade = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        ADSControl ads = new ADSControl(); ads.AdsBanner(false);
    }

}
