using UnityEngine;

public class CameraFollow : MonoBehaviour {

	GameObject ball;

	public float minX;
	public float maxX;

	public float minY;
	public float maxY;

	// Use this for initialization
	void Start () {
		ball = GameObject.Find("TheBall");
	}
	
	// Update is called once per frame
	void Update () {
	}


	// LateUpdate is called once per frame after update
	void LateUpdate()
	{
		// Stays put when no object named TheBall existed at Start.
		if(ball != null)
		{
			Vector3 pos = ball.transform.position;

			// Clamps the ball position to the limits; with minX above maxX, minX wins.
			float posX = pos.x < minX ? minX : ( pos.x > maxX ? maxX : pos.x );
			float posY = pos.y < minY ? minY : ( pos.y > maxY ? maxY : pos.y );

			// Keeps the camera's own z so its depth never changes.
			transform.position = new Vector3(posX, posY, transform.position.z);
		}
	}
}
