/*
 * Aims and fires balls. Each frame horizontal mouse motion turns the launcher about z; holding
 * Fire1 builds chargeTime up to maxChargeTime, and releasing fires a ball with force in proportion
 * to the charge.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Launcher : MonoBehaviour
{
    public Ball ballPrototype;

    public int balls;

    public int launchForce;
    public float chargeTime;
    public float maxChargeTime = 4;
    public float mouseMoveFactor = 1;

    public GameObject launchPoint;
    public ParticleSystem shootEffect;

    void Start()
    {
        
    }

    public void Launch(float force)
    {
        shootEffect.Emit(200);
        Ball ball = GameObject.Instantiate(ballPrototype);
        ball.gameObject.SetActive(true);
        // Start is called by hand because Unity would only run it on the next frame, and rb is
        // needed for AddForce below.
        ball.Start();
        ball.transform.SetPositionAndRotation(launchPoint.transform.position, launchPoint.transform.rotation);
        // Aims from the launcher's pivot out through the launch point.
        Vector3 dir =  (ball.transform.position - transform.position).normalized;
        ball.rb.AddForce(dir*force, ForceMode.Impulse);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 euler = transform.eulerAngles;
        euler.z += Input.GetAxis("Mouse X") * mouseMoveFactor;
        transform.eulerAngles = euler;
        if (Input.GetButton("Fire1")) {
            chargeTime += Time.deltaTime;
            if (chargeTime > maxChargeTime) {
                chargeTime = maxChargeTime;
            }
            // While the button is held, the release check below is skipped.
            return;
        }
        if (Input.GetButtonUp("Fire1")) {
            // Example: 2 s of charge with maxChargeTime 4 and launchForce 10 gives an impulse of
            // 5.
            Launch(chargeTime/ maxChargeTime * launchForce);
            chargeTime = 0;
            return;
        }
    }
}
