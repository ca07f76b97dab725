using UnityEngine;

public class BlockSpinningLaser : BlockWithParams {

	public GameObject laser;
	public BlockSpinningLaser()
	{
	}
	
	public override void Init(string parameters)
	{
		string [] parts = parameters.Split('-');
		// The speed is read with a decimal point whatever the device's culture.
		float speed = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
		
		Init(speed);
	}
	
	public void Init(float speed)
	{
		laser.GetComponent<AlwaysSpin>().speed = speed;
	}
}
