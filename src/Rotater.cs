using UnityEngine;

public class Rotater : MonoBehaviour
{
    /// <summary>
    /// Degrees per second, scaled by speed: (0,90,0) at speed 1 makes a quarter turn each second.
    /// </summary>
    public Vector3 Axis = Vector3.zero;
    public float speed = 1f;

    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>(); // Try get Rigidbody if exists
    }

    void Update()
    {
        if (rb == null)
        {
            // If no Rigidbody, just rotate Transform directly in Update (smooth visuals)
            transform.Rotate(Axis * speed * Time.deltaTime);
        }
    }

    void FixedUpdate()
    {
        if (rb != null)
        {
            // Physics-friendly rotation
            Quaternion deltaRotation = Quaternion.Euler(Axis * speed * Time.fixedDeltaTime);
            // Multiplying on the right applies the step around local axes.
            rb.MoveRotation(rb.rotation * deltaRotation);
        }
    }
}
