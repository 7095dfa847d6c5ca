/*
 * Coordinates the networked level and players. Start makes sure a Level exists and hooks two
 * NetworkManager events: a dedicated server builds a level when it starts, and on each client
 * connection the server builds one if it has not yet, then sends the level text to only that
 * client. The client's LoadLevel_ClientRpc rebuilds the level from that text, wires the death and
 * win triggers, and fits the game box around it. It then calls back to the server, which spawns
 * that client's player object. Spawned players report in through NotifyPlayerSpawned, which points
 * the camera at the local owner and moves the player to the spawn point.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class GameManager : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake, so if several managers exist, the one that woke last is returned.
    /// </summary>
    public static GameManager Instance { get; private set; }

    public Vector3 gameboxPadding = Vector3.zero;

    /// <summary>
    /// Added to the level's spawn position, so a spawn point of (3,0,0) places the player at
    /// (3,2,0).
    /// </summary>
    public Vector3 spawnOffset = new Vector3(0, 2, 0);

    public Level currentLevel;
    public GameObject gameBox;

    public Player playerPrefab;
    /// <summary>
    /// Only the locally owned player, set by NotifyPlayerSpawned; Update feeds it the camera
    /// transform.
    /// </summary>
    public Player player;

    public CameraMouseMoveHandler cameraRef;

    public Level levelPrefab;

    public float endPointCollisionRadius = 2;

    public List<Pickup> pickupPrefabs;
   
    /// <summary>
    /// Shared by both network callbacks in Start, so the level is generated only once per session.
    /// </summary>
    private bool hasGeneratedLevel = false;

    private void Awake()
    {
        Instance = this;
    }

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        
    }

    void Start()
    {
        if (currentLevel == null)
        {
            // The level object is created once and reused; later loads clear and rebuild its
            // pieces.
            currentLevel =  Instantiate(levelPrefab); // Instantiate Shared Level
        }

        NetworkManager.Singleton.OnServerStarted += () => {
            // On a host this is skipped, and generation then happens in the connect callback
            // below.
            if (!NetworkManager.Singleton.IsHost && !hasGeneratedLevel) //server
            {
                GenerateLevel("");
                hasGeneratedLevel = true;
            }
        };

        NetworkManager.Singleton.OnClientConnectedCallback += (clientId) => {
            if (NetworkManager.Singleton.IsServer) //Server
            {
               

                if (!hasGeneratedLevel) //if on hosting, then dont generate again
                {
                    GenerateLevel("");
                    hasGeneratedLevel = true;
                }

                // Targets only the connecting client, so clients that already loaded are not
                // rebuilt.
                ClientRpcParams rpcParams = new ClientRpcParams {
                    Send = new ClientRpcSendParams  {
                        TargetClientIds = new ulong[] { clientId }
                    }
                };
                LoadLevel_ClientRpc(currentLevel.levelText, rpcParams);
            }
        };
    }

    public Pickup SpawnPickup() {
        // Always the first prefab; an empty list makes the indexer throw.
        Pickup pick = GameObject.Instantiate(pickupPrefabs[0]);
        pick.GetComponent<NetworkObject>().Spawn();
        return pick;
    }

    public void LoadNewLevel()
    {
        GenerateLevel("");
        // No send params, so every client rebuilds from the new text.
        LoadLevel_ClientRpc(currentLevel.levelText);
    }

    public void NotifyPlayerSpawned(Player p) {

        // Only the owning side binds the camera; every spawned player is still repositioned.
        if (p.IsOwner) {
            player = p;
            cameraRef.SetFollowTarget(player.transform);
            cameraRef.SetLookAtTarget(player.transform);
        }
        RepositionPlayer(p);
    }
    public void SpawnPlayer(ulong clientId) {
        if (!IsServer) { return; }


        // A client that already has a player object gets no second one, even when a later level
        // load repeats the server call.
        if (NetworkManager.Singleton.SpawnManager.GetPlayerNetworkObject(clientId) == null)
        {
            Player player = Instantiate(playerPrefab);

            player.NGO.NetworkObject.SpawnAsPlayerObject(clientId);
        }
    }

    public void RepositionPlayer(Player p) {
        // Only the side with authority moves the player; velocities are zeroed so no momentum
        // carries over to the spawn point.
        if (p.NGO.HasAuthority) {
            p.rb.velocity = Vector3.zero;
            p.rb.angularVelocity = Vector3.zero;
            p.transform.position = currentLevel.GetSpawnPosition() + spawnOffset;
        }
        
    }

    public void GenerateLevel(string data) {
        // Null or empty data makes a random level and copies its generated text into levelText so
        // it can be sent to clients; any other data is only stored.
        if (string.IsNullOrEmpty((data)))
        {
            currentLevel.GenerateRandomLevel();
            currentLevel.levelText = currentLevel.generatedLevelText;
        }
        else {
            currentLevel.levelText = data;
        }
        
    }

    [ClientRpc]
    public void LoadLevel_ClientRpc(string data, ClientRpcParams clientRpcParams = default)
    {
        if (!NetworkManager.Singleton.IsListening)
        {
            return;
        }
        
        // A dedicated server is neither client nor host, so it builds no visual copy here.
        if (!NetworkManager.Singleton.IsClient && !NetworkManager.Singleton.IsHost)
        {
            return;
        }

        Debug.Log("Loading Level: "+ data);
        currentLevel.levelText = data;
        //Delete Current Level
        currentLevel.ClearLevelPieces();

        //Populate level with copy
        currentLevel.GenerateFromText();
        // Pieces are cleared first, then rebuilt from the levelText set above.
        currentLevel.GenerateLevel();

        // The level object is reused, so the death listener from an earlier load is removed before
        // it is added again.
        currentLevel.deathCollider.GetComponent<CollisionEvents>().trigger_enter.RemoveListener(OnPlayerHitDeadZone);
        currentLevel.deathCollider.GetComponent<CollisionEvents>().trigger_enter.AddListener(OnPlayerHitDeadZone);
        currentLevel.winCollider.GetComponent<CollisionEvents>().trigger_enter.AddListener(OnPlayerHitWinZone);

        Bounds lvlBounds = currentLevel.GetLevelColliderBounds();
        // Example: level bounds of size (20,10,2) with padding (2,2,0) give a box scaled to
        // (22,12,2), centred on the level.
        gameBox.transform.localScale = lvlBounds.size + gameboxPadding;
        gameBox.transform.position = lvlBounds.center;


        // Reports back to the server, which spawns this client's player if it has none.
        OnClientLevelLoaded_ServerRpc(NetworkManager.Singleton.LocalClientId);

    }

    /// <summary>
    /// Without ownership required, any client can call this although the server owns the manager.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void OnClientLevelLoaded_ServerRpc(ulong clientId)
    {
        SpawnPlayer(clientId);
    }

    public void OnPlayerHitDeadZone(Collider playerCollider) {
        // Colliders other than players are ignored.
        Player player = playerCollider.GetComponent<Player>();
        if (player == null) { return; }
        Debug.Log(string.Format("Player{0} Dies", player.NetworkObjectId));
        RepositionPlayer(player);
    }
    public void OnPlayerHitWinZone(Collider playerCollider)
    {
        Player player = playerCollider.GetComponent<Player>();
        if (player == null) { return; }
        Debug.Log(string.Format("Player{0} Wins", player.NetworkObjectId));
        // A win also only sends the player back to the spawn point.
        RepositionPlayer(player);
    }
    void Update()
    {
        if (player != null) {
            // Refreshed every frame so the player always reads the camera's current transform.
            player.CameraTrans = cameraRef.Camera.transform;
        }
    }
}
