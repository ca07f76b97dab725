/*
 * Accepting stores UserConsent as 1 and destroys the dialog, and OpenUrl uses only its url
 * argument.
 */
using UnityEngine;

public class ConsentPanel : MonoBehaviour {

    public GameObject panel;

    public void OpenUrl(string url, string param2, int value) {
        Application.OpenURL(url);
    }

    public void AcceptAndClosePanel() {
        PlayerPrefs.SetInt("UserConsent", 1);
        Destroy(gameObject);
    }
}
