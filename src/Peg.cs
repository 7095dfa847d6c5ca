/*
 * A damageable peg: Damage lowers hitPoints, and once they fall below 1 the peg turns black and is
 * destroyed after dieDelay. Update copies the colour to the material every frame, which makes that
 * change visible. Each collision pushes the other body along the contact normal.
 */
using UnityEngine;

public class Peg : MonoBehaviour, IDamageable
{

    public int hitPoints = 1;
    public float dieDelay = 0.25f;

    public float bounceMultiplier = 2;

    public Color color = Color.white;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        this.GetComponent<Renderer>().material.color = this.color;
    }

    public void Damage(int val)
    {
        hitPoints -= val;
        
        if (hitPoints < 1) { //DEAD
            color = Color.black;
            Debug.Log("PEG is Dead");
            Die();
        }
    }

    public void Die()
    {
        Destroy(this.gameObject, dieDelay);
    }

    private void OnCollisionEnter(Collision collision)
    {
        float mag = collision.relativeVelocity.magnitude;
        
        // The impulse scales with impact speed: a relative speed of 3 with bounceMultiplier 2
        // gives 6.
        collision.rigidbody.AddForce(-collision.contacts[0].normal * bounceMultiplier*mag, ForceMode.Impulse);
        
        Debug.Log("Bounce");
    }
}
