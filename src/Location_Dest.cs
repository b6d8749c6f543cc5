/*
 * Marks a destination: on start it puts a minimap icon above itself at height 550, and when an
 * object with a sledge in its parents enters, it plays a sound clone, notifies the game
 * controller, and destroys itself and the icon.
 */
using UnityEngine;

public class Location_Dest : MonoBehaviour {

    private game_controller_script g_c;
    /// <summary>
    /// Set on the first valid entry so later triggers before destruction are ignored.
    /// </summary>
    private bool start;
    public GameObject location_minimap;
    private GameObject loc_m_m;
    public GameObject a_s;
    private GameObject a_s_clone;
	// Use this for initialization
	void Start () {
        g_c = GameObject.Find("game_controller").GetComponent<game_controller_script>();
        loc_m_m = GameObject.Instantiate(location_minimap);
        loc_m_m.transform.position = new Vector3(transform.position.x, 550, transform.position.z);
        loc_m_m.tag = "del";
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    void OnTriggerEnter(Collider other) {
        if (other.gameObject.GetComponentInParent<sledge>()!=null && !start) {
            a_s_clone = GameObject.Instantiate(a_s);
            a_s_clone.tag = "del";
            AudioSource a_source = a_s_clone.GetComponent<AudioSource>();
            // Saved volume is 0–100; dividing by 100f, not 100, avoids integer division, so 75
            // gives 0.75.
            a_source.volume = PlayerPrefs.GetInt("snd_volume")/100f;
            g_c.location_destination();
            start = true;
            Destroy(loc_m_m);
            Destroy(gameObject);
        }
    }
}
