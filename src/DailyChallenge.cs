/*
 * Runs the daily challenge screen. On start it reads a stored deadline; while that deadline is
 * still ahead it shows a countdown and handles the Play Games sign-in, and once the deadline is
 * missing or past it downloads yesterday's ranking, today's ranking and the level list, in that
 * order. The level reply stores today's and tomorrow's level ids, moves the player's last score
 * over to yesterday, clears the per-day flags and sets a new deadline from its minute count, which
 * restarts the countdown. When the countdown reaches zero it deletes the deadline and reloads the
 * scene, so the next Start takes the download path. Ranking replies are cached as JSON, and
 * SetHighscores redraws both tables from that cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using TMPro;

public class DailyChallenge : MonoBehaviour
{
    /// <summary>
    /// Last parsed level reply; null when no reply has parsed or the level request failed.
    /// </summary>
    private LevelsData levelsData = null;
    private bool isDownloadingData = false;
    public GameObject errorPanel;
    public GameObject downloadPanel;
    public ProgressBar progressBar;
    public GameObject rewardedVideoPanel;
    public GameObject loadingPanel;
    public GameObject errorVideoPanel;
    public GameObject versionErrorPanel;
    /// <summary>
    /// Seconds left on the visible countdown; StartCountdown sets it from ticks and lowers it once
    /// a second.
    /// </summary>
    private long currCountdownValue;
    public GameObject timer;
    public GameObject newIndicator;
    public GameObject notLoggedPanel;
    /// <summary>
    /// True from an Authenticate call until its callback runs; Start and ProcessLevelData check it
    /// so a second sign-in is not started meanwhile.
    /// </summary>
    private bool isAuthenticating = false;
    public GameObject yesterdayNamesObject;
    public GameObject yesterdayTimesObject;
    public GameObject yesterdayStreaksObject;
    public GameObject todayNamesObject;
    public GameObject todayTimesObject;
    public GameObject todayStreaksObject;
    public GameObject buttonLogin;
    public GameObject username;
    /// <summary>
    /// Request headers built in Start; every ranking and level request sends them, so they must
    /// exist before requestLevelsData runs.
    /// </summary>
    Dictionary<string, string> headers;
    static string LEVELS_URL = "http://192.168.2.7:8080/LEVELS/levels.php";
    /// <summary>
    /// Highest reply version this code accepts; a level reply with a higher version shows
    /// versionErrorPanel instead of being stored.
    /// </summary>
    static int REQUIRED_VERSION = 1;

    /// <summary>
    /// Handle of the running countdown, kept so OnApplicationPause can stop it; each restart
    /// replaces it.
    /// </summary>
    IEnumerator countdownCoroutine;

    /// <summary>
    /// Shape of the level reply for JsonUtility: levels[0] is stored as today's id and levels[1] as
    /// tomorrow's, and next is the number of minutes until the next download.
    /// </summary>
    [System.Serializable]
    public class LevelsData
    {
        public int version;
        public int first;
        public int today;
        public int more;
        public int next;
        public string[] levels;
    }

    /// <summary>
    /// Shape of a ranking reply; FillHighscoreTable's backward scan treats data as sorted by
    /// ascending time.
    /// </summary>
    [System.Serializable]
    public class RankingData
    {
        public int version;
        public int pos;
        public RankingElement[] data;
    }

    [System.Serializable]
    public class RankingElement
    {
        public string name;
        /// <summary>
        /// Finish time in milliseconds, as FormatTime reads it.
        /// </summary>
        public int time;
        public int streak;
    }

    private int GetStreakIconIndex(int streak)
    {
        return 1;
    }

    private int GetStreak()
    {
        return 20;
    }

    private string GetUsername()
    {
        // Builds TextMesh Pro rich text: the Play Games display name, a sprite tag picked by
        // GetStreakIconIndex, then the GetStreak value in parentheses, raised slightly and at 70%
        // size.
        return GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName()+ " <sprite index=" + GetStreakIconIndex(-1) + "><voffset=0.1em><size=70%>(" + GetStreak() + ")</size></voffset>";
    }

    // Use this for initialization
    void Start()
    {
        // Initializes the secure preference store before any read below.
        SecurePlayerPrefs.Init();
        GameObject countdownObject = GameObject.Find("isCountDown");
        GameObject versionObject = GameObject.Find("isDeluxe");

        headers = new Dictionary<string, string>();

        // App id sent in the X-Requested-App header; a scene object named isCountDown or isDeluxe
        // selects another id, checked in that order, and OnUpdateVersionErrorPanel repeats the
        // same choice.
        string app = "com.dreamed.physicsdrop";

        if (countdownObject!=null)
        {
            app = "com.garnoro.physicsdrop.countdown";
        } else if (versionObject != null)
        {
            app = "es.garnoro.physicsdrop.deluxe";
        }

        headers.Add("X-Requested-App", app);

        // Stores the server base that requestLevelsData reads back for the two ranking requests.
        SecurePlayerPrefs.SetString("BASE_URL", "http://192.168.2.1:8143");

        Debug.Log("DAILY CHALLENGE START");
        int lastDownloadedLevel = SecurePlayerPrefs.GetInt("LAST_DOWNLOADED_LEVEL", Manager.NUM_LEVELS);
        // Deadline in DateTime ticks, or 0 when none is stored.
        long nextCheck = GetNextCheck();
        long ticks = System.DateTime.Now.Ticks;
        Debug.Log("NEXT CHECK " + nextCheck);
        Debug.Log("NOW " + ticks);
        Debug.Log("REST " + (nextCheck - ticks).ToString("n0"));
        // A deadline still ahead means today's data is already downloaded, so the screen counts
        // down to it; a zero or passed deadline falls to the download branch.
        if (nextCheck > 0 && (nextCheck - ticks) > 0)
        {
            Debug.Log("AUTHENTICATE");
            long restTime = nextCheck - ticks;
            countdownCoroutine = StartCountdown(restTime);
            StartCoroutine(countdownCoroutine);
            if (!Social.localUser.authenticated)
            {
                // Signs in automatically only when no sign-in is in progress and today's level has
                // not been played; otherwise the player gets the login button.
                if (!isAuthenticating && !SecurePlayerPrefs.GetBool("PLAYED_TODAY", false))
                {
                    Authenticate();
                } else
                {
                    //Show button
                    buttonLogin.SetActive(true);
                    username.SetActive(false);
                }
            }
            else
            {
                buttonLogin.SetActive(false);
                username.GetComponent<TMPro.TextMeshProUGUI>().text = GetUsername();
                username.SetActive(true);
            }
        }
        else
        {
            Debug.Log("DOWNLOAD LEVELS");
            downloadPanel.SetActive(true);
            // The progress bar is looked up on this branch, before requestURLBaseAndData starts
            // writing to it.
            progressBar = downloadPanel.transform.Find("ProgressBar").GetComponentInChildren<ProgressBar>();
            StartCoroutine(requestURLBaseAndData());
        }

        // Hides the new-level marker once today's level has been played; ProcessLevelData turns it
        // back on after each download.
        if (SecurePlayerPrefs.GetBool("PLAYED_TODAY", false))
        {
            newIndicator.SetActive(false);
        }

        RankingData someRank = new RankingData();
        someRank.data = new RankingElement[10];
        for(int i=0;i<10;i++)
        {
            RankingElement someData = new RankingElement();
            someData.name = "Test name " + (i+1);
            someData.time = i * 10000;
            someRank.data[i] = someData;
        }
        // Draws both tables from the cached rankings right away; the download branch redraws them
        // again when today's ranking arrives.
        SetHighscores();
    }

    /// <summary>
    /// The countdown coroutine is stopped while paused and rebuilt from the stored deadline on
    /// resume, so time spent in the background is counted; a deadline passed meanwhile reloads
    /// the scene, as the countdown does at zero.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            if (countdownCoroutine != null)
            {
                StopCoroutine(countdownCoroutine);
            }
        }
        else
        {
            long nextCheck = GetNextCheck();
            long ticks = System.DateTime.Now.Ticks;
            // With no stored deadline (0), nothing is restarted and the scene stays as it is.
            if (nextCheck > 0 && (nextCheck - ticks) > 0)
            {
                long restTime = nextCheck - ticks;
                countdownCoroutine = StartCountdown(restTime);
                StartCoroutine(countdownCoroutine);
            }
            else if (nextCheck > 0)
            {
                PlayerPrefs.DeleteKey("NEXT_LEVELS_CHECK");
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }
    }

    public void Authenticate()
    {
        // Set before the call and cleared in the callback on both outcomes.
        isAuthenticating = true;
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                buttonLogin.SetActive(false);
                username.GetComponent<TMPro.TextMeshProUGUI>().text = GetUsername();
                username.SetActive(true);
                // After a successful sign-in, the API login coroutine runs on this component when
                // an ApiManager object exists in the scene; without one it is skipped.
                GameObject apiManager = GameObject.Find("ApiManager");
                if (apiManager != null)
                {
                    StartCoroutine(apiManager.GetComponent<API>().Login(null, null));
                }
            }
            else
            {
                notLoggedPanel.SetActive(true);
                buttonLogin.SetActive(true);
                username.SetActive(false);
            }

            isAuthenticating = false;
        });
    }

    private void SetNextCheck(int minutes)
    {
        long ticks = System.DateTime.Now.Ticks;
        // One minute is 600,000,000 ticks of 100 ns, so 90 minutes puts the deadline
        // 54,000,000,000 ticks from now; the long literal makes the product a long.
        long t = ticks + minutes * 600000000L;
        Debug.Log(ticks);
        Debug.Log("SET NEXT CHECK " + t);
        // Stored as a decimal string in plain PlayerPrefs, which GetNextCheck parses back; this
        // value reads the clock again, so it can differ slightly from the logged one.
        PlayerPrefs.SetString("NEXT_LEVELS_CHECK", (System.DateTime.Now.Ticks + minutes * 600000000L).ToString());
    }

    private long GetNextCheck()
    {
        Debug.Log("GET NEXT CHECK: " + PlayerPrefs.GetString("NEXT_LEVELS_CHECK", "0"));
        // Convert.ToInt64 throws if the stored text is not an integer.
        return System.Convert.ToInt64(PlayerPrefs.GetString("NEXT_LEVELS_CHECK", "0"));
    }

    private string getTimeString(long seconds)
    {

        // Shows only the hours, minutes and seconds parts: 3725 seconds gives 01h 02m 05s.
        // TimeSpan.Hours leaves out whole days.
        System.TimeSpan t = System.TimeSpan.FromSeconds(seconds);

        string answer = string.Format("{0:D2}h {1:D2}m {2:D2}s",
                        t.Hours,
                        t.Minutes,
                        t.Seconds);
        return answer;
    }

    public IEnumerator StartCountdown(long restTime)
    {
        Debug.Log("START COUNTDOWN " + restTime);
        // Converts ticks to whole seconds, truncating: 36,005,000,000 ticks gives 3600 seconds.
        currCountdownValue = restTime / 10000000;
        var timerText = timer.GetComponent<Text>();
        // A remainder under one second hides the timer and does not reload.
        if (currCountdownValue > 0)
        {
            timerText.text = getTimeString(currCountdownValue);
            timerText.transform.parent.gameObject.SetActive(true);
            // Counts down one second per WaitForSeconds(1); when the countdown is rebuilt, it
            // starts again from the stored deadline, not from this value.
            while (currCountdownValue > 0)
            {
                yield return new WaitForSeconds(1.0f);
                currCountdownValue--;
                timerText.text = getTimeString(currCountdownValue);
            }
            timerText.transform.parent.gameObject.SetActive(false);
            // Clearing the deadline before the reload makes the next Start take the download
            // branch.
            PlayerPrefs.DeleteKey("NEXT_LEVELS_CHECK");
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            timerText.transform.parent.gameObject.SetActive(false);
        }
    }

    public void ButtonPlayPressed()
    {
        string today = SecurePlayerPrefs.GetString("Today");
        // Mode 1 marks today's level; ButtonTomorrowChallengePressed uses 2.
        PlayerPrefs.SetInt("PROCEDURAL_MODE", 1);
        Debug.Log("TODAy LEVEL " + today);
        SecurePlayerPrefs.Init();
        SecurePlayerPrefs.SetString("level_id", today);
        // LoadScene completes on the next frame, so the lines below still run and mark today as
        // played.
        SceneManager.LoadScene("Scenes/LevelProcedural");
        newIndicator.SetActive(false);
        SecurePlayerPrefs.SetBool("PLAYED_TODAY", true);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Daily_Challenge_Today_Level_Played");
    }

    public void ButtonTomorrowChallengePressed()
    {
        SecurePlayerPrefs.Init();
        PlayerPrefs.SetInt("PROCEDURAL_MODE", 2);
        // Tomorrow's level opens only when the unlock flag holds its own key name as its value;
        // ProcessLevelData deletes the flag on each download. Otherwise the rewarded video offer
        // is shown.
        if (SecurePlayerPrefs.GetString("TOMORROW_UNLOCKED", string.Empty) == "TOMORROW_UNLOCKED")
        {
            string tomorrow = SecurePlayerPrefs.GetString("Tomorrow");
            SecurePlayerPrefs.SetString("level_id", tomorrow);
            SceneManager.LoadScene("Scenes/LevelProcedural");
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Daily_Challenge_Tomorrow_Level_Played");
        }
        else
        {
            rewardedVideoPanel.SetActive(true);
        }
    }

    public void ButtonLoginPressed()
    {
        Authenticate();
        buttonLogin.SetActive(false);
    }

    public void RewardedVideoCanceled()
    {
        rewardedVideoPanel.SetActive(false);
    }

    public void RewardedVideoAccepted()
    {
        rewardedVideoPanel.SetActive(false);
        // The reward type is stored before the video is requested.
        PlayerPrefs.SetInt("reward_type", (int)PickUpController.PickUpType.FINISH_DAILY_CHALLENGE);
        // OnVideoFailed is passed as the failure callback; it swaps the loading panel for the
        // video error panel.
        GameObject.Find("AdsController").GetComponent<AdsController>().showRewardedVideo(OnVideoFailed);
        loadingPanel.SetActive(true);
    }

    private void OnVideoFailed()
    {
        loadingPanel.SetActive(false);
        errorVideoPanel.SetActive(true);
    }

    public void OnVideoErrorPanelClosed()
    {
        errorVideoPanel.SetActive(false);
    }

    public void OnNotLoggedPanelClosed()
    {
        notLoggedPanel.SetActive(false);
    }

    public void ReturnToMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    void ProcessHighscoreData(string response, bool isToday, bool updateUI)
    {
        // Replies are unescaped before parsing, and the unescaped text is what gets cached.
        string unescapedText = Regex.Unescape(response);
        RankingData data = null;
        try
        {
            data = JsonUtility.FromJson<RankingData>(unescapedText);
        }
        catch
        {
            data = null;
        }
        // Only a reply that parses with a data array replaces the cache; otherwise the previously
        // cached ranking stays.
        if (data != null && data.data != null)
        {
            if (isToday)
            {
                SecurePlayerPrefs.SetString("TODAY_HIGHSCORE", unescapedText);
            }
            else
            {
                SecurePlayerPrefs.SetString("YESTERDAY_HIGHSCORE", unescapedText);
            }
        }

        // Redraws from the cache even when this reply was rejected.
        if (updateUI)
        {
            SetHighscores();
        }
    }

    bool ProcessLevelData(string response)
    {
        string unescapedText = Regex.Unescape(response);
        try
        {
            levelsData = JsonUtility.FromJson<LevelsData>(unescapedText);
        }
        catch
        {
            levelsData = null;
        }
        if (levelsData != null)
        {
            // A reply newer than this code supports shows the version panel and stores nothing,
            // but still returns true, so requestLevelsData does not also show the error panel.
            if (REQUIRED_VERSION < levelsData.version)
            {
                versionErrorPanel.SetActive(true);
            }
            else
            {
                // The reply must carry at least two levels: one for today and one for tomorrow.
                SecurePlayerPrefs.SetString("Today", levelsData.levels[0]);
                SecurePlayerPrefs.SetString("Tomorrow", levelsData.levels[1]);
                SecurePlayerPrefs.SetInt("LAST_DOWNLOADED_LEVEL", levelsData.today);
                SecurePlayerPrefs.DeleteKey("PLAYED_TODAY");

                // The last score becomes yesterday's; with no last score (-1), the old yesterday
                // score is removed, so SetHighscores shows no player row for yesterday.
                int lastScore = SecurePlayerPrefs.GetInt("LAST_SCORE", -1);

                if (lastScore != -1)
                {
                    SecurePlayerPrefs.SetInt("YESTERDAY_SCORE", lastScore);
                }
                else
                {
                    SecurePlayerPrefs.DeleteKey("YESTERDAY_SCORE");
                }
                SecurePlayerPrefs.DeleteKey("LAST_SCORE");
                // Per-day best times are reset so the new day starts empty; the cached rankings
                // stay, since requestLevelsData has just fetched the new day's before the levels.
                SecurePlayerPrefs.DeleteKey("BestTimeProceduralToday");
                SecurePlayerPrefs.DeleteKey("BestTimeProceduralTomorrow");
                SecurePlayerPrefs.DeleteKey("TOMORROW_UNLOCKED");

                isDownloadingData = false;
                // next is in minutes; the countdown starts from the deadline just stored, so it
                // matches what Start and OnApplicationPause will read later.
                SetNextCheck(levelsData.next);
                Debug.Log("NEXT: " + levelsData.next);
                countdownCoroutine = StartCountdown(GetNextCheck() - System.DateTime.Now.Ticks);
                StartCoroutine(countdownCoroutine);
                downloadPanel.SetActive(false);
                newIndicator.SetActive(true);
                // Signs in after a download unless the player is already signed in or a sign-in is
                // running; a signed-in player only loses the login button.
                if (!Social.localUser.authenticated && !isAuthenticating)
                {
                    Authenticate();
                } else
                {
                    buttonLogin.SetActive(false);
                }
            }
            return true;
        }
        // Only an unparsable reply returns false.
        return false;
    }

    IEnumerator requestURLBaseAndData()
    {
        // Waits one frame before starting the requests.
        yield return null;
        yield return StartCoroutine(requestLevelsData());
    }

    IEnumerator requestLevelsData()
    {
        // The level request address carries the app's own identifier and a platform field as query
        // parameters.
        string url = LEVELS_URL + "?app="+Application.identifier;
        string baseUrl = SecurePlayerPrefs.GetString("BASE_URL");
        url += "&so=android";
        // Start time for the 10-second limit on each request; it is reset before each one.
        float timeout = Time.timeSinceLevelLoad;
        WWW yesterdayHighscoreRequest = new WWW(baseUrl + API.PATH + "getAppRankingYesterday", null, headers);
        while (!yesterdayHighscoreRequest.isDone)
        {
            // Each of the three requests fills a third of the bar: this one 0 to 33, the next 33
            // to 66 and the last 66 to 99. For example, progress 0.5 here shows floor(50/3) = 16.
            progressBar.Value = Mathf.FloorToInt(yesterdayHighscoreRequest.progress*100/3);
            Debug.Log("2: " + progressBar.Value);
            yield return new WaitForSeconds(0.1f);
            // After 10 seconds the wait stops; the request is then not done, and its reply is
            // skipped below.
            if (Time.timeSinceLevelLoad - timeout > 10)
            {
                break;
            }
        }
        // A failed or timed-out yesterday ranking is skipped without any panel, and the cache
        // keeps its old value.
        if (yesterdayHighscoreRequest.isDone && string.IsNullOrEmpty(yesterdayHighscoreRequest.error))
        {
            ProcessHighscoreData(yesterdayHighscoreRequest.text, false, false);
        }
        yesterdayHighscoreRequest.Dispose();

        timeout = Time.timeSinceLevelLoad;
        WWW todayHighscoreRequest = new WWW(baseUrl + API.PATH + "getAppRanking", null, headers);
        while (!todayHighscoreRequest.isDone)
        {
            progressBar.Value = Mathf.FloorToInt(todayHighscoreRequest.progress*100 / 3)+33;
            Debug.Log("3: " + progressBar.Value);
            yield return new WaitForSeconds(0.1f);
            if (Time.timeSinceLevelLoad - timeout > 10)
            {
                break;
            }
        }
        if (todayHighscoreRequest.isDone && string.IsNullOrEmpty(todayHighscoreRequest.error))
        {
            // Only this reply redraws the tables, once both rankings are cached.
            ProcessHighscoreData(todayHighscoreRequest.text, true, true);
        }
        todayHighscoreRequest.Dispose();

        timeout = Time.timeSinceLevelLoad;
        WWW request = new WWW(url, null, headers);
        while (!request.isDone)
        {
            progressBar.Value = Mathf.FloorToInt(request.progress * 100 / 3)+66;
            Debug.Log("1: " + progressBar.Value);
            yield return new WaitForSeconds(0.1f);
            if (Time.timeSinceLevelLoad - timeout > 10)
            {
                break;
            }
        }
        // The bar is set full before the result is checked, on success and on failure alike.
        progressBar.Value = 100;
        if (request.isDone && string.IsNullOrEmpty(request.error))
        {
            // Unlike the rankings, a failed, timed-out or unparsable level reply shows errorPanel,
            // from which the player can cancel or retry.
            if(!ProcessLevelData(request.text))
            {
                levelsData = null;
                isDownloadingData = false;
                downloadPanel.SetActive(false);
                errorPanel.SetActive(true);
            }
        } else
        {
            levelsData = null;
            isDownloadingData = false;
            downloadPanel.SetActive(false);
            errorPanel.SetActive(true);
        }
        request.Dispose();
    }

    public void OnCancelErrorPanel()
    {
        Debug.Log("CANCELED");
        errorPanel.SetActive(false);
        downloadPanel.SetActive(false);
    }

    public void OnRetryErrorPanel()
    {
        errorPanel.SetActive(false);
        downloadPanel.SetActive(true);
        // Retry runs all three requests again, rankings included.
        StartCoroutine(requestURLBaseAndData());
    }

    public void OnCancelVersionErrorPanel()
    {
        versionErrorPanel.SetActive(false);
        SceneManager.LoadScene("Scenes/Menu");
    }

    public void OnUpdateVersionErrorPanel()
    {
        GameObject countdownObject = GameObject.Find("isCountDown");
        GameObject versionObject = GameObject.Find("isDeluxe");
        string app = "com.dreamed.physicsdrop";

        if (countdownObject != null)
        {
            app = "com.garnoro.physicsdrop.countdown";
        }
        else if (versionObject != null)
        {
            app = "es.garnoro.physicsdrop.deluxe";
        }
        // Opens the store page for the app id chosen as in Start, then goes back to the menu.
        Application.OpenURL("market://details?id=" + app);
        SceneManager.LoadScene("Scenes/Menu");
    }

    void SetHighscoresDefaultValues()
    {
        TextMeshProUGUI yesterdayNamesText = yesterdayNamesObject.GetComponent<TMPro.TextMeshProUGUI>();
        TextMeshProUGUI yesterdayTimesText = yesterdayTimesObject.GetComponent<TMPro.TextMeshProUGUI>();
        TextMeshProUGUI yesterdayStreaksText = yesterdayStreaksObject.GetComponent<TMPro.TextMeshProUGUI>();
        TextMeshProUGUI todayNamesText = todayNamesObject.GetComponent<TMPro.TextMeshProUGUI>();
        TextMeshProUGUI todayTimesText = todayTimesObject.GetComponent<TMPro.TextMeshProUGUI>();
        TextMeshProUGUI todayStreaksText = todayStreaksObject.GetComponent<TMPro.TextMeshProUGUI>();
        yesterdayNamesText.text = string.Empty;
        yesterdayTimesText.text = string.Empty;
        yesterdayStreaksText.text = string.Empty;
        todayNamesText.text = string.Empty;
        todayTimesText.text = string.Empty;
        todayStreaksText.text = string.Empty;
        // Localized text shown as the name in every empty row.
        string defaultName = LocalizationManager.instance.GetLocalizedValue("nodata");
        
        // Fills ten placeholder rows per column; row index 1 is tinted grey, as FillHighscoreTable
        // does for second place.
        for (int i = 0; i < 10; i++)
        {
            if (i == 1)
            {
                yesterdayNamesText.text += "<#545454>" + defaultName + "</color>\n";
                todayNamesText.text += "<#545454>" + defaultName + "</color>\n";
                yesterdayTimesText.text += "<#545454>--:--.---</color>\n";
                todayTimesText.text += "<#545454>--:--.---</color>\n";
                yesterdayStreaksText.text += "<#545454>(-)</color>\n";
                todayStreaksText.text += "<#545454>(-)</color>\n";
            }
            else
            {
                yesterdayNamesText.text+=defaultName+"\n";
                todayNamesText.text += defaultName + "\n";
                yesterdayTimesText.text += "--:--.---\n";
                todayTimesText.text += "--:--.---\n";
                yesterdayStreaksText.text += "(-)\n";
                todayStreaksText.text += "(-)\n";
            }
        }
    }

    public void SetHighscores()
    {
        // Defaults come first, so a table with no cached ranking still shows placeholder rows.
        SetHighscoresDefaultValues();

        SecurePlayerPrefs.Init();
        string yesterdayHighscore = SecurePlayerPrefs.GetString("YESTERDAY_HIGHSCORE", null);
        string todayHighscore = SecurePlayerPrefs.GetString("TODAY_HIGHSCORE", null);
        // Player scores are in milliseconds, -1 when none; yesterday's comes from the rolled-over
        // YESTERDAY_SCORE and today's from LAST_SCORE.
        int yesterdayPlayerScore = SecurePlayerPrefs.GetInt("YESTERDAY_SCORE", -1);
        int todayPlayerScore = SecurePlayerPrefs.GetInt("LAST_SCORE", -1);

        // Any exception while parsing or filling ends the redraw silently; a table not yet reached
        // keeps its default rows.
        try
        {
            if (yesterdayHighscore != null)
            {
                RankingData yesterdayData = JsonUtility.FromJson<RankingData>(yesterdayHighscore);
                FillHighscoreTable(yesterdayNamesObject, yesterdayTimesObject, yesterdayStreaksObject, yesterdayData, yesterdayPlayerScore, -1, GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName());
            }
            if (todayHighscore != null)
            {
                RankingData todayData = JsonUtility.FromJson<RankingData>(todayHighscore);
                FillHighscoreTable(todayNamesObject, todayTimesObject, todayStreaksObject, todayData, todayPlayerScore, -1, GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName());
            }
        }
        catch
        {
        }
    }

    private string FormatTime(int time)
    {
        // time is in milliseconds: 83456 gives 83.456 s, shown as 1:23.456.
        float timeSeconds = System.Convert.ToSingle(time)/1000;
        return string.Format("{0}:{1:00}.{2:000}", (int)timeSeconds / 60, (int)timeSeconds % 60, (timeSeconds - (int)timeSeconds) * 1000);
    }

    /// <summary>
    /// Rewrites one table's three columns. pos is a known 1-based rank or -1; with -1 and a player
    /// score, the rank is found by scanning up from the slowest entry while the score is no slower.
    /// </summary>
    private void FillHighscoreTable(GameObject namesTable, GameObject timesTable, GameObject streaksTable, RankingData data, int score, int pos, string username)
    {
        TextMeshProUGUI namesText = namesTable.GetComponent<TMPro.TextMeshProUGUI>();
        TextMeshProUGUI timesText = timesTable.GetComponent<TMPro.TextMeshProUGUI>();
        TextMeshProUGUI streaksText = streaksTable.GetComponent<TMPro.TextMeshProUGUI>();
        namesText.text = string.Empty;
        timesText.text = string.Empty;
        streaksText.text = string.Empty;
        int dataCount = data.data.Length;
        int posToInsert = pos;
        if (pos == -1 && score != -1)
        {
            // Example: with times 100, 200, 300 and a score of 250, i=2 gives 3 since 250<=300,
            // then i=1 stops since 250>200, so the player takes row 3. A score slower than every
            // entry stops at once and leaves -1; a score no slower than every entry gives 1.
            for (int i = dataCount - 1; i >= 0; i--)
            {
                if (score <= data.data[i].time)
                {
                    posToInsert = i + 1;
                }
                else
                {
                    break;
                }
            }
        }
        
        // Player not ranked among the entries: up to ten entries are listed, or eight when a score
        // exists, leaving room for a separator line and the player's own row at the bottom.
        if (posToInsert == -1)
        {
            //Not present on the list
            int i = 0;
            int iterations = 10;
            if (score != -1)
            {
                iterations = 8;
            }
            for (; i < iterations && i < dataCount; i++)
            {
                // In this branch, the second row is tinted grey.
                if (i == 1)
                {
                    namesText.text += "<#545454>";
                    namesText.text += (i + 1) + ". " + data.data[i].name + "\n";
                    namesText.text += "</color>";
                    timesText.text += "<#545454>";
                    timesText.text += FormatTime(data.data[i].time) + "\n";
                    timesText.text += "</color>";
                    streaksText.text += "<#545454>";
                    streaksText.text += GetStreakIconIndex(data.data[i].streak) + "\n";
                    streaksText.text += "</color>";
                }
                else
                {
                    namesText.text += (i + 1) + ". " + data.data[i].name + "\n";
                    timesText.text += FormatTime(data.data[i].time) + "\n";
                    streaksText.text += GetStreakIconIndex(data.data[i].streak) + "\n";
                }
            }

            if (score != -1)
            {
                namesText.text += "···\n";
                namesText.text += "<#00eaff>";
                namesText.text += username + "\n";
                namesText.text += "</color>";

                timesText.text += "···\n";
                timesText.text += "<#00eaff>";
                timesText.text += FormatTime(score) + "\n";
                timesText.text += "</color>";

                streaksText.text += "···\n";
                streaksText.text += "<#00eaff>";
                streaksText.text += GetStreakIconIndex(GetStreak()) + "\n";
                streaksText.text += "</color>";
            }
        } else
        {
            //Present on the list
            int i = 0;
            int iterations = 10;
            // iterations drops to 8 only for a rank past 10, to make room for the separator and
            // the player row.
            if(pos > 10)
            {
                iterations = 8;
            }
            for (; i < iterations && i < dataCount; i++)
            {
                // The player's row replaces the entry at that rank, in cyan and with that entry's
                // streak, and takes precedence over the grey second row.
                if (i == posToInsert - 1)
                {
                    namesText.text += "<#00eaff>";
                    namesText.text += (i + 1) + ". " + username + "\n";
                    namesText.text += "</color>";
                    timesText.text += "<#00eaff>";
                    timesText.text += FormatTime(score) + "\n";
                    timesText.text += "</color>";
                    streaksText.text += "<#00eaff>";
                    streaksText.text += GetStreakIconIndex(data.data[i].streak) + "\n";
                    streaksText.text += "</color>";
                }
                else if (i == 1)
                {
                    namesText.text += "<#545454>";
                    namesText.text += (i + 1) + ". " + data.data[i].name + "\n";
                    namesText.text += "</color>";
                    timesText.text += "<#545454>";
                    timesText.text += FormatTime(data.data[i].time) + "\n";
                    timesText.text += "</color>";
                    streaksText.text += "<#545454>";
                    streaksText.text += GetStreakIconIndex(data.data[i].streak) + "\n";
                    streaksText.text += "</color>";
                }
                else
                {
                    namesText.text += (i + 1) + ". " + data.data[i].name + "\n";
                    timesText.text += FormatTime(data.data[i].time) + "\n";
                    streaksText.text += GetStreakIconIndex(data.data[i].streak) + "\n";
                }
            }
            // A rank past 10 adds the player at the bottom after a separator, numbered with pos.
            if (pos > 10)
            {
                namesText.text += "···\n";

                namesText.text += "<#00eaff>";
                namesText.text += pos + ". " + username + "\n";
                namesText.text += "</color>";

                timesText.text += "···\n";

                timesText.text += "<#00eaff>";
                timesText.text += FormatTime(score) + "\n";
                timesText.text += "</color>";

                streaksText.text += "···\n";
                streaksText.text += "<#00eaff>";
                streaksText.text += GetStreakIconIndex(GetStreak()) + "\n";
                streaksText.text += "</color>";
            }

        }
        Debug.Log(namesText.text);
    }
}
