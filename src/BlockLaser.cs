/*
 * Parses a width from the second dash-separated field and stretches the laser to that width,
 * keeping it centred and moving the end square along.
 */
using UnityEngine;

public class BlockLaser : BlockWithParams {

	public GameObject laser;
	public GameObject endSquare;

	public BlockLaser()
	{
	}

	
	public override void Init(string parameters)
	{
		string [] parts = parameters.Split('-');
		int width = int.Parse(parts[1]);
		
		Init(width);
	}
	
	public void Init(int width)
	{
		Vector3 pos = endSquare.transform.localPosition;

		laser.transform.localScale = new Vector3(width,1,1);
		laser.transform.localPosition = new Vector3(width/2.0f,0,0);
		// The end square moves by width-1 from its current x, so a width of 4 shifts it 3 units
		// right.
		endSquare.transform.localPosition = new Vector3(width-1+pos.x,pos.y,0);

	}
}
