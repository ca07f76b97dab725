/*
 * Ties the shared banner to this object's lifetime and the app's pause state, and does nothing
 * unless ads are enabled. A banner is requested or shown on Start and on resume, and destroyed on
 * pause and when this object is destroyed.
 */
using UnityEngine;
using Firebase.Analytics;

public class BannerController : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (AdsController.adsEnabled) {
            AdsController.Instance.RequestAndShowBanner();
        }
    }

    private void OnApplicationPause(bool isPaused) {
        if (isPaused) {
            if (AdsController.adsEnabled) {
                AdsController.Instance.HideBannerAndDestroy();
            }
        } else {
            if (AdsController.adsEnabled) {
                AdsController.Instance.RequestAndShowBanner();
            }
        }
    }

    private void OnDestroy() {        
        if (AdsController.adsEnabled) {
            AdsController.Instance.HideBannerAndDestroy();
        }
    }	
}
