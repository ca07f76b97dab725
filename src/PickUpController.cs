using UnityEngine;

public class PickUpController : MonoBehaviour
{
    /// <summary>
    /// What a watched rewarded video grants; stored as reward_type before the video starts.
    /// </summary>
    public enum PickUpType
    {
        FINISH_DAILY_CHALLENGE
    }
}
