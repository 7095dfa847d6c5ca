using UnityEngine;

/// <summary>
/// Holds references to the six enclosing walls only; it does no work of its own.
/// </summary>
public class GameBoard : MonoBehaviour
{
    public GameObject wallLeft;
    public GameObject wallRight;
    public GameObject wallTop;
    public GameObject wallBottom;
    public GameObject wallBack;
    public GameObject wallFront;

    // Start is called before the first frame update
    void Start()
    {
    }
    void OnValidate() {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
