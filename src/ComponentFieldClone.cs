/*
 * Copies values between fields of two components when the object wakes, following dot-separated
 * field paths by reflection. It then removes itself, so the copy runs once.
 */
using UnityEngine;
using System;
using System.Reflection;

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
                // An empty target name means the field has the same path on both components.
                if (tos.Length == 0)
                    tos = item.from;
                copyVariable(cloneInfo.from, item.from, cloneInfo.to, tos);
            }
        }
        Destroy(this);
    }

    public static void copyVariable(object original, string from, object clone, string to)
    {
        string[] fromPath = from.Split('.');
        string[] toPath = to.Split('.');

        object source = original;
        for (int i = 0; i < fromPath.Length; i++)
        {
            // Each step looks up a public instance field by name on the runtime type of the
            // current value, so for "stats.speed" the value read is original.stats.speed.
            FieldInfo field = source.GetType().GetField(fromPath[i]);
            source = field.GetValue(source);
        }

        FieldInfo[] targetFields = new FieldInfo[toPath.Length];
        object target = clone;
        object[] owners = new object[toPath.Length];
        for (int i = 0; i < toPath.Length; i++)
        {
            targetFields[i] = target.GetType().GetField(toPath[i]);
            owners[i] = target;
            // owners[i] holds the object that owns targetFields[i]. For "a.b" the loop records
            // clone and clone.a, stopping one level short so the last field can be set on its
            // owner.
            if (i < toPath.Length - 1)
                target = targetFields[i].GetValue(target);
        }
        targetFields[toPath.Length - 1].SetValue(target, source);
        // A struct on the path was read as a boxed copy, so each owner is stored back into the one before it.
        for (int i = toPath.Length - 2; i >= 0; i--)
            targetFields[i].SetValue(owners[i], owners[i + 1]);
    }
}
