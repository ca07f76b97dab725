using UnityEngine;

/// <summary>
/// Moves up and down along local y between downPos and upPos, as BounceHorizontal does along x.
/// </summary>
public class GoUpAndDown : MonoBehaviour {
    public float speed = 5.0f;
    public bool goingDown = true;

    public float downPos = -5.0f;
    public float upPos = 5.0f;

    // Update is called once per frame
    void Update()
    {
        if (goingDown)
        {
            transform.localPosition += Vector3.down * speed * Time.deltaTime;
            if (transform.localPosition.y <= downPos)
            {
                goingDown = false;
            }
        }
        else
        {
            transform.localPosition += Vector3.up * speed * Time.deltaTime;
            if (transform.localPosition.y >= upPos)
            {
                goingDown = true;
            }
        }
    }
}
