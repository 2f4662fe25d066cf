/*
 * Static helpers that replace single components of a transform's world or local position, and that
 * set a world-space scale. They take the transform as a plain argument rather than working as
 * extension methods, so callers write TransformExtensions.SetX(t, x).
 */
using UnityEngine;

public static class TransformExtensions
{
    static public void SetX(Transform transform, float x)
    {
        // Vector3 is a struct and position returns a copy, so the whole vector is rebuilt and
        // assigned.
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    static public void SetY(Transform transform, float y)
    {
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }

    static public void SetZ(Transform transform, float z)
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
    }

    static public void SetXY(Transform transform, float x, float y)
    {
        transform.position = new Vector3(x, y, transform.position.z);
    }

    static public void SetXYZ(Transform transform, float x, float y, float z)
    {
        transform.position = new Vector3(x, y, z);
    }

    static public void SetLocalX(Transform transform, float x)
    {
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }

    static public void SetLocalY(Transform transform, float y)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
    }

    static public void SetLocalZ(Transform transform, float z)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
    }

    static public void SetLocalXY(Transform transform, float x, float y)
    {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }

    static public void SetLocalXYZ(Transform transform, float x, float y, float z)
    {
        transform.localPosition = new Vector3(x, y, z);
    }

    static public void SetGlobalScale(Transform transform, Vector3 scale)
    {
        Vector3 lossyScale = transform.lossyScale;
        // Lossy scale divided by local scale gives the scale inherited from the parents, and
        // dividing the wanted scale by it gives the local value. For example, with parent 2, local
        // 1, lossy 2 and wanted 4, the result is 4/(2/1) = 2. A zero local component divides by
        // zero, and lossyScale is only approximate under rotated, non-uniform parents.
        scale.x /= lossyScale.x / transform.localScale.x;
        scale.y /= lossyScale.y / transform.localScale.y;
        scale.z /= lossyScale.z / transform.localScale.z;
        transform.localScale = scale;
    }
}
