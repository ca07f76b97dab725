/*
 * Keeps one persistent analytics object that logs a Firebase "Screen" event with the active
 * scene's name. It logs once at startup and again after every later scene load except build index
 * 0. Awake destroys any duplicate, and Start marks the surviving instance to persist across loads.
 */
using UnityEngine;
using Firebase.Analytics;
using UnityEngine.SceneManagement;

public class AnalyticsManager : MonoBehaviour {

    // singleton implementation
    private static AnalyticsManager _instance;
    public static AnalyticsManager Instance{
        get{
            return _instance;
        }
    }

    private void Awake() {
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
            return;
        }
        else {
            _instance = this;
        }
    }

    // Use this for initialization
    void Start(){
        GameObject.DontDestroyOnLoad(gameObject.transform);
        FirebaseAnalytics.LogEvent("Screen", "Name", SceneManager.GetActiveScene().name);
    }

    void OnLevelWasLoaded(int level){
        if (level != 0) {
            FirebaseAnalytics.LogEvent("Screen", "Name", SceneManager.GetActiveScene().name);
        }
    }
}
