/*
 * Helper extensions used by the other scripts: a recursive child search by name, plus math, color
 * and vector conversions.
 */
using UnityEngine;

public static class TransformDeepChildExtension
{
    /// <summary>
    /// Checks the direct children first, then searches each child's subtree depth-first in order.
    /// It returns the first match, or null if none is found.
    /// </summary>
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        Transform result = aParent.Find(aName);
        if(result != null)
        {
            return result;
        }
        foreach (Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if(result != null)
            {
                return result;
            }
        }
        return null;
    }
}


public static class ExtensionMethods
{
    /// <summary>
    /// Linear remap with no clamping; for example, 2 from -1..1 to -90..90 gives (3/2)·180 − 90 =
    /// 180.
    /// </summary>
    public static float Map(this float value, float from1, float to1, float from2, float to2) =>
    (value - from1) / (to1 - from1) * (to2 - from2) + from2;

    public static Color SetA(this Color c, float a) =>
        new Color(c.r, c.g, c.b, a);

    /// <summary>
    /// The z component is set to 0; the reverse conversion drops z.
    /// </summary>
    public static Vector3Int ToVector3(this Vector2Int v) => new Vector3Int(v.x, v.y, 0);

    public static Vector2Int ToVector2(this Vector3Int v) => new Vector2Int(v.x, v.y);

    public static Vector2 ToVector2(this Vector3 v) => new Vector2(v.x, v.y);

    public static Vector3 SetY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);

    /// <summary>
    /// The int Range excludes its upper bound, so every index from 0 to Length − 1 can be picked.
    /// </summary>
    public static T Random<T>(this T[] array) => array[UnityEngine.Random.Range(0, array.Length)];
}
