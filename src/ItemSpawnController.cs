/*
 * Drops random items from items at the top edge of this RectTransform, on a timer started in
 * OnEnable or on demand through genNewItem. The first item comes after delayFirst seconds, and a
 * negative value starts no timer. Each later item comes after a random delay between delayRangeMin
 * and delayRangeMax, and while stopAll has cleared canGen the loop keeps waiting and checking
 * again. stopAll and enableAll also pause and resume the physics of spawned children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemSpawnController : MonoBehaviour
{
    public float delayFirst = 0;
    public float delayRangeMin = 0;
    public float delayRangeMax = 0;
    public Transform[] items;

    bool canGen = true;
	// Use this for initialization
	void Awake () {
    }

    // Use this for initialization
    void Start()
    {
    }

	void OnEnable() {
        if (delayFirst < 0)
        {
            return;
        }
        StartCoroutine(genNewItemDelayed(delayFirst));
    }

    void OnDisable() {
    }

    /// <summary>
    /// Spawns at most one item, then hands over to a new coroutine with a fresh delay and ends.
    /// </summary>
    IEnumerator genNewItemDelayed(float delay)
    {
        while (true)
        {
            yield return new WaitForSeconds(delay);
            if (canGen)
            {
                genNewItem(items[UnityEngine.Random.Range(0, items.Length)]);
                StartCoroutine(genNewItemDelayed(getDelay()));
                break;
            }
        }
    }

    float getDelay()
    {
        return Random.Range(delayRangeMin, delayRangeMax);
    }

    public void genNewItem()
    {
        // Calls on an inactive spawner produce nothing.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        genNewItem(items[UnityEngine.Random.Range(0, items.Length)]);
    }

    Transform genNewItem(Transform obj)
    {
        // No item is made while PlayingSceneController.playing is false, and null is returned.
        if (!PlayingSceneController.playing)
        {
            return null;
        }
        RectTransform rt = GetComponent<RectTransform>();
        RectTransform newObj = obj.GetComponent<RectTransform>();

        Vector2 minS = rt.TransformPoint(rt.rect.min);
        Vector2 maxS = rt.TransformPoint(rt.rect.max);
        Vector2 min = newObj.TransformPoint(newObj.rect.min);
        Vector2 max = newObj.TransformPoint(newObj.rect.max);
        Vector2 pivot = newObj.TransformPoint(new Vector2(0, 0));

        // The x range keeps the whole item inside the spawn rect horizontally, and posiY puts the
        // item's bottom edge on the rect's top edge, using the item's offsets from its pivot.
        float randPosiX = UnityEngine.Random.Range(minS.x + (pivot.x - min.x), maxS.x + (pivot.x - max.x));
        float posiY = maxS.y + (pivot.y - min.y);

        Transform item = Instantiate(obj, transform, false);
        item.position = new Vector2(randPosiX, posiY);
        item.rotation = Quaternion.identity;
        return item;
    }

    public void stopAll()
    {
        canGen = false;
        foreach(Rigidbody2D rb in GetComponentsInChildren<Rigidbody2D>())
        {
            rb.simulated = false;
        }
    }

    public void enableAll()
    {
        foreach (Rigidbody2D rb in GetComponentsInChildren<Rigidbody2D>())
        {
            rb.simulated = true;
        }
        canGen = true;
    }
}
