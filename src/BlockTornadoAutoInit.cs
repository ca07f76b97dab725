/*
 * Does the same tornado setup as BlockTornado at Start, but takes the index from a serialized
 * field instead of a parameter string.
 */
using UnityEngine;

public class BlockTornadoAutoInit : MonoBehaviour {

	public GameObject target;
	public GameObject [] tornados;
	public int index;
	
	// Use this for initialization
	void Start () 
	{
		Init(index);
	}
	
	public void Init(int index)
	{
		// An index below 0 or above 4 selects tornado 0.
		int torn = 0;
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
