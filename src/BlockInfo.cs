/*
 * Holds a block's integer length, which the parameterised initialisers set and which can be
 * negative or zero.
 */
using UnityEngine;

public class BlockInfo : MonoBehaviour {
	public int length;
}
