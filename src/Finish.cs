/*
 * Reports each sledge entering this trigger to the game controller, passing whether the road is
 * circular.
 */
using UnityEngine;

public class finish : MonoBehaviour
{
    game_controller_script g_c;
    public bool circle_road = true;

    void Start()
    {
        // Requires a scene object named game_controller with the controller script; it is looked
        // up once here, before any trigger uses g_c.
        g_c = GameObject.Find("game_controller").GetComponent<game_controller_script>();
    }


    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
      
        if (other.gameObject.GetComponentInParent<sledge>() != null) //пересечение финиша со "Sledge", а не с другой хренью
        {
            g_c.finish_collider(other.gameObject.GetComponentInParent<sledge>(), circle_road);
        }
    }
}
