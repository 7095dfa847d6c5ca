using UnityEngine;

public static class Util
{
    public static float Largest(Vector3 v) {
        return Mathf.Max(v.x, Mathf.Max(v.y, v.z));
    }

    /// <summary>
    /// Starts from an empty bounds at the origin, so the result always includes the origin.
    /// </summary>
    public static Bounds GetColliderBounds(GameObject obj) {
        Bounds bounds = new Bounds();

        Collider[] colls = obj.GetComponentsInChildren<Collider>();
        foreach(Collider coll in colls) {
            bounds.Encapsulate(coll.bounds);
        }
        return bounds;
    }
}
