using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Download progress: Value runs from 0 to 100 and fills the bar image to match.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image bar;

    private float value;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = value;
            bar.fillAmount = value / 100;
        }
    }
}
