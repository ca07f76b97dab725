/*
 * Tests drive the daily challenge screen through the scene that DailyChallengeScene builds and the
 * frame loop of StandIn, then check its panels, labels and stored preferences after downloads,
 * countdowns, button presses, video results and sign-in. Each test starts from Open or Resume.
 * Resume writes the deadline key before Open, so the screen finds a future check time and skips
 * the download. Serve, server and data come from World and supply the server replies.
 * StandIn.Reset between phases plays the part of a restart, and the first test checks that the
 * downloaded rankings are still shown after it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DailyChallengeTests : World
{
    /// <summary>
    /// Version 1 is accepted, while a 2 brings up the version error panel below; the first entry of
    /// levels is stored as Today and the second as Tomorrow.
    /// </summary>
    const string Levels = "{\"version\":1,\"today\":52,\"next\":60,\"levels\":[\"352\",\"353\"]}";
    /// <summary>
    /// Times of 10000, 20000 and 30000 render as 0:10.000, 0:20.000 and 0:30.000, so time is in
    /// milliseconds.
    /// </summary>
    const string Ranking = "{\"version\":1,\"pos\":-1,\"data\":[{\"name\":\"A\",\"time\":10000,\"streak\":1},{\"name\":\"B\",\"time\":20000,\"streak\":1},{\"name\":\"C\",\"time\":30000,\"streak\":1}]}";

    /// <summary>
    /// Set by each Open; after the screen reloads its scene, it compares equal to null.
    /// </summary>
    DailyChallenge screen;

    // The scene as the engine loads it; Start runs on the first frame.
    void Open()
    {
        // The countdown test expects sceneLoaded to report this build index when the screen
        // reloads itself.
        StandIn.scene = 3;
        // The persistent objects and the screen are both built before the Frame call that runs
        // Start.
        DailyChallengeScene.BuildPersistent();
        screen = DailyChallengeScene.BuildScreen();
        StandIn.Frame();
    }

    // A screen whose stored deadline is still ahead, so that it resumes the countdown.
    void Resume(int seconds)
    {
        // A tick is 100 ns, so seconds * 10000000 converts seconds to ticks. The label shows
        // Resume(60) as 00h 00m 59s, just under a minute once Start runs.
        PlayerPrefs.SetString("NEXT_LEVELS_CHECK", (DateTime.Now.Ticks + seconds * 10000000L).ToString());
        Open();
    }

    /// <summary>
    /// Reads the TextMeshPro labels of the rankings; the timer uses a UI Text instead.
    /// </summary>
    static string Text(GameObject label)
    {
        return label.GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void DownloadStoresTheLevelsAndFillsTheScreen()
    {
        // Arguments alternate request name and reply; yesterday's first name becomes Ana so the
        // two leaderboards can be told apart.
        Serve("levels.php", Levels, "getAppRankingYesterday", Ranking.Replace("\"A\"", "\"Ana\""), "getAppRanking", Ranking);
        Open();
        Assert.True(screen.downloadPanel.activeSelf);
        // The result is asserted, so a download that never finishes fails the test.
        Assert.True(StandIn.RunUntil(() => !screen.downloadPanel.activeSelf));

        Assert.Equal(100, screen.progressBar.Value);
        Assert.Equal(1, screen.progressBar.bar.fillAmount);
        Assert.Equal("352", SecurePlayerPrefs.GetString("Today"));
        Assert.Equal("353", SecurePlayerPrefs.GetString("Tomorrow"));
        Assert.True(screen.timer.activeInHierarchy && screen.newIndicator.activeSelf);
        // A fresh download starts the countdown at just under an hour.
        Assert.Equal("00h 59m 59s", screen.timer.GetComponent<Text>().text);
        Assert.StartsWith("1. Ana\n", Text(screen.yesterdayNamesObject));
        Assert.StartsWith("1. A\n", Text(screen.todayNamesObject));

        // After a restart the countdown resumes and the downloaded rankings are still shown.
        StandIn.Reset();
        Open();
        Assert.False(screen.downloadPanel.activeSelf);
        Assert.StartsWith("1. Ana\n", Text(screen.yesterdayNamesObject));
        Assert.StartsWith("1. A\n", Text(screen.todayNamesObject));
    }

    [Fact]
    public void CountdownResumesStopsOnPauseAndReloadsTheSceneAtZero()
    {
        Resume(60);
        int loaded = -1;
        StandIn.sceneLoaded = index => loaded = index;
        Text timer = screen.timer.GetComponent<Text>();
        Assert.False(screen.downloadPanel.activeSelf);
        Assert.Equal("00h 00m 59s", timer.text);

        StandIn.Pause(true);
        // While paused, even a time scale of 50 over RunFor(10) leaves the label unchanged, so
        // paused time is not counted.
        Time.timeScale = 50;
        StandIn.RunFor(10);
        Assert.Equal("00h 00m 59s", timer.text);

        // Back from the background, it counts from the stored deadline.
        PlayerPrefs.SetString("NEXT_LEVELS_CHECK", (DateTime.Now.Ticks + 30000000L).ToString());
        StandIn.Pause(false);
        // A deadline 3 seconds ahead reads 02s, in the same way as Resume(60) reads 59s.
        Assert.Equal("00h 00m 02s", timer.text);
        // The reload must come within the limit of 2 given to RunUntil, and it removes the stored
        // deadline.
        Assert.True(StandIn.RunUntil(() => loaded == 3, 2));
        Assert.False(PlayerPrefs.HasKey("NEXT_LEVELS_CHECK"));
        Assert.True(screen == null);

        // A deadline that passed in the background reloads the scene on resume.
        StandIn.Reset();
        Resume(60);
        loaded = -1;
        StandIn.sceneLoaded = index => loaded = index;
        StandIn.Pause(true);
        // A deadline one second in the past is written while paused.
        PlayerPrefs.SetString("NEXT_LEVELS_CHECK", (DateTime.Now.Ticks - 10000000L).ToString());
        StandIn.Pause(false);
        Assert.True(StandIn.RunUntil(() => loaded == 3, 2));
        Assert.False(PlayerPrefs.HasKey("NEXT_LEVELS_CHECK"));
    }

    [Fact]
    public void PlayOpensTodaysLevel()
    {
        Resume(60);
        // Today's id and the badge are set directly, so the test can see Play copy the id into
        // level_id and hide the badge.
        SecurePlayerPrefs.SetString("Today", "352");
        screen.newIndicator.SetActive(true);

        screen.ButtonPlayPressed();
        StandIn.Frame();

        // Today's level uses mode 1; tomorrow's uses 2.
        Assert.Equal(1, PlayerPrefs.GetInt("PROCEDURAL_MODE"));
        Assert.Equal("352", SecurePlayerPrefs.GetString("level_id"));
        Assert.True(SecurePlayerPrefs.GetBool("PLAYED_TODAY", false));
        Assert.False(screen.newIndicator.activeSelf);
        Assert.Equal("LevelProcedural", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TomorrowOffersTheVideoUntilUnlocked()
    {
        Resume(60);
        SecurePlayerPrefs.SetString("Tomorrow", "353");

        screen.ButtonTomorrowChallengePressed();
        StandIn.Frame();
        Assert.True(screen.rewardedVideoPanel.activeSelf);
        // Without the unlock key the screen offers the video and the scene does not change.
        Assert.Equal("DailyChallenge", SceneManager.GetActiveScene().name);

        SecurePlayerPrefs.SetString("TOMORROW_UNLOCKED", "TOMORROW_UNLOCKED");
        screen.ButtonTomorrowChallengePressed();
        StandIn.Frame();
        Assert.Equal(2, PlayerPrefs.GetInt("PROCEDURAL_MODE"));
        Assert.Equal("353", SecurePlayerPrefs.GetString("level_id"));
        Assert.Equal("LevelProcedural", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RewardedVideoReportsNoFillUnlocksTomorrowAndElseGrantsALevel()
    {
        Resume(60);
        SecurePlayerPrefs.SetString("Tomorrow", "353");
        // With noFill the video fails: the loading panel shows at once and gives way to the error
        // panel on the next frame.
        FyberPlugin.Fyber.noFill = true;
        screen.RewardedVideoAccepted();
        Assert.True(screen.loadingPanel.activeSelf);
        StandIn.Frame();
        Assert.True(screen.errorVideoPanel.activeSelf);
        Assert.False(screen.loadingPanel.activeSelf);

        FyberPlugin.Fyber.noFill = false;
        screen.RewardedVideoAccepted();
        StandIn.Frame();
        Assert.Equal("TOMORROW_UNLOCKED", SecurePlayerPrefs.GetString("TOMORROW_UNLOCKED"));
        // A video accepted on this screen unlocks tomorrow and opens its level, and it writes
        // neither reward_type nor LevelsOpen.
        Assert.False(PlayerPrefs.HasKey("reward_type") || PlayerPrefs.HasKey("LevelsOpen"));
        Assert.Equal("353", SecurePlayerPrefs.GetString("level_id"));
        Assert.Equal("LevelProcedural", SceneManager.GetActiveScene().name);

        // Any other video opens the next level.
        AdsController.Instance.showRewardedVideo(null);
        StandIn.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("LevelsOpen"));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void SignInRefusedShowsTheLoginButtonAndAcceptedLogsInAtTheServer()
    {
        // Serve with no replies leaves the server nothing to return, so the automatic sign-in is
        // refused.
        Serve();
        Resume(60);
        Assert.True(screen.notLoggedPanel.activeSelf && screen.buttonLogin.activeSelf);
        Assert.False(screen.username.activeSelf);

        // Once today's level is played, there is no automatic sign-in: the button signs in.
        StandIn.Reset();
        SecurePlayerPrefs.SetBool("PLAYED_TODAY", true);
        // The sign-in name comes from this variable, and the server records the login as
        // "player-Alex Alex".
        Environment.SetEnvironmentVariable("PLAYER_NAME", "Alex");
        Open();
        Assert.True(screen.buttonLogin.activeSelf);
        Assert.False(screen.notLoggedPanel.activeSelf || screen.username.activeSelf);

        screen.ButtonLoginPressed();
        Assert.False(screen.buttonLogin.activeSelf);
        // The label shows the name followed by a TextMeshPro sprite tag as soon as the button is
        // pressed.
        Assert.StartsWith("Alex <sprite", Text(screen.username));
        Assert.True(screen.username.activeSelf);
        Assert.True(StandIn.RunUntil(() => server.logins.Contains("player-Alex Alex")));
    }

    [Fact]
    public void ServerErrorsShowTheirPanels()
    {
        Serve();
        Open();
        Assert.True(StandIn.RunUntil(() => screen.errorPanel.activeSelf));
        Assert.False(screen.downloadPanel.activeSelf);

        // Serve reads its replies from data, so writing levels.php there makes the retry succeed.
        File.WriteAllText(Path.Combine(data, "levels.php"), Levels);
        screen.OnRetryErrorPanel();
        Assert.True(screen.downloadPanel.activeSelf);
        Assert.True(StandIn.RunUntil(() => !screen.downloadPanel.activeSelf));
        Assert.False(screen.errorPanel.activeSelf);
        Assert.Equal("352", SecurePlayerPrefs.GetString("Today"));

        // Levels of a newer version ask for an update from the market.
        File.WriteAllText(Path.Combine(data, "levels.php"), Levels.Replace("\"version\":1", "\"version\":2"));
        screen.OnRetryErrorPanel();
        Assert.True(StandIn.RunUntil(() => screen.versionErrorPanel.activeSelf));
        screen.OnUpdateVersionErrorPanel();
        StandIn.Frame();
        // The update button opens exactly one market URL and returns to the Menu scene.
        Assert.StartsWith("market://details?id=", StandIn.openedURLs.Single());
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LeaderboardsShowPlaceholdersAndThePlayersTime()
    {
        // An English culture fixes the placeholder text as "No data".
        CultureInfo.CurrentUICulture = new CultureInfo("en");
        Environment.SetEnvironmentVariable("PLAYER_NAME", "Eva");
        Resume(60);
        string names = Text(screen.todayNamesObject);
        // Empty rankings show ten placeholders, with the second line greyed.
        Assert.StartsWith("No data\n<#545454>No data</color>\nNo data\n", names);
        Assert.Equal(10, names.Split("No data").Length - 1);

        // The signed-in player's time takes its place in today's ranking; slower than all of a
        // short ranking, the player's line comes below it. Each line has its streak.
        SecurePlayerPrefs.SetString("TODAY_HIGHSCORE", Ranking);
        SecurePlayerPrefs.SetInt("LAST_SCORE", 15000);
        SecurePlayerPrefs.SetString("YESTERDAY_HIGHSCORE", Ranking);
        SecurePlayerPrefs.SetInt("YESTERDAY_SCORE", 40000);
        screen.SetHighscores();

        // Eva's 15000 ranks between A and C and takes place 2 in cyan. B drops out, so the list
        // stays at three lines.
        Assert.Equal("1. A\n<#00eaff>2. Eva\n</color>3. C\n", Text(screen.todayNamesObject));
        Assert.Equal("0:10.000\n<#00eaff>0:15.000\n</color>0:30.000\n", Text(screen.todayTimesObject));
        Assert.Equal("1\n<#00eaff>1\n</color>1\n", Text(screen.todayStreaksObject));
        // Yesterday's 40000 is slower than all three, so the list keeps its grey second row and
        // Eva follows a ··· line without a rank.
        Assert.Equal("1. A\n<#545454>2. B\n</color>3. C\n···\n<#00eaff>Eva\n</color>", Text(screen.yesterdayNamesObject));
        Assert.Equal("1\n<#545454>1\n</color>1\n···\n<#00eaff>1\n</color>", Text(screen.yesterdayStreaksObject));
    }
}
