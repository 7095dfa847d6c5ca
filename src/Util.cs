using UnityEngine;

public static class Util
{
    public static float Largest(Vector3 v) {
        return Mathf.Max(v.x, Mathf.Max(v.y, v.z));
    }

    /// <summary>
    /// Starts from the first collider's bounds, so the result holds the colliders alone; with none
    /// it is an empty bounds at the origin.
    /// </summary>
    public static Bounds GetColliderBounds(GameObject obj) {
        Bounds bounds = new Bounds();

        Collider[] colls = obj.GetComponentsInChildren<Collider>();
        if(colls.Length > 0) {
            bounds = colls[0].bounds;
        }
        foreach(Collider coll in colls) {
            bounds.Encapsulate(coll.bounds);
        }
        return bounds;
    }
}
