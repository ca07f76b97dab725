/*
 * Sets the visible and invisible durations on the Blink component found on this object or its
 * children.
 */
using UnityEngine;

public class Block38 : MonoBehaviour
{
	private float visibleTime = 2;
	private float invisibleTime = 2;

	public void SetConfig(float start, float visible, float invisible)
	{
		Blink blink = GetComponentInChildren<Blink>();
		blink.visibleTime = visible;
		blink.invisibleTime = invisible;
	}
}
