/*
 * On start, finds the object named TheBall and moves it to the marker's local position, which it
 * also saves in a static field. It then plays an animation chosen by gravityType.
 */
using UnityEngine;

public class BlockStart : MonoBehaviour {

	public GameObject ballStartPosition;
	public int gravityType = 0;

	/// <summary>
	/// The field is static, so it is shared by all instances, and each BlockStart that finds the
	/// ball overwrites it.
	/// </summary>
	public static Vector3 startPosition = new Vector3(0.75f, 0, 0);

	// Use this for initialization
	void Start () {

		Debug.Log("START");

		// Ponemos al personaje en el lugar correcto
		GameObject ball = GameObject.Find("TheBall");
		if(ball!=null)
		{
			ball.transform.localPosition = ballStartPosition.transform.localPosition;
			startPosition = ball.transform.localPosition;


			Animator anim = ball.GetComponent<Animator>();
			// Only values 1 and 2 play an animation, and any other value leaves the animator
			// unchanged.
			switch(gravityType)
			{
			case 1:
				anim.Play("ToBlueBall");
				break;
				
			case 2:
				anim.Play("ToYellowBall");
				break;
			}




		}
	}
}
