using UnityEngine;

public class audio_location:MonoBehaviour{
    private AudioSource a_s;
    // Use this for initialization
    void Start () {
        a_s = GetComponent<AudioSource>();
    }
	
    // Update is called once per frame
    void Update () {
        // Also fires if the source never started, destroying the object immediately.
        if (!a_s.isPlaying) {
            Destroy(gameObject);
        }
    }
}
