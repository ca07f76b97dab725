using UnityEngine;

public class Manager : MonoBehaviour
{
    /// <summary>
    /// Number of levels that ship with the game; downloaded levels are counted after them.
    /// </summary>
    public static int NUM_LEVELS = 50;
}
