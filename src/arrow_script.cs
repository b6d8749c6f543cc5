using UnityEngine;

public class arrow_script : MonoBehaviour
{
    /// <summary>
    /// World-space point; each physics step the arrow's forward axis faces it.
    /// </summary>
    public Vector3 arrow_target;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FixedUpdate(){
        transform.LookAt(arrow_target);
    }
}
