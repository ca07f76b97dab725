/*
 * Runs the objects that live across scenes, built by DailyChallengeScene.BuildPersistent: the
 * consent dialog, banner and interstitial ads, the app's own ads fetched from a local server,
 * notification links and screen analytics. Each test calls Launch with a starting scene index. It
 * then drives scene loads, pauses and frames through StandIn, and reads back PlayerPrefs, logged
 * analytics events and opened URLs.
 */
using System.Linq;
using System.Text;
using Firebase.Analytics;
using Firebase.Messaging;
using FyberPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : World
{
    /// <summary>
    /// The AdsController instance taken in Launch, used by the ad tests.
    /// </summary>
    AdsController ads;

    // The objects that outlive scenes, started in a scene that has a Canvas.
    void Launch(int scene)
    {
        StandIn.scene = scene;
        // Every later scene load gets a fresh Canvas too, because the consent dialog is expected
        // under the Canvas.
        StandIn.sceneLoaded = index => Make("Canvas");
        Make("Canvas");
        DailyChallengeScene.BuildPersistent();
        ads = AdsController.Instance;
        // One frame lets the persistent objects run Start.
        StandIn.Frame();
    }

    static GameObject Consent()
    {
        return GameObject.FindGameObjectWithTag("Consent");
    }

    [Fact]
    public void ConsentDialogShowsUntilAcceptedAndTheConsentReachesTheSdk()
    {
        Launch(0);
        Assert.Equal("Canvas", Consent().transform.parent.gameObject.name);
        // gdprConsent is already true before acceptance, and the dialog comes back on each load of
        // scene 0 until it is accepted.
        Assert.True(User.gdprConsent);
        SceneManager.LoadScene(0);
        StandIn.Frame();
        Assert.NotNull(Consent());

        // Accepting stores UserConsent 1 and removes the dialog for this and later loads; a stored
        // -1 makes the next load set gdprConsent to false.
        Consent().GetComponent<ConsentPanel>().AcceptAndClosePanel();
        StandIn.Frame();
        Assert.Null(Consent());
        Assert.Equal(1, PlayerPrefs.GetInt("UserConsent"));
        SceneManager.LoadScene(0);
        StandIn.Frame();
        Assert.Null(Consent());

        PlayerPrefs.SetInt("UserConsent", -1);
        SceneManager.LoadScene(0);
        StandIn.Frame();
        Assert.False(User.gdprConsent);
    }

    [Fact]
    public void BannerShowsInMainHidesElsewhereAndIsRebuiltAfterAPause()
    {
        Launch(1);
        Make("Banner").AddComponent<BannerController>();
        StandIn.Frame();
        StandIn.Frame();
        BannerAd banner = ads.bannerAd;
        Assert.True(banner.shown);

        // Pausing destroys the banner and clears the reference; on resume a new banner is made and
        // shown.
        StandIn.Pause(true);
        Assert.True(banner.destroyed);
        Assert.Null(ads.bannerAd);
        StandIn.Pause(false);
        StandIn.Frame();
        Assert.True(ads.bannerAd.shown);

        // In scene 3 a banner is still requested but not shown.
        StandIn.scene = 3;
        ads.HideBannerAndDestroy();
        ads.RequestAndShowBanner();
        StandIn.Frame();
        Assert.False(ads.bannerAd.shown);
    }

    [Fact]
    public void MultiplayerInterstitialIsShownThenGameModesAndRequestedAgainWithoutFill()
    {
        MultiplayerManager.isSinglePlayer = false;
        Launch(1);
        ads.RequestInterstitialMultiplayer();
        StandIn.Frame();
        Assert.NotNull(ads.interstitialAd);

        // Showing the interstitial clears it, logs SHOWN and moves to the GameModes scene.
        ads.ShowInterstitialMultiplayer();
        StandIn.Frame();
        Assert.Null(ads.interstitialAd);
        Assert.Contains("ADS Action=Interstitial SHOWN", FirebaseAnalytics.logged);
        Assert.Equal("GameModes", SceneManager.GetActiveScene().name);

        // With no fill, showing logs FAILED. Once fill returns, a new interstitial is expected
        // within the bound of 2 given to RunUntil, at time scale 100.
        Fyber.noFill = true;
        ads.ShowInterstitialMultiplayer();
        StandIn.Frame();
        Assert.Contains("ADS Action=Interstitial FAILED", FirebaseAnalytics.logged);
        Fyber.noFill = false;
        Time.timeScale = 100;
        Assert.True(StandIn.RunUntil(() => ads.interstitialAd != null, 2));
    }

    [Fact]
    public void OwnAdsAreDownloadedCachedShownInTurnAndOpened()
    {
        // The list holds two images with three store links each; a.png and b.png are served as
        // plain text.
        Serve("getAds2.php", "{\"images\":[\"http://ads.example/mobile-apps/a.png\",\"http://ads.example/mobile-apps/b.png\"],"
            + "\"urls\":[{\"urls\":[\"market://a0\",\"market://a1\",\"market://a2\"]},{\"urls\":[\"market://b0\",\"market://b1\",\"market://b2\"]}]}",
            "a.png", "image a", "b.png", "image b");
        Launch(1);
        // The test waits for url1_2, the third link of the second ad, as the sign that the whole
        // list has been cached.
        Assert.True(StandIn.RunUntil(() => PlayerPrefs.HasKey("url1_2")));
        Assert.Equal(2, PlayerPrefs.GetInt("num_ads"));

        RawImage image = Make("Ad").AddComponent<RawImage>();
        image.enabled = false;
        // getNextAd shows the ads in turn and wraps back to the first. OpenPlayStore(1) opens link
        // 1 of the ad on screen, so the links run a1, b1, a1.
        foreach (string expected in new[] { "image a", "image b", "image a" })
        {
            Assert.True(ads.getNextAd(image));
            Assert.Equal(expected, Encoding.UTF8.GetString(((Texture2D)image.texture).EncodeToJPG()));
            ads.OpenPlayStore(1);
        }
        Assert.True(image.enabled);
        Assert.Equal(new[] { "market://a1", "market://b1", "market://a1" }, StandIn.openedURLs);
    }

    [Fact]
    public void OpenedNotificationOpensItsLink()
    {
        Launch(1);
        FirebaseMessage message = new FirebaseMessage();
        message.Data["url"] = "https://example.com/news";

        // A message the user has not opened opens nothing; once NotificationOpened is set, the url
        // in its data is opened exactly once.
        FirebaseMessaging.Receive(message);
        Assert.Empty(StandIn.openedURLs);
        message.NotificationOpened = true;
        FirebaseMessaging.Receive(message);
        Assert.Equal("https://example.com/news", StandIn.openedURLs.Single());
    }

    [Fact]
    public void AnalyticsLogsEachScreenButTheFirstSceneOnce()
    {
        Launch(3);
        // A second AnalyticsManager is destroyed after a frame, leaving the one already built.
        AnalyticsManager second = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
        StandIn.Frame();
        Assert.True(second == null);

        // The starting scene 3 is not logged; loading scene 2 and then scene 0 logs DailyChallenge
        // and then GameModes.
        SceneManager.LoadScene(2);
        StandIn.Frame();
        SceneManager.LoadScene(0);
        StandIn.Frame();
        Assert.Equal(new[] { "Screen Name=DailyChallenge", "Screen Name=GameModes" }, FirebaseAnalytics.logged.Where(e => e.StartsWith("Screen")));
    }
}
