using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Invokes onTriggerEnter for a collider that carries one of acceptTags, or, with affectToParent,
/// one of whose parents does.
/// </summary>
public class TriggerEnterExitCallback2D : MonoBehaviour
{
    public string[] acceptTags = new string[0];
    public bool affectToParent;
    public TriggerEvent onTriggerEnter = new TriggerEvent();

    [System.Serializable]
    public class TriggerEvent : UnityEvent<GameObject, Collider2D>
    {
    }

    void OnTriggerEnter2D(Collider2D c)
    {
        for (Transform t = c.transform; t != null; t = affectToParent ? t.parent : null)
        {
            if (UniversalFunc.isExist(t.tag, acceptTags))
            {
                onTriggerEnter.Invoke(gameObject, c);
                return;
            }
        }
    }
}
