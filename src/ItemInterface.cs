/*
 * Holds one owner per item; setOwner succeeds only while none is set.
 */
using UnityEngine;

public class ItemInterface : MonoBehaviour
{
    public GameObject owner;
    public virtual bool setOwner(GameObject o)
    {
        if (owner != null)
        {
            return false;
        }
        owner = o;
        return true;
    }
}
