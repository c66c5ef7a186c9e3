using UnityEngine;

/// <summary>
/// Shortcuts on Transform that the steps use.
/// </summary>
public static class TransformExtensions
{
    public static void SetLocalPosX(this Transform t, float x)
    {
        Vector3 p = t.localPosition;
        t.localPosition = new Vector3(x, p.y, p.z);
    }
}
