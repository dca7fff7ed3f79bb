/*
 * Copies a colour with a new alpha and turns points about a pivot by Euler angles.
 */
using UnityEngine;

/// <summary>
/// Small helpers on the engine's colours and vectors.
/// </summary>
public static class ExtensionMethods
{
    public static Color SetAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    public static Vector3 RotatePointAroundPivot(this Vector3 point, Vector3 pivot, Vector3 eulerAngles)
    {
        return Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z) * (point - pivot) + pivot;
    }

    public static Vector2 RotatePointAroundPivot(this Vector2 point, Vector2 pivot, Vector3 eulerAngles)
    {
        // Both points get z 0 and the result drops its z, so turning about x or y shrinks the 2D
        // answer.
        return ((Vector3)point).RotatePointAroundPivot(pivot, eulerAngles);
    }
}
