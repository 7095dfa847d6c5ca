// Stand-in for Netcode for GameObjects, not the real package: one process and no transport. An RPC is
// a plain method call; what would cross to another process is called by the start or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton { get; internal set; }
        public bool IsServer { get; private set; }
        public bool IsHost { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsListening { get; private set; }
        public ulong LocalClientId { get; private set; }
        public NetworkSpawnManager SpawnManager { get; } = new NetworkSpawnManager();
        public event Action OnServerStarted;
        public event Action<ulong> OnClientConnectedCallback;

        void Awake() => Singleton = this;

        public bool StartServer() => Begin(true, false);
        public bool StartHost() => Begin(true, true);
        public bool StartClient() => Begin(false, true);

        /// <summary>HOST: a remote client connects to this running server.</summary>
        public void ConnectClient(ulong clientId)
        {
            if (IsServer) OnClientConnectedCallback?.Invoke(clientId);
        }

        bool Begin(bool server, bool client)
        {
            if (IsListening) return false;
            IsListening = true;
            IsServer = server;
            IsClient = client;
            IsHost = server && client;
            // A client always gets id 1 here; in Netcode for GameObjects the server assigns a
            // client's id when it connects.
            LocalClientId = server ? 0UL : 1UL;
            foreach (NetworkObject o in Engine.Scene<NetworkObject>())
                if (!o.IsSpawned) o.SpawnWithOwnership(0, false);
            if (server) OnServerStarted?.Invoke();
            if (client) OnClientConnectedCallback?.Invoke(LocalClientId);
            return true;
        }
    }

    public class NetworkSpawnManager
    {
        internal ulong lastId;
        internal readonly Dictionary<ulong, NetworkObject> players = new Dictionary<ulong, NetworkObject>();

        public NetworkObject GetPlayerNetworkObject(ulong clientId) =>
            players.TryGetValue(clientId, out NetworkObject o) && o != null ? o : null;
    }

    public class NetworkObject : MonoBehaviour
    {
        public ulong NetworkObjectId { get; private set; }
        public ulong OwnerClientId { get; private set; }
        public bool IsSpawned { get; private set; }

        public void Spawn() => SpawnWithOwnership(0, false);
        public void SpawnAsPlayerObject(ulong clientId) => SpawnWithOwnership(clientId, true);

        /// <summary>
        /// No check that this runs on the server; Netcode for GameObjects refuses a spawn that is
        /// not made by the server.
        /// </summary>
        internal void SpawnWithOwnership(ulong owner, bool player)
        {
            NetworkSpawnManager spawns = NetworkManager.Singleton.SpawnManager;
            NetworkObjectId = ++spawns.lastId;
            OwnerClientId = owner;
            IsSpawned = true;
            if (player) spawns.players[owner] = this;
            foreach (NetworkBehaviour b in GetComponentsInChildren<NetworkBehaviour>()) b.OnNetworkSpawn();
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public NetworkObject NetworkObject => GetComponent<NetworkObject>();
        public ulong NetworkObjectId => NetworkObject.NetworkObjectId;
        public bool IsServer => NetworkManager != null && NetworkManager.IsServer;
        public bool IsClient => NetworkManager != null && NetworkManager.IsClient;
        public bool IsHost => NetworkManager != null && NetworkManager.IsHost;
        public bool IsOwner => NetworkManager != null && NetworkObject != null && NetworkObject.IsSpawned && NetworkObject.OwnerClientId == NetworkManager.LocalClientId;
        public virtual void OnNetworkSpawn() { }
    }

    public sealed class ClientRpcAttribute : Attribute { }

    public sealed class ServerRpcAttribute : Attribute
    {
        /// <summary>
        /// Never checked here; in Netcode for GameObjects a ServerRpc with this set is not run when
        /// a client that does not own the object calls it.
        /// </summary>
        public bool RequireOwnership = true;
    }

    public struct ClientRpcParams
    {
        public ClientRpcSendParams Send;
    }

    public struct ClientRpcSendParams
    {
        public IReadOnlyList<ulong> TargetClientIds;
    }
}

namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour
    {
        protected virtual bool OnIsServerAuthoritative() => true;
    }

    public class NetworkAnimator : NetworkBehaviour { }
    public class NetworkRigidbody : NetworkBehaviour { }
}
