using UnityEngine;

/// <summary>
/// Turns the object about z by speed degrees a second: clockwise for rightSpin, the other way for
/// leftSpin.
/// </summary>
public class AlwaysSpin : MonoBehaviour {

	public float speed;
	public bool rightSpin;
	public bool leftSpin;

	// Update is called once per frame
	void Update () {
		if(rightSpin)
		{
			transform.Rotate(0, 0, -speed * Time.deltaTime);
		}
		else if(leftSpin)
		{
			transform.Rotate(0, 0, speed * Time.deltaTime);
		}
	}
}
