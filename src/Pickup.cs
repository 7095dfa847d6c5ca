/*
 * Bobs a pickup up and down on the server along a looping curve; a player entering its trigger on
 * the server gets a higher spin cap and the pickup is destroyed.
 */
using Unity.Netcode;
using UnityEngine;

public class Pickup : NetworkBehaviour
{
    public float oscilationDistance = 1;
	public float oscilationTime = 1;
	public AnimationCurve oscilationCurve;
	private float oscilationTimer;
	private Vector3 initialPos;

	private void Start()
	{
		initialPos = transform.position;
	}

	// Update is called once per frame
	void Update()
	{
		if (IsServer)
		{
			//oscilation
			oscilationTimer += Time.deltaTime;
			// Wraps the timer into 0 to oscilationTime, e.g. time 1 and timer 1.3 become 0.3,
			// where the curve is sampled.
			while (oscilationTimer > this.oscilationTime)
			{
				oscilationTimer -= this.oscilationTime;
			}
			float units = this.oscilationCurve.Evaluate(this.oscilationTimer) * this.oscilationDistance;
			this.transform.position = this.initialPos + new Vector3(0, units, 0);
		}

	}

	public override void OnNetworkSpawn()
	{
		base.OnNetworkSpawn();
	}

	public virtual void OnPickedUp(Player p) {
		p.maxAngularVelocity += 5;
	}
	private void OnTriggerEnter(Collider other)
	{
		if (IsServer)
		{
			//check if the thing that collided is a player
			Player player = other.GetComponent<Player>();
			if (player == null)
			{
				return;
			}
			OnPickedUp(player);
			Destroy(this.gameObject);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
	}
}
