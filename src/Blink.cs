/*
 * Blinks the object by switching its sprite renderer and box collider together on a repeating
 * timer driven by frame time.
 */
using UnityEngine;

public class Blink : MonoBehaviour {

	public float visibleTime;
	public float invisibleTime;
	public float timer = 0;

	// Use this for initialization
	void Start () {
		timer = 0;
	}

	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;

		// Past the full period both are re-enabled and the timer restarts; with 2 and 2 the object
		// is hidden from 2 to 4 seconds and then cycles again.
		if(timer > visibleTime+invisibleTime)
		{
			gameObject.GetComponent<SpriteRenderer>().enabled = true;
			gameObject.GetComponent<BoxCollider2D>().enabled = true;
			timer = 0;
		}
		else if (timer > visibleTime)
		{
			gameObject.GetComponent<SpriteRenderer>().enabled = false;
			gameObject.GetComponent<BoxCollider2D>().enabled = false;
		}
	}
}
