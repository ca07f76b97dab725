/*
 * Parses a put-back count from the second dash-separated field. Any positive count sets the
 * block's length to zero, and zero or a negative count leaves it unchanged.
 */
using UnityEngine;

public class BlockPosition : BlockWithParams {

	public BlockPosition()
	{
	}

	public override void Init(string parameters)
	{
		string [] parts = parameters.Split('-');
		int putBack = int.Parse(parts[1]);

		Init(putBack);
	}

	public void Init(int putBack)
	{
		if(putBack > 0)
		{
			GetComponent<BlockInfo>().length = 0;
		}
	}
}
