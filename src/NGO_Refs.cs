/*
 * Holds the Netcode components found on one GameObject plus shortcuts to the singleton
 * NetworkManager's role flags. GetComponenets must run before the fields are read, and components
 * missing from the object stay null.
 */
using Unity.Netcode;
using Unity.Netcode.Components;
using UnityEngine;

// This class is a base util object for grabbing ngo components and mapping them to specific names
public class NGO_Refs
{
    public NetworkManager NetworkManager {get {return NetworkManager.Singleton;}}
    public NetworkObject NetworkObject;
    public NetworkTransform NetworkTransform;
    public NetworkAnimator   NetworkAnimator;
    public NetworkRigidbody NetworkRigidbody;

    public bool IsServer {get {return NetworkManager.IsServer;}}
    public bool IsHost   {get {return NetworkManager.IsHost;}}
    public bool IsClient {get {return NetworkManager.IsClient;}}
    /// <summary>
    /// Authority here means being the server, regardless of ownership.
    /// </summary>
    public bool HasAuthority {get {return NetworkManager.IsServer;}}

    public void GetComponenets(GameObject from) {
        this.NetworkObject = from.GetComponent<NetworkObject>();
        this.NetworkTransform = from.GetComponent<NetworkTransform>();
        this.NetworkAnimator = from.GetComponent<NetworkAnimator>();
        this.NetworkRigidbody = from.GetComponent<NetworkRigidbody>();
    }
}
