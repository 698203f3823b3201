using UnityEngine;

public class HealthItemController : ItemInterface
{
    public string[] tags;
	// Use this for initialization
	void Awake () {
        TriggerEnterExitCallback2D tercb2D = gameObject.AddComponent<TriggerEnterExitCallback2D>();
        tercb2D.affectToParent = true;
        tercb2D.acceptTags = tags;
        // add a trigger callback
        tercb2D.onTriggerEnter.AddListener(onHealthItemCollide);
	}
	
	public void onHealthItemCollide(GameObject trigger, Collider2D c)
    {
        StickmanArcherCharacter sArcherChar = UniGOFunc.getParent(c.transform, typeof(StickmanArcherCharacter)).GetComponent<StickmanArcherCharacter>();
        if(sArcherChar != null)
        {
            setOwner(sArcherChar.gameObject);
            // add health
            sArcherChar.addHealth(sArcherChar.health.maximumHealth);
        }
    }

    public new bool setOwner(GameObject o)
    {
        bool bo = base.setOwner(o);
        if (bo) Destroy(gameObject);
        return bo;
    }
}
