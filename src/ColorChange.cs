/*
 * Each swatch carries its color as its own Image color. On Start, a swatch whose color equals the
 * drawing manager's start color shows its parent highlight. ChangeColor sets both stroke colors to
 * this swatch's color and saves its RGB values to PlayerPrefs. It then clears every object tagged
 * "ColorsSelectedBackground", highlights this parent and tints the preview line.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorChange : MonoBehaviour {

    public GameObject panel;
    public GameObject line;

    private void Start() {
        DrawingManager drawingManager = GameObject.Find("DrawingManager").GetComponent<DrawingManager>();

        Color backgroundColor = gameObject.GetComponent<Image>().color;

        if (backgroundColor == drawingManager.colorStart) {
            gameObject.transform.parent.GetComponent<Image>().enabled = true;
        }
    }

    public void OpenPanel() {
        panel.SetActive(true);
    }

    public void ChangeColor() {

        DrawingManager drawingManager = GameObject.Find("DrawingManager").GetComponent<DrawingManager>();

        Color backgroundColor = gameObject.GetComponent<Image>().color;

        drawingManager.colorStart = backgroundColor;
        drawingManager.colorEnd = backgroundColor;

        PlayerPrefs.SetFloat("red_color", backgroundColor.r);
        PlayerPrefs.SetFloat("green_color", backgroundColor.g);
        PlayerPrefs.SetFloat("blue_color", backgroundColor.b);

        GameObject[] foregroundColors = GameObject.FindGameObjectsWithTag("ColorsSelectedBackground");

        foreach (GameObject foregroundColor in foregroundColors) {
            foregroundColor.GetComponent<Image>().enabled = false;
        }

        gameObject.transform.parent.GetComponent<Image>().enabled = true;

        line.GetComponent<Image>().color = backgroundColor;

    }
}
