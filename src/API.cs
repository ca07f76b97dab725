using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Calls to the game's server, under SecurePlayerPrefs BASE_URL.
/// </summary>
public class API : MonoBehaviour
{
    // Path of the API under BASE_URL; the call's name is appended, e.g. "getAppRanking".
    public static string PATH = "/api/";

    /// <summary>
    /// Sends the signed-in player's id and name; calls onSuccess or onError by the outcome, where given.
    /// </summary>
    public IEnumerator Login(Action onSuccess, Action onError)
    {
        SecurePlayerPrefs.Init();
        string form = "id=" + Uri.EscapeDataString(Social.localUser.id) + "&name=" + Uri.EscapeDataString(Social.localUser.userName);
        WWW request = new WWW(SecurePlayerPrefs.GetString("BASE_URL") + PATH + "login", Encoding.UTF8.GetBytes(form), null);
        yield return request;

        if (string.IsNullOrEmpty(request.error))
        {
            if (onSuccess != null)
            {
                onSuccess();
            }
        }
        else
        {
            Debug.Log("LOGIN ERROR: " + request.error);
            if (onError != null)
            {
                onError();
            }
        }
    }
}
