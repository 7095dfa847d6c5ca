/*
 * Yaws the Rigidbody's transform with horizontal mouse movement and pushes it forward with
 * `moveForce` every frame W is held.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    public float moveForce;
    Rigidbody rb;
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        //Rotate
        Vector3 rotation = rb.transform.eulerAngles;
        // The "Mouse X" axis is added directly to the yaw angle, in degrees.
        rotation.y += Input.GetAxis("Mouse X");
        rb.transform.eulerAngles = rotation;

        if (Input.GetKey(KeyCode.W))
        {
            rb.AddForce(rb.transform.forward * moveForce);
        }
    }
}
