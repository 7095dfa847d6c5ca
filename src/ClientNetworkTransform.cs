/*
 * Network transform sync that reports server authority; one allowed per object.
 */
using Unity.Netcode.Components;
using UnityEngine;

[DisallowMultipleComponent]
public class ClientNetworkTransform : NetworkTransform
{
    protected override bool OnIsServerAuthoritative()
    {
        return true;
    }
}
