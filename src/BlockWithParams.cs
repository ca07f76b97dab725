/*
 * Base for blocks configured from a parameter string passed to Init.
 */
using UnityEngine;

public abstract class BlockWithParams : MonoBehaviour {

	protected BlockWithParams()
	{
	}

	public abstract void Init(string parameters);
}
