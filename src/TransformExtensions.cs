using UnityEngine;

public static class TransformExtensions
{
    public static void SetLocalPosX(this Transform t, float x)
    {
        Vector3 p = t.localPosition;
        t.localPosition = new Vector3(x, p.y, p.z);
    }
}
