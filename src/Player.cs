/*
 * Rolls a networked ball from keyboard input relative to a camera transform. The owner adds up
 * direction and a jump request each Update until the next FixedUpdate. There the server applies
 * them as torque and impulse, while an owner that is not the server sends them by ServerRpc so the
 * server's copy applies them. Awake caches the Rigidbody and network components, and spawning
 * registers the player with GameManager.
 */
using Unity.Netcode;
using UnityEngine;


public class Player : NetworkBehaviour
{
    public KeyCode forward = KeyCode.W;
    public KeyCode backward = KeyCode.S;
    public KeyCode left = KeyCode.A;
    public KeyCode right = KeyCode.D;
    public KeyCode jump = KeyCode.Space;
    public float minVelocityToRenderLines = 1f;

    public float speed = 10f;
    public float jumpHeight = 2;
    public TrailRenderer TrailRenderer;
    
    [Header("Spinning Params")]
    public float angularDrag = .05f;
    public float maxAngularVelocity = 7;

    public Rigidbody rb;

    public Transform CameraTrans {get;set;}

    NGO_Refs _ngo;
    public NGO_Refs NGO { get { return _ngo; }}

    Vector3 dir;
    bool requestJump;

    public bool IsGrounded() {
        return true;
    }
    void Start()
    {
        
    }

    private void Awake() {
        rb = GetComponent<Rigidbody>(); 
        _ngo = new NGO_Refs();
        _ngo.GetComponenets(gameObject);
    }

    public override void OnNetworkSpawn()
    {
        GameManager.Instance.NotifyPlayerSpawned(this);

        base.OnNetworkSpawn();
    }

    void Update()
    {
        if(!IsOwner) return; // only do stuff for the owner of the netowkr

        // Only an owner that is also the server, such as the host, spawns a pickup three units
        // above itself.
        if(IsServer && Input.GetKeyDown(KeyCode.E)) {
            var pickup = GameManager.Instance.SpawnPickup();
            pickup.transform.position = transform.position + Vector3.up * 3;
        }
        if(CameraTrans != null) {

            // get forward direction
            Vector3 forward = Vector3.zero;
            if (Input.GetKey(this.forward)) {
                // Forward and back follow the camera's right axis, left and right its forward
                // axis; y is zeroed to keep direction horizontal.
                forward += CameraTrans.right;
            }
            
            if (Input.GetKey(this.backward)) {
                forward -= CameraTrans.right;
            }
            if (Input.GetKey(this.left)) {
                forward += CameraTrans.forward;
            }
            if (Input.GetKey(this.right)) {
                forward -= CameraTrans.forward;
            }
            // yaxis
            forward.y = 0;
            dir += forward;
        }
        
        if (Input.GetKeyDown(this.jump) && IsGrounded()) {
            requestJump = true;
        }
        
        
        if (IsClient) {
            // Compares squared values, e.g. threshold 1 emits above speed 1.
            if (rb.velocity.sqrMagnitude > minVelocityToRenderLines*minVelocityToRenderLines) {
                TrailRenderer.emitting = true;
            }
            else {
                TrailRenderer.emitting = false;
            }
        }

        
        
    }

    void FixedUpdate() {
        // Server copies of other players are not owned but pass here, so inputs received by RPC
        // still get applied.
        if(!IsOwner && !NGO.HasAuthority) return; // only do stuff for the owner of the network

        if(dir != Vector3.zero  || requestJump) 
        {
        if(NGO.HasAuthority) {
            rb.angularDrag = angularDrag;
            rb.maxAngularVelocity = maxAngularVelocity;
            
            Vector3 moveDir = dir;
        
            
            // Normalizing gives diagonal or multi-frame input the same strength as one key.
            moveDir.Normalize();
            //if grounded
            if(IsGrounded()) { 
                rb.AddTorque(moveDir * speed, ForceMode.Acceleration);
            }
            else {
                //in air
                rb.AddForce(moveDir * speed);
            }

            if(requestJump) {
                rb.AddForce(Vector3.up * jumpHeight, ForceMode.Impulse);
            }
        }
        else {
            HandleInput_ServerRPC(dir, requestJump);
        }

            // Cleared only after being applied or sent, so each input is used once.
            dir = Vector3.zero;
            requestJump = false;
        }
    }

    [ServerRpc]
    // Handle Input
    public void HandleInput_ServerRPC(Vector3 dir, bool requestJump) {
        // Overwrites rather than adds, so only the latest call before a physics step counts.
        this.dir = dir;
        this.requestJump = requestJump;
    }
}
