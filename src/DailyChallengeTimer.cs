using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attached as a component; has no behaviour of its own.
/// </summary>
public class DailyChallengeTimer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
