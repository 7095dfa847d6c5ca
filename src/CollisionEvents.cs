/*
 * Relays Unity's collision and trigger enter and exit callbacks to four public UnityEvents, so
 * other scripts can subscribe listeners at runtime instead of handling the physics messages
 * themselves. Each event passes on the Collision or Collider that Unity supplied.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollisionEvents : MonoBehaviour
{
    public UnityEvent<Collider> trigger_enter  = new UnityEvent<Collider>();
    public UnityEvent<Collider> trigger_exit = new UnityEvent<Collider>();
    public UnityEvent<Collision> collision_enter = new UnityEvent<Collision>();
    public UnityEvent<Collision> collision_exit  = new UnityEvent<Collision>();

    void OnCollisionEnter(Collision collision)
    {
        collision_enter.Invoke(collision);
    }

    void OnCollisionExit(Collision collision)
    {
        collision_exit.Invoke(collision);
    }

    void OnTriggerEnter(Collider other)
    {
        trigger_enter.Invoke(other);
    }

    void OnTriggerExit(Collider other)
    {
        trigger_exit.Invoke(other);
    }

}
