// Stand-in for the Fyber ad SDK (FyberPlugin). No ad network is reached: each request is answered on
// the next frame through FyberCallback, with an ad of its format or, once the host has set noFill,
// with AdNotAvailable. An ad's Start raises AdStarted, then AdFinished as a viewer who watched it all.
using System;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { BANNER, INTERSTITIAL, VIDEO }
    public enum AdStatus { SUCCESS, ERROR }

    public class Fyber
    {
        // Host side: true makes every request come back without an ad.
        public static bool noFill;

        public static Fyber With(string appId) { return new Fyber(); }
        public Fyber WithSecurityToken(string securityToken) { return this; }
        public void Start() { }

        internal static void Reset()
        {
            noFill = false;
            User.gdprConsent = null;
        }
    }

    public static class User
    {
        public static bool? gdprConsent;
        public static void SetGdprConsent(bool consent) { gdprConsent = consent; }
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite() { Debug.Log("Fyber test suite"); }
    }

    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;

        internal static void Answer(AdFormat format)
        {
            if (Fyber.noFill)
            {
                if (AdNotAvailable != null) AdNotAvailable(format);
            }
            else if (AdAvailable != null)
            {
                AdAvailable(format == AdFormat.BANNER ? new BannerAd() : new Ad { AdFormat = format });
            }
        }

        internal static void Started(Ad ad) { if (AdStarted != null) AdStarted(ad); }

        internal static void Finished(Ad ad)
        {
            if (AdFinished != null) AdFinished(new AdResult { AdFormat = ad.AdFormat, Status = AdStatus.SUCCESS, Message = "CLOSE_FINISHED" });
        }
    }

    public class Ad
    {
        public AdFormat AdFormat;

        public void Start()
        {
            FyberCallback.Started(this);
            FyberCallback.Finished(this);
        }
    }

    // Records whether it is shown and whether it was destroyed; showing it starts it.
    public class BannerAd : Ad
    {
        public bool shown, destroyed;
        public BannerAd() { AdFormat = AdFormat.BANNER; }

        public void Show()
        {
            shown = true;
            FyberCallback.Started(this);
        }

        public void Hide() { shown = false; }
        public void Destroy() { shown = false; destroyed = true; }
    }

    public class AdResult
    {
        public AdFormat AdFormat;
        public AdStatus Status;
        public string Message;
    }

    public class RequestError
    {
        public string Description;
    }

    public class Requester<T> where T : Requester<T>, new()
    {
        internal AdFormat format;
        public static T Create() { return new T(); }
        public void Request() { StandIn.nextFrame.Add(() => FyberCallback.Answer(format)); }
    }

    public class BannerRequester : Requester<BannerRequester> { public BannerRequester() { format = AdFormat.BANNER; } }
    public class InterstitialRequester : Requester<InterstitialRequester> { public InterstitialRequester() { format = AdFormat.INTERSTITIAL; } }

    public class RewardedVideoRequester : Requester<RewardedVideoRequester>
    {
        public RewardedVideoRequester() { format = AdFormat.VIDEO; }
        public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUser) { return this; }
    }

    public class BannerSize
    {
        public int width, height;
        public BannerSize(int width, int height) { this.width = width; this.height = height; }
    }

    public class NetworkBannerSize
    {
        public string network;
        public BannerSize size;
        public NetworkBannerSize(string network, BannerSize size) { this.network = network; this.size = size; }
    }
}
