using UnityEngine;

public static class UniGOFunc
{
    /// <summary>
    /// The nearest of t and its parents that holds a component of that type, else null.
    /// </summary>
    public static Transform getParent(Transform t, System.Type type)
    {
        for (; t != null; t = t.parent)
        {
            foreach (Component c in t.GetComponents<Component>())
            {
                if (type.IsInstanceOfType(c))
                {
                    return t;
                }
            }
        }
        return null;
    }

    public static Vector2 collisionVelocity(Collision2D collision)
    {
        return collision.relativeVelocity;
    }

    public static Vector3 ToVector3(this Vector2 v)
    {
        return v;
    }
}
