/*
 * Keeps a slider, a preview line and the drawing manager's stroke width in sync, storing the width
 * in PlayerPrefs under "line_width".
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeLineWidth : MonoBehaviour {
    public GameObject line;
    public Slider slider;

    void Start() {
        DrawingManager drawing = GameObject.Find("DrawingManager").GetComponent<DrawingManager>();
        line.GetComponent<Image>().color = drawing.colorStart;
        float width = PlayerPrefs.GetFloat("line_width", 0.2f);
        drawing.widthStart = width;
        drawing.widthEnd = width;
        // This inverts the mapping width = 0.267 * value + 0.1 used in ValueChangeCheck. For
        // example, the default 0.2 gives a value of about 0.375, and a preview height of 40 *
        // value + 10, about 25.
        float value = (width - 0.1f)/0.267f;
        slider.value = value;
        RectTransform rt = line.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, 40.0f*value+10.0f);
    }

	public void ValueChangeCheck() {
        
        RectTransform rt = line.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, 40.0f * slider.value + 10.0f);

        DrawingManager drawing = GameObject.Find("DrawingManager").GetComponent<DrawingManager>();
        float width = 0.267f * slider.value + 0.1f;
        drawing.widthStart = width;
        drawing.widthEnd = width;

        PlayerPrefs.SetFloat("line_width", width);

    }
}
