/*
 * Shows a count-up timer that adds scaled game time each frame and formats it as minutes, seconds
 * and milliseconds. Awake starts it running only in single-player. It hides the whole object when
 * an object named "isCountDown" exists. Other code pauses, resumes, resets or reads the time
 * through the public methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class Chrono : MonoBehaviour {

    public GameObject chronoObject;

    float time;
    Text chronoText;
    bool stopped;
    int frame;

    private StringBuilder sb;

    // Use this for initialization
    void Awake()
    {
        if (MultiplayerManager.isSinglePlayer) {
            stopped = false;
        }
        else {
            stopped = true;
        }
        time = 0;
        chronoText = chronoObject.GetComponentInChildren<Text>();        
        GameObject isCountDown = GameObject.Find("isCountDown");
        if (isCountDown != null) gameObject.SetActive(false);
    }

    private void Start() {
        sb = new StringBuilder(12);
    }

    // Update is called once per frame
    void Update()
    {
        if (!stopped) {
            time += Time.deltaTime;
            // The text is rebuilt only on every fifth frame to limit string work, while time still
            // accumulates on every frame.
            if (frame == 0) {
                sb.Length = 0;
                // For example, time 75.25 shows 01:15.250; it is rounded to whole milliseconds first.
                int ms = (int)System.Math.Round(time * 1000);
                chronoText.text = sb.AppendFormat("{0:00}:{1:00}.{2:000}", ms / 60000, ms / 1000 % 60, ms % 1000).ToString();
            }
            frame = (frame+1)%5;
        }
    }

    public void resetChrono() {
        time = 0;
        chronoText.text = "00:00.000";
    }

    /// <summary>
    /// This writes the final time at once, so the shown value matches getTime even when stopping
    /// between refreshes.
    /// </summary>
    public void stopChrono() { stopped = true; sb.Length = 0; int ms = (int)System.Math.Round(time * 1000); chronoText.text = sb.AppendFormat("{0:00}:{1:00}.{2:000}", ms / 60000, ms / 1000 % 60, ms % 1000).ToString(); }

    public void startChrono() { stopped = false;  }

    public float getTime() { return time; }

    public void setTime(float time) { this.time = time; }

}
