using UnityEngine;

public class MultiplayerManager : MonoBehaviour
{
    // A multiplayer game sets this to false.
    public static bool isSinglePlayer = true;
}
