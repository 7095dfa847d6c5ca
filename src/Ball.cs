using UnityEngine;

/// <summary>
/// Removes itself once its squared speed stays under stopSpeedSq for longer than stopTimeTillDead
/// seconds in a row; any faster frame restarts the count.
/// </summary>
public class Ball : MonoBehaviour
{
    public float stopSpeedSq;
    public float stopTimeTillDead;
    public int damageValue;
    private float stopTimer = 0;

    internal Rigidbody rb;

    // Start is called before the first frame update
    public void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GetSpeedSq() < stopSpeedSq) //Ball is considered "stopped"
        {
            stopTimer += Time.deltaTime;
            if (stopTimer > stopTimeTillDead) //Ball has been stopped long enough
            {
                DeadBall();
            }
        }
        else {
            stopTimer = 0;
        }
    }

    public void DeadBall() {
        Destroy(this.gameObject);
    }

    public float GetSpeedSq() {
        // Squared magnitude avoids a square root, so stopSpeedSq must be given squared: a 0.5
        // speed cutoff is 0.25.
        return rb.velocity.sqrMagnitude;
    }

    private void OnCollisionEnter(Collision collision)
    {

        // Any collider without a Peg is ignored; each contact with a peg deals damageValue once.
        Peg peg = collision.gameObject.GetComponent<Peg>(); 
        if (peg != null) { 
            peg.Damage(damageValue);
        }
    }
}
