/*
 * Parses a tornado index and sets up that tornado: it gets the target's world position as its
 * teleport destination and is made to spin right.
 */
using UnityEngine;

public class BlockTornado : BlockWithParams {

	public GameObject target;
	public GameObject [] tornados;

	public BlockTornado()
	{
	}
	
	void Start ()
	{
	}
	
	
	
	public override void Init(string parameters)
	{
		string [] parts = parameters.Split('-');
		int index = int.Parse(parts[1]);
		
		Init(index);
	}
	
	public void Init(int index)
	{
		int torn = 0;
		// Indices outside 0–4 fall back to tornado 0, so 7 selects tornados[0], and the array
		// needs five entries for index 4 to work.
		if(index<5 && index >= 0)
		{
			torn = index;
		}

		tornados[torn].GetComponent<TeleportWithTargetProceduralLevel>().SetTargetPosition(target.transform.position);
		AlwaysSpin spin = tornados[torn].GetComponent<AlwaysSpin>();
		spin.rightSpin = true;
		spin.leftSpin = false;
	}
}
