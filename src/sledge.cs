using UnityEngine;
using UnityStandardAssets.Utility;

public class sledge : MonoBehaviour
{
    public bool isBot;
    public bool start = false; //машина едет после GO и до финиша
    public float speed; //тяга вдоль оси машины
    public float torque; //поворот
    public float friction; //боковое сцепление, в долях g
    public float height; //высота камеры над машиной
    public GameObject sledge_go; //модель: car/Body_LOD0, car/Body_LOD1
    public int lap = 1;
    public float progress; //путь по трассе за все круги
    public float all_lap_lenght; //длина круга
    public int leader_position = 1;
    public int bonus_gold;
    public int camera_mode; //0 - камера погони, 1 - сзади машины, 2 - из кабины
    public float local_speed; //м/с
    public float car_way; //0 - по трассе, 1 - против
    public Vector3 lastPos; //куда ставит сброс
    public Vector3 lastDir; //куда машина смотрит после сброса

    Rigidbody rb;
    WaypointProgressTracker tracker;
    camera_controller cam;
    float steering;
    int shown_camera_mode = -1;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        tracker = GetComponent<WaypointProgressTracker>();
        tracker.circuit = FindObjectOfType<WaypointCircuit>();
        all_lap_lenght = tracker.circuit.Length;
        if (!isBot)
        {
            cam = GameObject.Find("Main Camera").GetComponent<camera_controller>();
            cam.car = transform;
            cam.cam_look = transform;
        }
    }

    void FixedUpdate()
    {
        // In pursuit the tracker is off and the checkpoints set lastPos and lastDir.
        if (tracker.enabled)
        {
            progress = tracker.progress;
            lastPos = tracker.point;
            lastDir = tracker.target;
        }
        car_way = (1 - Vector3.Dot(transform.forward, (lastDir - lastPos).normalized)) / 2;
        local_speed = rb.velocity.magnitude;

        if (start)
        {
            if (isBot) //бот рулит к точке впереди на трассе
            {
                Vector3 to_target = transform.InverseTransformPoint(tracker.target);
                // Aims with the heading it will have in 0.5 s, so it doesn't swing past the route.
                steering = Mathf.Clamp((Mathf.Atan2(to_target.x, to_target.z) - rb.angularVelocity.y * 0.5f) * Mathf.Rad2Deg / 30f, -1, 1);
            }
            rb.AddForce(transform.forward * speed);
            rb.AddTorque(Vector3.up * torque * steering);
        }

        // Sideways sliding is stopped by up to friction × g.
        float grip = friction * 9.81f * Time.deltaTime;
        rb.velocity -= transform.right * Mathf.Clamp(Vector3.Dot(rb.velocity, transform.right), -grip, grip);
    }

    void LateUpdate()
    {
        if (isBot || camera_mode == shown_camera_mode)
        {
            return;
        }
        shown_camera_mode = camera_mode;
        cam.enabled = camera_mode == 0;
        if (camera_mode == 0)
        {
            cam.transform.SetParent(null);
        }
        else
        {
            cam.transform.SetParent(transform);
            cam.transform.localPosition = new Vector3(0, height, camera_mode == 1 ? -cam.distance : 0);
            cam.transform.localRotation = Quaternion.identity;
        }
    }

    public void finish()
    {
        start = false;
    }

    public void set_leader_position(int position)
    {
        leader_position = position;
    }

    public void local_reset_state()
    {
        transform.SetPositionAndRotation(lastPos, Quaternion.LookRotation(lastDir - lastPos));
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }

    public void left_move()
    {
        steering = -1;
    }

    public void right_move()
    {
        steering = 1;
    }

    public void reset_move()
    {
        steering = 0;
    }
}
