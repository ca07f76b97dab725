/*
 * Makes the object's vertical scale rise and fall between a random minimum and maximum at speed
 * units per second. Since goingUp starts false, the scale first shrinks from its random starting
 * height.
 */
using UnityEngine;

public class CollapsibleBlock : MonoBehaviour
{
	private float minScale;
	public float maxValue = 3;
	private float speed = 1;
	private bool goingUp;
	private float maxScale;
	// Use this for initialization
	void Start ()
	{
		// The float Random.Range includes both ends, so with maxValue 3 the minimum lies in 1–2
		// and the maximum between minimum+1 and 3, a band at least one unit wide.
		minScale = Random.Range(1, maxValue - 1);
		maxScale = Random.Range(minScale + 1, maxValue);
		transform.localScale = new Vector3(1, Random.Range(minScale, maxScale), 1);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A speed of 0.01 or less freezes the scale.
		if (speed > 0.01f) {
			if (goingUp) {
				transform.localScale += Vector3.up * speed * Time.deltaTime;
				if (transform.localScale.y >= maxScale) {
					goingUp = false;
				}
			} else {
				transform.localScale += Vector3.down * speed * Time.deltaTime;
				if (transform.localScale.y <= minScale) {
					goingUp = true;
				}
			}
		}
	}
}
