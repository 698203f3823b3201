using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// Copies field values between components at Awake, then removes itself.
/// </summary>
public class ComponentFieldClone : MonoBehaviour
{
    public CloneFieldInfo[] clonesInfo;

    [Serializable]
    public class CloneFieldInfo
    {
        public Component from;
        public Component to;
        public Strings[] variables;
    }

    [Serializable]
    public class Strings
    {
        public string from;
        public string to;
    }

    void Awake()
    {
        foreach (var cloneInfo in clonesInfo)
        {
            foreach (var item in cloneInfo.variables)
            {
                string tos = item.to;
                // An empty target path means the same path is used on both sides.
                if (tos.Length == 0)
                    tos = item.from;
                copyVariable(cloneInfo.from, item.from, cloneInfo.to, tos);
            }
        }
        // Only this component is destroyed; its GameObject stays.
        Destroy(this);
    }

    /// <summary>
    /// Paths are dot-separated public field names, for example "stats.speed". GetField finds only
    /// public instance fields, not properties. The target walk stops one segment short, so the last
    /// field is set on its owner.
    /// </summary>
    public static void copyVariable(object BaseOriginal, string from, object BaseClone, string to)
    {
        string[] pathWays = from.Split('.');
        string[] toWays = to.Split('.');

        object bst = BaseOriginal;
        for (int i = 0; i < pathWays.Length; i++)
        {
            FieldInfo fs = bst.GetType().GetField(pathWays[i]);
            bst = fs.GetValue(bst);
        }

        FieldInfo ff = null;
        object bsto = BaseClone;
        object[] owners = new object[toWays.Length];
        for (int i = 0; i < toWays.Length; i++)
        {
            ff = bsto.GetType().GetField(toWays[i]);
            owners[i] = bsto;
            if (i < toWays.Length - 1)
                bsto = ff.GetValue(bsto);
        }
        ff.SetValue(bsto, bst);
        // A struct on the path was read as a boxed copy, so each owner is stored back into the one before it.
        for (int i = toWays.Length - 2; i >= 0; i--)
            owners[i].GetType().GetField(toWays[i]).SetValue(owners[i], owners[i + 1]);
    }
}
