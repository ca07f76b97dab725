/*
 * Parses a width from the second dash-separated field and scales the platform to that width,
 * keeping its height. It also records the width as the block's BlockInfo length.
 */
using UnityEngine;

public class BlockPlatform : BlockWithParams {
	
	public GameObject platform;
	public BlockPlatform()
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
		Vector3 scale = platform.transform.localScale;
		
		platform.transform.localScale = new Vector3(width,scale.y,1);
		gameObject.GetComponent<BlockInfo>().length = width;
	}
}
