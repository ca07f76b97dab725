/*
 * Moves the object back and forth along its local x axis at a constant speed, turning around once
 * it reaches or passes leftPos or rightPos.
 */
using UnityEngine;

public class BounceHorizontal : MonoBehaviour {
    public float speed = 5.0f;
    public bool goingLeft = true;

    public float leftPos = -5.0f;
    public float rightPos = 5.0f;

    // Update is called once per frame
    void Update()
    {
        if (goingLeft)
        {
            // Scaling by deltaTime makes speed units per second, so the object can overshoot a
            // limit by one frame's step before reversing.
            transform.localPosition += Vector3.left * speed * Time.deltaTime;
            if (transform.localPosition.x <= leftPos)
            {
                goingLeft = false;
            }
        }
        else
        {
            transform.localPosition += Vector3.right * speed * Time.deltaTime;
            if (transform.localPosition.x >= rightPos)
            {
                goingLeft = true;
            }
        }
    }
}
