/*
 * Opening the panel disables drawing and, in single-player only, freezes time. Closing always
 * restores timeScale to 1 and re-enables drawing.
 */
using UnityEngine;

public class ColorPanel : MonoBehaviour {

    public GameObject panel;

    public void OpenPanel() {
        panel.SetActive(true);
        DrawingManager.drawingEnabled = false;

        if (MultiplayerManager.isSinglePlayer) {
            Time.timeScale = 0;
        }
    }
    public void ClosePanel() {        
        panel.SetActive(false);
        Time.timeScale = 1;
        DrawingManager.drawingEnabled = true;
    }
}
