/*
 * Checks how race results and player data reach the online services: high scores in the Firebase
 * database under users, the Facebook id, hiscore and the car index; Facebook friends and invites;
 * achievements and the leaderboard; and banner, video and interstitial ads. Player resets saved
 * data and signs in a Facebook account with the given friends. Seed and Stored write and read
 * database paths. Host.Load then starts the game, so syncing at connection runs before any race.
 * Crash and CrashAndFinish drive a race to the continue window or the final table.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Database;
using GoogleMobileAds;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OnlineTests
{
    [Fact]
    public void ANewBestScoreGoesOnlineAndAHigherLocalBestIsWrittenBackAtConnection()
    {
        // The local best for car 1 is 70 and the database holds 50, so connecting writes the
        // higher 70 back; the race score then lands under car 0, the car a fresh player drives.
        Player("100");
        PlayerPrefs.SetString("HI_SCORE_USER", "0:70:0");
        Seed("users/100/hiscore/1", 50);
        Host.Load();

        Assert.Equal(70L, Stored("users/100/hiscore/1"));
        CrashAndFinish();
        Assert.Equal(long.Parse(RaceScene.Hud.FinalTable.labelScore.text), Stored("users/100/hiscore/0"));

        // A two-entry local string raises car 1 to 80 and leaves the seeded car-2 value of 10
        // untouched.
        PlayerPrefs.SetString("HI_SCORE_USER", "0:80");
        Seed("users/100/hiscore/2", 10);
        Host.Load();
        Assert.Equal(80L, Stored("users/100/hiscore/1"));
        Assert.Equal(10L, Stored("users/100/hiscore/2"));
    }

    [Fact]
    public void AHigherStoredOnlineBestIsKeptAgainstALowerRaceScoreAndLocalBest()
    {
        Player("100");
        PlayerPrefs.SetString("HI_SCORE_USER", "0:70:0");
        // Stored bests of 5000 and 500 exceed both the race score and the local 70, so neither is
        // lowered.
        Seed("users/100/hiscore/0", 5000);
        Seed("users/100/hiscore/1", 500);
        Host.Load();
        CrashAndFinish();

        Assert.Equal(5000L, Stored("users/100/hiscore/0"));
        Assert.Equal(500L, Stored("users/100/hiscore/1"));
    }

    [Fact]
    public void FriendsBestsAreReadFromTheDatabaseCachedAndShownInTheLeaderboardRows()
    {
        Player("100", new FacebookUser("201", "Ann", "Lee"), new FacebookUser("202", "Bob", "Ray"),
            new FacebookUser("203", "Cy", "Fox"), new FacebookUser("204", "Di", "Kim"));
        Seed("users/201/hiscore/0", 9500);
        Seed("users/202/hiscore/0", 9400);
        Seed("users/203/hiscore/0", 2);
        Seed("users/204/hiscore/0", 1);
        Host.Load();

        // Friend bests are read at connection, the refresh time is recorded, and the friends list
        // is cached as JSON in PlayerPrefs.
        Assert.True(PlayerPrefs.HasKey("FB_Fr_LastUpdate"));
        Assert.Contains("\"hiscore\":9500", PlayerPrefs.GetString("FB_Friends"));
        CrashAndFinish();
        var rows = Rows();
        // Rows run from highest score down, with the player's own race score placed among the
        // friends; each name is first and last joined by a tab.
        Assert.Equal(new[] { "Ann\tLee", "9500" }, new[] { rows[0].labelName.text, rows[0].labelScore.text });
        Assert.Equal(new[] { "Bob\tRay", "9400" }, new[] { rows[1].labelName.text, rows[1].labelScore.text });
        Assert.Equal(new[] { "Me\tRacer", RaceScene.Hud.FinalTable.labelScore.text }, new[] { rows[2].labelName.text, rows[2].labelScore.text });
        Assert.Equal(new[] { "Di\tKim", "1" }, new[] { rows[4].labelName.text, rows[4].labelScore.text });
    }

    [Fact]
    public void AFriendsScoreIsReadAgainOnlyAfterTheUpdatePeriod()
    {
        Player("100", new FacebookUser("201", "Ann", "Lee"));
        Seed("users/201/hiscore/0", 9500);
        Host.Load();
        Seed("users/201/hiscore/0", 9900);

        // A value changed right after loading is not fetched again, so the cached 9500 still
        // shows. Moving the last update 90 minutes back makes the next load read 9900 and refresh
        // the cache.
        Host.Load();
        Assert.Equal("9500", Rows()[0].labelScore.text);
        Assert.Contains("\"hiscore\":9500", PlayerPrefs.GetString("FB_Friends"));

        PlayerPrefs.SetString("FB_Fr_LastUpdate", DateTime.Now.AddMinutes(-90).ToBinary().ToString());
        Host.Load();
        Assert.Equal("9900", Rows()[0].labelScore.text);
        Assert.Contains("\"hiscore\":9900", PlayerPrefs.GetString("FB_Friends"));
    }

    [Fact]
    public void SignedOutOfFacebookNoFriendIsReadNoScoreIsWrittenAndAnInviteGivesNoHearts()
    {
        Player("100", new FacebookUser("201", "Ann", "Lee"));
        // With no Facebook session, friend scores are not read and Connect adds no heart for the
        // picked invite. After finishing only the first row shows, and the database holds only the
        // seeded friend, so the player's score was not written.
        FacebookAccount.HasSession = false;
        FacebookAccount.RequestPicks = new[] { "301" };
        Seed("users/201/hiscore/0", 9500);
        Host.Load();
        PlayerData.Currency_DEC(GameCurrency.Heart, PlayerData.Currency_GET(GameCurrency.Heart));
        Crash();
        var window = RaceScene.Hud._HUD_FinalContinue;

        window.buttonUse1heart.onClick.Invoke();
        window.buttonConnectToFB.onClick.Invoke();
        Assert.Equal(0, PlayerData.Currency_GET(GameCurrency.Heart));
        Assert.True(window.objWindow.activeSelf);
        window.buttonFinish.onClick.Invoke();

        Assert.DoesNotContain("201", PlayerPrefs.GetString("FB_Friends"));
        Assert.True(Rows()[0].gameObject.activeSelf);
        Assert.False(Rows()[1].gameObject.activeSelf);
        Assert.Equal(new[] { "201" }, ((Dictionary<string, object>)Stored("users")).Keys);
    }

    [Fact]
    public void AchievementsAndTheLeaderboardScoreReachPlayGamesAfterARace()
    {
        Host.Fresh();
        // Total distance starts at 9990 so one race completes the 10 km achievement; earlier
        // reports are removed so only this race's reports are seen.
        PlayerPrefs.SetInt("STATS_Distance", 9990);
        Host.Load();
        Social.ReportedProgress.Remove("ACHIEVEMENT_DIST_10KM_ID");
        Social.ReportedProgress.Remove("ACHIEVEMENT_NIGHT_DRIVING_ID");
        Social.ReportedScores.Remove("LEADERBOARD_SCORE_ID");
        int racer = Steps("ACHIEVEMENT_RACER_ID");
        CrashAndFinish();

        Assert.Equal(racer + 1, Steps("ACHIEVEMENT_RACER_ID"));
        Assert.Equal(100.0, Social.ReportedProgress["ACHIEVEMENT_DIST_10KM_ID"]);
        Assert.Equal(100.0, Social.ReportedProgress["ACHIEVEMENT_NIGHT_DRIVING_ID"]);
        Assert.Equal(long.Parse(RaceScene.Hud.FinalTable.labelScore.text), Social.ReportedScores["LEADERBOARD_SCORE_ID"]);
    }

    [Fact]
    public void AWatchedVideoContinuesTheRaceAndBannersShowInThePauseContinueAndFinalWindows()
    {
        var car = Host.StartRace();
        var hud = RaceScene.Hud;
        RaceScene.Pedal(PedalType.Acceleration).OnPointerDown(null);
        Engine.Run(1f);
        hud.buttonSettings.onClick.Invoke();
        // Banners show while paused and hide on resume; after the crash a banner shows again in
        // the continue window.
        Assert.True(AdNetwork.BannerShowing);
        hud._HUD_RacePause.btnResume.onClick.Invoke();
        Assert.False(AdNetwork.BannerShowing);

        Crash();
        Assert.True(AdNetwork.BannerShowing);
        int videos = AdNetwork.VideosShown;
        // Watching the video plays one ad, hides the banner and the window, and continues the race
        // without spending a heart: all three remain after the 4.5 s restart.
        hud._HUD_FinalContinue.buttonViewVideoAd.onClick.Invoke();
        Assert.Equal(videos + 1, AdNetwork.VideosShown);
        Assert.False(AdNetwork.BannerShowing);
        Assert.False(hud._HUD_FinalContinue.objWindow.activeSelf);
        Engine.Run(4.5f);
        Assert.True(car.isActive);
        Assert.Equal(3, PlayerData.Currency_GET(GameCurrency.Heart));

        // The second crash goes to the final table, where a banner shows again.
        RunUntil(() => hud.FinalTable.objWindow.activeSelf);
        Assert.True(AdNetwork.BannerShowing);
    }

    [Fact]
    public void EveryThirdExitToTheHangarShowsAnInterstitialAndResetsTheRaceCount()
    {
        Host.Fresh();
        // Each exit to the hangar moves SessionRaceCount through 1, 2, then 0. Only the third exit
        // shows an interstitial, and no banner shows in the hangar.
        for (int race = 1; race <= 3; race++)
        {
            int shown = AdNetwork.InterstitialsShown;
            Host.Load();
            CrashAndFinish();
            RaceScene.Hud.FinalTable.buttonExit.onClick.Invoke();
            Engine.Run(1f);

            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.False(AdNetwork.BannerShowing);
            Assert.Equal(race == 3 ? shown + 1 : shown, AdNetwork.InterstitialsShown);
            Assert.Equal(race % 3, PlayerPrefs.GetInt("SessionRaceCount"));
        }
    }

    [Fact]
    public void RemoveAdsStopsBannersAndInterstitialsButNotTheRewardedVideo()
    {
        Host.Fresh();
        PlayerPrefs.SetInt(PlayerPrefsConst.pp_REMOVE_ADS, PlayerPrefsConst.pp_REMOVE_ADS_VALUE);
        // Starting at 2 makes the coming exit the third one, which would show an interstitial
        // without the remove-ads flag.
        PlayerPrefs.SetInt("SessionRaceCount", 2);
        Host.Load();
        var hud = RaceScene.Hud;
        RaceScene.Pedal(PedalType.Acceleration).OnPointerDown(null);
        Engine.Run(1f);
        hud.buttonSettings.onClick.Invoke();
        Assert.False(AdNetwork.BannerShowing);
        hud._HUD_RacePause.btnResume.onClick.Invoke();

        Crash();
        Assert.False(AdNetwork.BannerShowing);
        int videos = AdNetwork.VideosShown;
        hud._HUD_FinalContinue.buttonViewVideoAd.onClick.Invoke();
        Assert.Equal(videos + 1, AdNetwork.VideosShown);
        Assert.False(hud._HUD_FinalContinue.objWindow.activeSelf);

        RunUntil(() => hud.FinalTable.objWindow.activeSelf);
        Assert.False(AdNetwork.BannerShowing);
        int shown = AdNetwork.InterstitialsShown;
        hud.FinalTable.buttonExit.onClick.Invoke();
        Engine.Run(1f);
        Assert.Equal(shown, AdNetwork.InterstitialsShown);
    }

    [Fact]
    public void InvitingFriendsFromTheContinueWindowAddsAHeartForEachNewFriend()
    {
        Player("100", new FacebookUser("201", "Ann", "Lee"));
        // Of the three picks, 201 is already a friend, so only 301 and 302 count: two hearts and
        // two achievement steps, after which the offer closes and the continue window returns.
        FacebookAccount.RequestPicks = new[] { "201", "301", "302" };
        Host.Load();
        PlayerData.Currency_DEC(GameCurrency.Heart, PlayerData.Currency_GET(GameCurrency.Heart));
        int steps = Steps("YOUR_FB_FRIENDS_ACHIEVEMENT_ID");
        Crash();
        var window = RaceScene.Hud._HUD_FinalContinue;

        window.buttonUse1heart.onClick.Invoke();
        Assert.True(window.objAddHeart.activeSelf);
        Assert.False(window.objWindow.activeSelf);
        window.buttonConnectToFB.onClick.Invoke();

        Assert.Equal(2, PlayerData.Currency_GET(GameCurrency.Heart));
        Assert.Equal(steps + 2, Steps("YOUR_FB_FRIENDS_ACHIEVEMENT_ID"));
        Assert.False(window.objAddHeart.activeSelf);
        Assert.True(window.objWindow.activeSelf);
    }

    static void Player(string fbid, params FacebookUser[] friends)
    {
        Host.Fresh();
        // An empty friends cache and zero local bests give each test a known starting point.
        PlayerPrefs.SetString("FB_Friends", "{\"friends\":[]}");
        PlayerPrefs.SetString("HI_SCORE_USER", "0:0:0");
        FacebookAccount.Id = fbid;
        FacebookAccount.FirstName = "Me";
        FacebookAccount.LastName = "Racer";
        FacebookAccount.HasSession = true;
        FacebookAccount.Friends.AddRange(friends);
    }

    static void Crash()
    {
        RaceScene.Pedal(PedalType.Acceleration).OnPointerDown(null);
        RunUntil(() => RaceScene.Hud._HUD_FinalContinue.objWindow.activeSelf);
    }

    static void CrashAndFinish()
    {
        Crash();
        RaceScene.Hud._HUD_FinalContinue.buttonFinish.onClick.Invoke();
        Assert.True(RaceScene.Hud.FinalTable.objWindow.activeSelf);
    }

    static void RunUntil(Func<bool> done)
    {
        // Runs in steps of 0.1 s for at most 600 steps, so a condition gets up to 60 seconds of
        // game time.
        for (int i = 0; i < 600 && !done(); i++) Engine.Run(0.1f);
        Assert.True(done());
    }

    static HUD_FBFriend[] Rows() => RaceScene.Hud.FinalTable.GetComponent<FriendsConroller_UI>().FriendsList;

    /// <summary>
    /// Zero when nothing has been reported for the id.
    /// </summary>
    static int Steps(string id) => Social.ReportedSteps.TryGetValue(id, out int steps) ? steps : 0;

    /// <summary>
    /// Starts the write without awaiting the returned task.
    /// </summary>
    static void Seed(string path, object value) => FirebaseDatabase.DefaultInstance.GetReference(path).SetValueAsync(value);

    /// <summary>
    /// Blocks on the read task and returns the snapshot's raw Value, which the tests read as a long
    /// for a number or as a string-keyed dictionary for a node with children.
    /// </summary>
    static object Stored(string path) => FirebaseDatabase.DefaultInstance.GetReference(path).GetValueAsync().Result.Value;
}
