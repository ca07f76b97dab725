using UnityEngine;

/// <summary>
/// A ball that enters this trigger is moved to the target position.
/// </summary>
public class TeleportWithTargetProceduralLevel : MonoBehaviour {

	private Vector3 targetPosition;

	public void SetTargetPosition(Vector3 position)
	{
		targetPosition = position;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == "Ball" || other.gameObject.tag == "OtherBall")
		{
			other.gameObject.transform.position = targetPosition;
		}
	}
}
