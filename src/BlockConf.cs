/*
 * Lays out a laser block by stretching the laser along x to the given length and moving the end
 * piece to that x. It then places the object at the negated posY and passes the speed to
 * GoUpAndDown.
 */
using UnityEngine;

public class BlockConf : MonoBehaviour {

	public GameObject laser;
	public GameObject blockEnd;
	
	private int length;
	private float posY;
	private float speed;


	public void SetConf(float length, float posY, float speed)
	{
		Debug.Log("CONF: "+length+" "+posY+" "+speed);
		
		laser.transform.localScale = new Vector3(length,1,1);
		
		Vector3 endPos = blockEnd.transform.localPosition;
		blockEnd.transform.localPosition = new Vector3(length,endPos.y,endPos.z);
		
		Vector3 pos = gameObject.transform.localPosition;
		// Because posY is negated, a positive value moves the block down.
		gameObject.transform.localPosition = new Vector3(pos.x, -posY, pos.z);
		
		Debug.Log(gameObject.transform.localPosition);
		
		GetComponent<GoUpAndDown>().speed = speed;
	}
}
