using UnityEngine;

/// <summary>
/// Moves back and forth along local x between its start position and start plus length.
/// </summary>
public class LaserLeftRight : BlockWithParams
{
    public bool goingLeft;
    public float speed = 2;

    private float leftPos = -20;
    private float rightPos = -20;
    public float length = 4;
    // Use this for initialization
    public void Start()
    {
        leftPos = gameObject.transform.localPosition.x;
        rightPos = leftPos + length;
    }

    public override void Init(string parameters)
    {
        // Parameters are dash-separated; the second field is length and an optional third is
        // speed, e.g. "x-4-2.5" sets length 4 and speed 2.5 whatever the device's culture.
        // float.Parse throws on non-numeric fields.
        string[] splittedResult = parameters.Split('-');
        if(splittedResult.Length == 2)
        {
            SetConf(float.Parse(splittedResult[1], System.Globalization.CultureInfo.InvariantCulture), speed);
        } else if(splittedResult.Length == 3)
        {
            SetConf(float.Parse(splittedResult[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(splittedResult[2], System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Speeds at or below 0.01 keep the laser still.
        if (speed > 0.01f)
        {
            if (goingLeft)
            {
                transform.localPosition += Vector3.left * speed * Time.deltaTime;

                // Direction flips only after passing a bound, so it may overshoot by one frame's
                // movement.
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

    public void SetConf(float length, float speed)
    {
        // Bounds are taken from the current position, so this must run while the laser sits at its
        // left end.
        leftPos = gameObject.transform.localPosition.x;
        rightPos = leftPos + length;
        this.speed = speed;
        this.length = length;
    }
}
