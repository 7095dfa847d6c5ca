using System.Collections.Generic;
using UnityEngine;

public class Piece : MonoBehaviour
{
	// path of points along this piece
	public List<Transform> path;
	public Transform PathTrans;

	/// <summary>
	/// start and end throw if path is empty, so BuildPAth must have found transforms.
	/// </summary>
	public Transform start {get {return path[0];}}

	public Transform end {get {return path[path.Count - 1];}}

	[ContextMenu("Build PAth")]
	public void BuildPAth()
	{
		path.Clear();
		if (this.PathTrans == null) {
			return;
		}

		// GetComponentsInChildren includes PathTrans itself, so it becomes the first point,
		// followed by the children in hierarchy order.
		var transforms = this.PathTrans.GetComponentsInChildren<Transform>();

		foreach (var item in transforms)
		{
			path.Add(item);
		}
	}

    

    /// <summary>
    /// Rebuilds the path whenever the inspector changes, keeping start and end current.
    /// </summary>
    private void OnValidate() {
        BuildPAth();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
