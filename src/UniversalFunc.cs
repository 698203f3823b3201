using UnityEngine;

public static class UniversalFunc
{
    /// <summary>
    /// The rotation about z that points +x along v, turned by offset degrees.
    /// </summary>
    public static Quaternion vector2toQuaternion(Vector2 v, float offset = 0)
    {
        return Quaternion.Euler(0, 0, vector2ToAngle(v) + offset);
    }

    public static float vector2ToAngle(Vector2 v)
    {
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// a - b, wrapped to -180..180.
    /// </summary>
    public static float offsetOfAngle(float a, float b)
    {
        float angle = ((a - b + 180) % 360 + 360) % 360;
        return angle - 180;
    }

    public static float laydau(float x)
    {
        return x > 0 ? 1 : x < 0 ? -1 : 0;
    }

    public static bool isExist(string s, string[] array)
    {
        return System.Array.IndexOf(array, s) >= 0;
    }

    /// <summary>
    /// "RRGGBBAA".
    /// </summary>
    public static Color parseColor(string hex)
    {
        float[] c = new float[4];
        for (int i = 0; i < 4; i++)
        {
            c[i] = System.Convert.ToInt32(hex.Substring(i * 2, 2), 16) / 255f;
        }
        return new Color(c[0], c[1], c[2], c[3]);
    }
}
