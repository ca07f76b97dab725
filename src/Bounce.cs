using UnityEngine;

public class Bounce : MonoBehaviour {
    public float magnitude;
    public AudioClip clip;

	void OnCollisionEnter2D(Collision2D other){
        if (other.gameObject.tag == "Ball" || other.gameObject.tag == "OtherBall") {
            Rigidbody2D r = other.gameObject.GetComponent<Rigidbody2D>();
            // The impulse follows the pad's own up axis, so a rotated pad pushes sideways. The
            // velocity change is magnitude divided by the ball's mass.
            r.AddForce(transform.up * magnitude, ForceMode2D.Impulse);
            Play2DClipAtPoint();
        }
	}

    public void Play2DClipAtPoint() {
        GameObject tempGO = new GameObject("TempAudio"); // create the temp object
        AudioSource aSource = tempGO.AddComponent<AudioSource>(); // add an audio source
        aSource.clip = clip; // define the clip
                             // set other aSource properties here, if desired
        aSource.volume = 1;
        aSource.spatialBlend = 0;
        aSource.Play(); // start the sound
        // Removed after clip.length seconds, so each bounce leaves no object behind.
        GameObject.Destroy(tempGO, clip.length); // destroy object after clip duration
    }
}
