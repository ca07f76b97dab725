using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Texts in the system language: Spanish, else English, read from StreamingAssets.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private Dictionary<string, string> localizedText;

    [System.Serializable]
    public class LocalizationData
    {
        public LocalizationItem[] items;
    }

    [System.Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }

    void Awake()
    {
        instance = this;
        string fileName = (Application.systemLanguage == SystemLanguage.Spanish) ? "localizedText_es.json" : "localizedText_en.json";
        LocalizationData data = JsonUtility.FromJson<LocalizationData>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, fileName)));
        localizedText = new Dictionary<string, string>();
        foreach (LocalizationItem item in data.items)
        {
            localizedText[item.key] = item.value;
        }
    }

    /// <summary>
    /// A key with no text comes back as it is.
    /// </summary>
    public string GetLocalizedValue(string key)
    {
        string value;
        return localizedText.TryGetValue(key, out value) ? value : key;
    }
}
