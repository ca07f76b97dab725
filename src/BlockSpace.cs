/*
 * Parses a width from the second dash-separated field and stores it as the block's BlockInfo
 * length, changing nothing else.
 */
using UnityEngine;

public class BlockSpace : BlockWithParams {

	public BlockSpace()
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
		gameObject.GetComponent<BlockInfo>().length = width;
	}
}
