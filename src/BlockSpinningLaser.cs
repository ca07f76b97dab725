using UnityEngine;

public class BlockSpinningLaser : BlockWithParams {

	public GameObject laser;
	public BlockSpinningLaser()
	{
	}
	
	public override void Init(string parameters)
	{
		string [] parts = parameters.Split('-');
		// float.Parse reads the speed with the current culture's decimal separator.
		float speed = float.Parse(parts[1]);
		
		Init(speed);
	}
	
	public void Init(float speed)
	{
		laser.GetComponent<AlwaysSpin>().speed = speed;
	}
}
