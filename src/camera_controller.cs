/*
 * Chase camera for a car: FixedUpdate samples the car's rigidbody velocity and widens the field of
 * view with speed, then LateUpdate places the camera distance units opposite that velocity, eases
 * its height, and aims at cam_look.
 */
using UnityEngine;

public class camera_controller : MonoBehaviour {

    public Transform car;

    public Transform cam_look;

    public float distance = 5.0f;

    public float height = 2.5f;

    public float heightDampening = 5.0f;

    public float zoomRatio = 30f;

    public float defaultFOV = 40f;


    Vector3 localVelocity;
    Camera cam;
    void Start()
    {
        cam = GetComponent<Camera>();
    }

        void LateUpdate () {

       float wantedHeight = car.position.y + height;
       float myHeight = Mathf.Lerp(transform.position.y,wantedHeight, heightDampening * Time.deltaTime);
       transform.position = new Vector3(car.position.x + (-localVelocity.normalized.x * distance), myHeight, car.position.z + (-localVelocity.normalized.z * distance));
       transform.LookAt(cam_look);

    }

    void FixedUpdate()
    {
        localVelocity = car.GetComponent<Rigidbody>().velocity;
        // Below about 0.32 speed, Vector3.back is used, so the camera sits distance units along
        // world +z from the car.
        if (localVelocity.sqrMagnitude < 0.1f)
        {
            localVelocity = Vector3.back;
        }

        float speed = car.GetComponent<Rigidbody>().velocity.magnitude;
        // With a 0.02 fixed step, speed 10 gives 40 + 10*30*0.02 = 46 degrees.
        cam.fieldOfView = defaultFOV + (speed * zoomRatio * Time.deltaTime);
    }
}
