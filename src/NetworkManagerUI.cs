/*
 * Wires buttons in Awake to start a server, host or client on the singleton NetworkManager, or to
 * load a new level, which acts only when this instance is the server.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NetworkManagerUI : MonoBehaviour
{
    public Button btnServer,btnHost,btnClient; 
    public Button btnNewLevel;

    void Awake()
    {
        btnServer.onClick.AddListener( () => {
            NetworkManager.Singleton.StartServer();
        });

        btnHost.onClick.AddListener( () => {
            NetworkManager.Singleton.StartHost();
        });
        btnClient.onClick.AddListener( () => {
            NetworkManager.Singleton.StartClient();
        });
        

        btnNewLevel.onClick.AddListener( () => {
            if(NetworkManager.Singleton.IsServer) {
                GameManager.Instance.LoadNewLevel();             
            }
        });
    }
}
