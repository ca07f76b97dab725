/*
 * Reads the number after the first dash, as in "b-3", and stores its negation, here -3, as the
 * block's BlockInfo length.
 */
using UnityEngine;

public class BlockBackPosition : BlockWithParams {

	public BlockBackPosition()
	{
	}
	
	public override void Init(string parameters)
	{
		string [] parts = parameters.Split('-');
		int back = int.Parse(parts[1]);
		
		Init(back);
	}
	
	public void Init(int back)
	{
		GetComponent<BlockInfo>().length = -back;
	}
}
