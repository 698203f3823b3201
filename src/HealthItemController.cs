/*
 * Health pickup: when a trigger collider with one of the accepted tags enters, it finds the
 * StickmanArcherCharacter above that collider, claims itself for it and adds the character's
 * maximum health.
 */
using UnityEngine;

public class HealthItemController : ItemInterface
{
    public string[] tags;
	// Use this for initialization
	void Awake () {
        // The callback copies tags here in Awake, so tags must be set before the item awakes.
        TriggerEnterExitCallback2D callback = gameObject.AddComponent<TriggerEnterExitCallback2D>();
        callback.affectToParent = true;
        callback.acceptTags = tags;
        // add a trigger callback
        callback.onTriggerEnter.AddListener(onHealthItemCollide);
	}
	
	public void onHealthItemCollide(GameObject trigger, Collider2D c)
    {
        StickmanArcherCharacter character = UniGOFunc.getParent(c.transform, typeof(StickmanArcherCharacter)).GetComponent<StickmanArcherCharacter>();
        if(character != null)
        {
            setOwner(character.gameObject);
            // add health
            character.addHealth(character.health.maximumHealth);
        }
    }

    /// <summary>
    /// Hides the base method with new; the item destroys itself only when the claim succeeds, and
    /// an already owned item stays unchanged.
    /// </summary>
    public new bool setOwner(GameObject o)
    {
        bool owned = base.setOwner(o);
        if (owned) Destroy(gameObject);
        return owned;
    }
}
