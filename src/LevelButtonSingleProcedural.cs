/*
 * Level select button. On start it makes sure LevelsOpen is at least 1 and shows the Check image
 * when Level<n> equals 1. On click it copies the id stored under LevelData plus the object's name
 * into level_id and loads the procedural scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButtonSingleProcedural : MonoBehaviour
{
    public int LevelNumber;

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.GetInt("LevelsOpen") == 0)
        {
            PlayerPrefs.SetInt("LevelsOpen", 1);
        }

        if (PlayerPrefs.GetInt("LevelsOpen") < LevelNumber)
        {
        }

        if (PlayerPrefs.GetInt("Level" + LevelNumber, 0) == 1)
        {
            gameObject.transform.Find("Check").GetComponent<Image>().enabled = true;
        }
    }

    public void LoadThisLevel()
    {
        SecurePlayerPrefs.Init();
        string levelId = SecurePlayerPrefs.GetString("LevelData" + gameObject.name);
        PlayerPrefs.SetString("level_id", levelId);
        SceneManager.LoadScene("Scenes/LevelProcedural");
    }
}
