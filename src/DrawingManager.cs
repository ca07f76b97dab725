using UnityEngine;

/// <summary>
/// Holds the line's colour and width; ColorChange and ChangeLineWidth change and save them.
/// </summary>
public class DrawingManager : MonoBehaviour
{
    public Color colorStart;
    public Color colorEnd;
    public float widthStart;
    public float widthEnd;

    // Turned off while a panel covers the screen.
    public static bool drawingEnabled = true;

    void Awake()
    {
        // The saved colour and width replace the scene's values; without saved ones they stay.
        if (PlayerPrefs.HasKey("red_color"))
        {
            colorStart = new Color(PlayerPrefs.GetFloat("red_color"), PlayerPrefs.GetFloat("green_color"), PlayerPrefs.GetFloat("blue_color"));
            colorEnd = colorStart;
        }
        widthStart = PlayerPrefs.GetFloat("line_width", widthStart);
        widthEnd = PlayerPrefs.GetFloat("line_width", widthEnd);
    }
}
