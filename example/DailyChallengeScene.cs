using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects that the daily challenge scene holds, built in code as the engine would load them.
/// </summary>
public static class DailyChallengeScene
{
    // The build's scene list; the daily challenge is scene 3.
    public static string[] scenes = { "Menu", "Main", "GameModes", "DailyChallenge", "LevelProcedural" };

    /// <summary>
    /// The objects that outlive a scene: the AdsController, with its consent dialog prefab, and the
    /// AnalyticsManager.
    /// </summary>
    public static void BuildPersistent()
    {
        GameObject consent = StandIn.Prefab(new GameObject("ConsentDialog") { tag = "Consent" });
        consent.AddComponent<ConsentPanel>().panel = consent;

        AdsController ads = new GameObject("AdsController").AddComponent<AdsController>();
        ads.appId = "12345";
        ads.securityToken = "token";
        ads.consentDialog = consent;

        new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
    }

    /// <summary>
    /// The scene's own objects: the Canvas with the daily challenge screen, LocalizationManager and
    /// ApiManager.
    /// </summary>
    public static DailyChallenge BuildScreen()
    {
        new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
        new GameObject("ApiManager").AddComponent<API>();
        Transform canvas = new GameObject("Canvas").transform;

        DailyChallenge screen = Child("DailyChallenge", canvas).AddComponent<DailyChallenge>();
        Transform ui = screen.transform;
        screen.errorPanel = Panel("ErrorPanel", ui);
        screen.downloadPanel = Panel("DownloadPanel", ui);
        GameObject bar = Child("ProgressBar", screen.downloadPanel.transform);
        bar.AddComponent<ProgressBar>().bar = Child("Bar", bar.transform).AddComponent<Image>();
        screen.progressBar = bar.GetComponent<ProgressBar>();
        screen.rewardedVideoPanel = Panel("RewardedVideoPanel", ui);
        screen.loadingPanel = Panel("LoadingPanel", ui);
        screen.errorVideoPanel = Panel("ErrorVideoPanel", ui);
        screen.versionErrorPanel = Panel("VersionErrorPanel", ui);
        screen.notLoggedPanel = Panel("NotLoggedPanel", ui);
        screen.timer = Child("Timer", Panel("TimerPanel", ui).transform);
        screen.timer.AddComponent<Text>();
        screen.newIndicator = Panel("NewIndicator", ui);
        screen.buttonLogin = Panel("ButtonLogin", ui);
        screen.username = Label("Username", ui);
        screen.yesterdayNamesObject = Label("YesterdayNames", ui);
        screen.yesterdayTimesObject = Label("YesterdayTimes", ui);
        screen.yesterdayStreaksObject = Label("YesterdayStreaks", ui);
        screen.todayNamesObject = Label("TodayNames", ui);
        screen.todayTimesObject = Label("TodayTimes", ui);
        screen.todayStreaksObject = Label("TodayStreaks", ui);
        return screen;
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent;
        return child;
    }

    // Panels start hidden, as the scene holds them.
    static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = Child(name, parent);
        panel.SetActive(false);
        return panel;
    }

    static GameObject Label(string name, Transform parent)
    {
        GameObject label = Child(name, parent);
        label.AddComponent<TextMeshProUGUI>();
        return label;
    }
}
