/*
 * Freezes its parent's archer character for three seconds. Start sets isFreeze, mirrors this
 * effect when the archer's local x scale is negative, and schedules destroy, which clears the flag
 * and removes the effect.
 */
using UnityEngine;

public class FreezeElement : MonoBehaviour {
    StickmanArcherCharacter targetSACharacter;
    bool isDestroy;

    void Start()
    {
        targetSACharacter = transform.parent.GetComponent<StickmanArcherCharacter>();
        targetSACharacter.isFreeze = true;

        if (targetSACharacter.archer.transform.localScale.x < 0)
        {
            transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        }

        Invoke("destroy", 3);
    }

    public void destroy()
    {
        // isDestroy keeps a second call from clearing isFreeze again.
        if (isDestroy) return;
        isDestroy = true;
        targetSACharacter.isFreeze = false;
        Destroy(gameObject);
    }
}
