using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

// This is a script for enabling and disabling behaviours
// between clients and servers.
public class ServerComponent : NetworkBehaviour
{


    public enum ConnectionType
    {
        Server,
        Client
    }

    public ConnectionType RequiredType;

    public enum EnabledState
    {
        Enabled,
        Disabled
    }
    public EnabledState DesiredState;

    [Tooltip("If true and if required Type is Server and Desired State is Enabled then a client would be dest to Disabled otherwise it will be left alone")]

    public bool ToggleTheInverse;

    public bool searchChildren;

    public List<Component> componentsToApplyTo;

    void Awake()
    {

        if (RequiredType == ConnectionType.Server)
        {
            if (NetworkManager.Singleton.IsServer)
            {
                DoDesired();
            }

        }
        else
        {
            if (NetworkManager.Singleton.IsServer)
            {
                DoInverse();
            }
        }
    }

    public override void OnNetworkSpawn()
    {
        // the client logic needs to be handled in OnNetworkSpawn
        if (!NetworkManager.Singleton.IsServer && RequiredType == ConnectionType.Client && NetworkManager.Singleton.IsClient)
        {
            DoDesired();
        }
        else if (!NetworkManager.IsServer)
        {
            DoInverse();
        }
        base.OnNetworkSpawn();
    }

    protected void DoDesired()
    {
        foreach (var k in componentsToApplyTo)
        {

            if (ValidateIsOnObject(k))
            {//error checking
                SetDesiredStateOfComponent(k, DesiredState, true);
            }
        }
    }

    protected void DoInverse()
    {

        if (ToggleTheInverse)
        {

            foreach (var k in componentsToApplyTo)
            {
                if (ValidateIsOnObject(k))
                {

                    SetDesiredStateOfComponent(k, DesiredState == EnabledState.Enabled ? EnabledState.Disabled : EnabledState.Enabled, true);
                }
            }

        }

    }

    protected bool SetDesiredStateOfComponent(Component c, EnabledState state, bool logError)//returns false if the component type is not supported
    {
        if (c is Behaviour b)
        {
            b.enabled = state == EnabledState.Enabled ? true : false;
            return true;
        }
        else if (c is Collider col)
        {
            col.enabled = state == EnabledState.Enabled ? true : false;
            return true;
        }
        else if (c is Renderer r)
        {
            r.enabled = state == EnabledState.Enabled ? true : false;
            return true;
        }
        else
        {
            if (logError)
            {
                Debug.LogError($"Component ({c}) could not be {state} because it has no known function to do so", this);
            }
            return false;
        }
    }

#if UNITY_EDITOR
    private void OnValidate()
    {
        foreach (var item in this.componentsToApplyTo)
        {
            ValidateIsOnObject(item);
        }
    }
#endif

    protected bool ValidateIsOnObject(Component c)
    {
        if (c == null) return false;
        if (c.gameObject != this.gameObject)
        {
            if (searchChildren)
            {
                var cs = this.transform.GetComponentsInChildren(c.GetType());
                foreach (var item in cs)
                {
                    if (item == c) return true;
                }
            }
            Debug.LogError($"Component {c} is not on the same GameObject as {this}", this);
            return false;
        }
        return true;
    }


    protected bool ValidateTypeIsCompatible(System.Type t, bool logError)
    {
        if (!t.IsSubclassOf(typeof(Component)))
        {
            if (logError)
            {
                Debug.LogError($"Type {t} is not compatible with ServerComponent. Must be a subclass of {typeof(Component)}", this);
            }
            return false;
        }

        return true;
    }
}
