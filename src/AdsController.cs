using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FyberPlugin;
using Firebase.Messaging;
using Firebase.Analytics;
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AdsController : MonoBehaviour {

    public string appId;
    public string securityToken;

    public static int retries;
    public static int levels;

    public static bool adsEnabled = true;
    public delegate void OnVideoFailed();
    private static int adWidth = 1055;
    private static int adHeight = 198;
    [Serializable]
    public class OwnAdsRepository {
        public string[] images;
        public ImagesCollection[] urls;
    }
    [Serializable]
    public class ImagesCollection {
        public string[] urls;
    }

    public static int MAX_PLAYS = 3;

    // singleton implementation
    private static AdsController _instance;
    public static AdsController Instance{
        get{
            return _instance;
        }
    }

    public Ad interstitialAd;
    public BannerAd bannerAd;
    private bool requestingInterstitial = false;
    private bool requestingRewardedAd = false;

    private OnVideoFailed CallBackFunction;

    // My personal ads
	public OwnAdsRepository adsRepository;
	private bool isRequestingOwnAds = false;
	private int currentAd = -1;
	private const int ADS_VERSION = 2;
	private const string ADS_URL = "http://ads.example/mobile-apps/getAds2.php";


    Stopwatch stopWatch;

    public GameObject consentDialog;

	// Use this for initialization
	void Awake() {

        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
            return;
        }
        else {
            _instance = this;
        }
    }

    private IEnumerator TestFyber() {
        yield return new WaitForSeconds(15);
        IntegrationAnalyzer.ShowTestSuite();
    }
    

    void OnLevelWasLoaded(int level) {
        if (level == 0) {
            int userConsent = PlayerPrefs.GetInt("UserConsent", 0);
            if (userConsent == 0) {
                ShowUserConsentDialog();
                User.SetGdprConsent(true);
            }
            else if (userConsent == -1) {
                User.SetGdprConsent(false);
            }
            else {
                User.SetGdprConsent(true);
            }
        }
    }

    // Use this for initialization
    void Start() {
        stopWatch = new Stopwatch();
        GameObject.DontDestroyOnLoad(gameObject.transform);

        int userConsent = PlayerPrefs.GetInt("UserConsent", 0);
        if (userConsent == 0) {
            ShowUserConsentDialog();
            User.SetGdprConsent(true);
        }
        else if (userConsent == -1) {
            User.SetGdprConsent(false);
        }
        else {
            User.SetGdprConsent(true);
        }

        if (adsEnabled) {

            Fyber.With(appId).WithSecurityToken(securityToken).Start();

            long lastAdsRequest = getLastAdsRequest();
            long now = System.DateTime.Now.Ticks;
            long diff = (now - lastAdsRequest) / 10000 / 1000 / 60 / 60;
            if (diff >= 24 || PlayerPrefs.GetInt("ADS_VERSION", 0) != ADS_VERSION) {
				if (!isRequestingOwnAds) {
					isRequestingOwnAds = true;
					StartCoroutine(requestAdsList());
				}
			}
        }

        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;

    }


    private void ShowUserConsentDialog() {

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null) {
            GameObject consent = GameObject.FindGameObjectWithTag("Consent");
            if (consent == null) {
                Instantiate(consentDialog, canvas.transform);
            }
        }
    }

	public IEnumerator requestAdsList() {

        stopWatch.Start();
        string url = ADS_URL + "?lang=" + ((Application.systemLanguage == SystemLanguage.Spanish) ? "es" : "en") + "&app=" + Application.identifier;
		#if UNITY_EDITOR
		url += "&so=" + "android";
		#elif UNITY_ANDROID
		url += "&so=" + "android";
		#endif
		WWW request = new WWW(url);
        yield return request;

        if (string.IsNullOrEmpty(request.error)) {
			PlayerPrefs.SetInt("ADS_VERSION", ADS_VERSION);
			string json = System.Text.RegularExpressions.Regex.Unescape(request.text);
            try
            {
                adsRepository = JsonUtility.FromJson<OwnAdsRepository>(json);
                this.setLastAdsRequest();
            }
            catch {
                adsRepository = null;
            }

			if (adsRepository != null) {

				//Get number of ads
				int numAds = adsRepository.images.Length;		
				this.clearCachedAds();				
				this.setNumAds(numAds);

				//Obtain and save all the ad images
				for (int i=0; i<numAds; i++) {
					WWW imgRequest = new WWW(adsRepository.images[i]);
					yield return imgRequest;
					if (string.IsNullOrEmpty(imgRequest.error)) {
						StartCoroutine(saveImage(i, imgRequest.texture));
					} else {
						this.setNumAds(i);
						break;
					}
				}
			}

		} else {
            adsRepository = null;
        }

        stopWatch.Stop();
		isRequestingOwnAds = false;
    }

	public void OpenPlayStore(int i) {

		string url = string.Empty;
		int numAds = getNumAds();
		if (numAds > 0 && currentAd < numAds && currentAd != -1) {
			url = getUrls(currentAd).urls[i];
		}
		if (!string.IsNullOrEmpty(url)) {
			Application.OpenURL(url);
		}
	}
    

	public bool getNextAd(RawImage image){
        bool success = true;
        if (adsEnabled) {
			int numAds = getNumAds();
			if (numAds > 0) {
				//At least one ad is available
				currentAd = (currentAd + 1) % numAds;
				Texture2D ad = getImage(currentAd);
				if (ad != null) {
					if (image.texture != null) {
						Destroy(image.texture);
					}
					image.texture = ad;
					image.enabled = true;
				} else {
					currentAd = -1;
                    success = false;
				}
			} else {
				//No ad available in cache, make a request
				if (!isRequestingOwnAds) {
					isRequestingOwnAds = true;
					StartCoroutine(requestAdsList());
				}
                success = false;
			}
		}
        return success;
	}
	

	//[ FIREBASE MESSAGING ] --------------------------------------------------------------------------------------
	public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
	}

	public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
		string link = string.Empty;
		if (e.Message.NotificationOpened && e.Message.Data.TryGetValue("url", out link)) {
			// If notification is clicked by user, open the URL on the user's browser.
			Application.OpenURL(link);
		}
	}


	//[ FYBER SDK ] --------------------------------------------------------------------------------------
	void OnEnable() {
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdStarted += OnAdStarted;
		FyberCallback.AdFinished += OnAdFinished;
	}

	void OnDisable() {
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdStarted -= OnAdStarted;
		FyberCallback.AdFinished -= OnAdFinished;
	}

	public void OnNativeExceptionReceivedFromSDK(string message) {
		UnityEngine.Debug.Log("ERROR: " + message);
	}

	void OnAdAvailable(Ad ad) {

		if (ad.AdFormat == AdFormat.BANNER) {
            bannerAd = (BannerAd)ad;
            bannerAd.Show();
        } else if (ad.AdFormat == AdFormat.INTERSTITIAL) {
            requestingInterstitial = false;
            interstitialAd = ad;
        } else if (ad.AdFormat == AdFormat.VIDEO) {
            requestingRewardedAd = false;
            ad.Start();
        }
	}

	void OnAdNotAvailable(AdFormat adFormat) {

		if (adFormat == AdFormat.BANNER) {
            bannerAd = null;
        } else if (adFormat == AdFormat.INTERSTITIAL) {
            requestingInterstitial = false;            
            interstitialAd = null;

            FirebaseAnalytics.LogEvent("ADS", "Action", "Interstitial FAILED");
            FirebaseAnalytics.LogEvent("ADS_Interstitial_Not_Available", "Action", "Interstitial FAILED");
            StartCoroutine(RequestInterstitialAfterFail());
        } else if (adFormat == AdFormat.VIDEO) {
            requestingRewardedAd = false;
            FirebaseAnalytics.LogEvent("ADS", "Action", "Rewarded Video FAILED");
            FirebaseAnalytics.LogEvent("ADS_Rewarded_Video_Not_Available", "Action", "Rewarded Video FAILED");

            if (CallBackFunction != null) {
                CallBackFunction();
                CallBackFunction = null;
            }
        }
	}

	void OnRequestFail(RequestError error) {
		UnityEngine.Debug.Log("OnRequestError: " + error.Description);
        if (requestingInterstitial) {
            requestingInterstitial = false;        
        } else if (requestingRewardedAd) {
            requestingRewardedAd = false;

            if (CallBackFunction != null) {
                CallBackFunction();
                CallBackFunction = null;
            }
        }


        FirebaseAnalytics.LogEvent("ADS", 
			new Parameter("Action", "Ad FAILED"), 
			new Parameter("Label", error.Description)
		);
	}

	void OnAdStarted(Ad ad) {
		if (ad.AdFormat == AdFormat.BANNER) {
            if (SceneManager.GetActiveScene().buildIndex != 1) { //Main
                BannerAd banner = (BannerAd)ad;
                banner.Hide();
            }
		} else if (ad.AdFormat == AdFormat.INTERSTITIAL) {
            FirebaseAnalytics.LogEvent("ADS", "Action", "Interstitial SHOWN");			
		} else if (ad.AdFormat == AdFormat.VIDEO) {
            FirebaseAnalytics.LogEvent("ADS", "Action", "Rewarded Video SHOWN");
        }
	}

	void OnAdFinished(AdResult result) {

        //Rewarded Video - Completed 
        if (result.AdFormat == AdFormat.VIDEO && result.Status == AdStatus.SUCCESS && result.Message == "CLOSE_FINISHED") {
            //User has watched the rewardedVideoAd in full

            FirebaseAnalytics.LogEvent("ADS", "Action", "Rewarded Video COMPLETED");           

            if (PlayerPrefs.GetInt("reward_type", -1) == (int)PickUpController.PickUpType.FINISH_DAILY_CHALLENGE) {
                //Daily challenge -> unlock and open tomorrow's level
                PlayerPrefs.DeleteKey("reward_type");
                SecurePlayerPrefs.Init();
                SecurePlayerPrefs.SetString("TOMORROW_UNLOCKED", "TOMORROW_UNLOCKED");
                FindObjectOfType<DailyChallenge>().ButtonTomorrowChallengePressed();
            } else {

                int levels = PlayerPrefs.GetInt("LevelsOpen", 0);

                PlayerPrefs.SetString("last_play_timestamp", string.Empty);
                PlayerPrefs.SetInt("LevelsOpen", levels + 1);

                if (SceneManager.GetActiveScene().buildIndex == 1) { //Main -> go to GAMEMODES (Free Play)
                    SceneManager.LoadScene(1);
                } else {
                    SceneManager.LoadScene(levels + 2);
                }
            }
        }


        //Interstitial Video - Completed
        if (result.AdFormat == AdFormat.INTERSTITIAL && !MultiplayerManager.isSinglePlayer) {
            //User has dismissed the interstitialAd
            SceneManager.LoadScene("Scenes/GameModes"); //GAMEMODES
        }


    }


    public void checkAd() {
    }



    public void RequestAndShowBanner() {

        if (adsEnabled) {
            if (bannerAd != null) {
                bannerAd.Show();
            } else {
                BannerRequester.Create().Request();
            }
        }
    }

    public void HideBannerAndDestroy() {
        if (bannerAd != null) {
            bannerAd.Destroy();
            this.bannerAd = null;
        }
    }


    public void RequestInterstitialMultiplayer() {

        if (adsEnabled && !requestingInterstitial) {

            FirebaseAnalytics.LogEvent("ADS", "Action", "Interstitial REQUESTED (Multiplayer)");

            RequestInterstitial();
        }        
    }
	
	public void ShowInterstitialMultiplayer(){

		if (adsEnabled) {

            if (interstitialAd != null) {

                FirebaseAnalytics.LogEvent("ADS", "Action", "Interstitial SHOWN (Multiplayer)");

                interstitialAd.Start();
                interstitialAd = null;
                levels = 0;
                retries = 0;
            } else {
                FirebaseAnalytics.LogEvent("ADS", "Action", "Interstitial NOT AVAILABLE (Multiplayer)");

                RequestInterstitial();
            }
        }
    }

    public void showRewardedVideo(OnVideoFailed NewCallBackFunction) {
        CallBackFunction = NewCallBackFunction;
        requestingRewardedAd = true;
        RequestRewardBasedVideo();
    }
    
	private void RequestBanner(){
		BannerRequester.Create()
			.Request();
	}


    private void RequestInterstitial() {

        if (!requestingInterstitial) {
            requestingInterstitial = true;
            InterstitialRequester.Create()
                .Request();
        }
    }

    private void RequestRewardBasedVideo() {
        RewardedVideoRequester.Create()
            .NotifyUserOnCompletion(false)
            .Request();
    }

    private IEnumerator RequestInterstitialAfterFail() {

        yield return new WaitForSeconds(60);

        RequestInterstitial();
    }

    
	private void clearCachedAds(){		
		int numAds = getNumAds();
		for (int i=0; i<numAds; i++) {
			PlayerPrefs.DeleteKey("url" + i);
			deleteImage(i);
		}
		setNumAds(0);
	}

	private void setNumAds (int num) {
		PlayerPrefs.SetInt("num_ads", num);
    }

	private int getNumAds () {
		return PlayerPrefs.GetInt("num_ads");
    }

	private void saveUrl(int id, string url) {
		PlayerPrefs.SetString("url" + id, url);
    }

	private string getUrl(int id) {
		return PlayerPrefs.GetString("url" + id);
    }

	private void saveUrls(int id, ImagesCollection urls) {
		if (urls.urls.Length == 3) {
			for (int i=0; i<=2; i++) {
				PlayerPrefs.SetString("url" + id + "_" + i, urls.urls[i]);
			}
		}
	}

	private ImagesCollection getUrls(int id) {
		ImagesCollection urls = new AdsController.ImagesCollection();
		urls.urls = new string[3];
		for (int i=0; i <= 2; i++) {
			urls.urls[i] = PlayerPrefs.GetString("url" + id + "_" + i);
		}
		return urls;
	}

	private IEnumerator saveImage(int id, Texture2D image) {
		byte[] bytes = image.EncodeToJPG();
		yield return null;
		File.WriteAllBytes(Application.temporaryCachePath + "/img" + id, bytes);
		yield return null;
		saveUrls(id, adsRepository.urls[id]);
    }

	private Texture2D getImage(int id){
        Texture2D texture = null;
        try {
            byte[] bytes = File.ReadAllBytes(Application.temporaryCachePath + "/img" + id);
            texture = new Texture2D(adWidth, adHeight);
            texture.LoadImage(bytes);
        } catch {
            return null;
        }
		return texture;
    }

	private void deleteImage(int id) {
		if (File.Exists(Application.temporaryCachePath + "/img" + id)) {
			File.Delete(Application.temporaryCachePath + "/img" + id);
		}
	}

	private void setLastAdsRequest() {
		PlayerPrefs.SetString("last_ad_request", System.DateTime.Now.Ticks.ToString());
    }

	private long getLastAdsRequest() {
		return Convert.ToInt64(PlayerPrefs.GetString("last_ad_request", "0"));
    }

}
