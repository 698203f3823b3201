/*
 * Starts the blood burst on the child BloodParticleSystem using the rate scale, duration, lifetime
 * and pitch angle that the spawner sets before Start, then destroys itself. These fields are not
 * serialized, so the values have to be assigned in code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodController : MonoBehaviour {
    ParticleSystem ps;
    [System.NonSerialized]
    public float angle;
    [System.NonSerialized]
    public float duration = 1;
    [System.NonSerialized]
    public float lifeTime = 5;
    [System.NonSerialized]
    public float rateOverTimeScale = 1;
    // Use this for initialization
    void Start () {
        ps = transform.Find("BloodParticleSystem").GetComponent<ParticleSystem>();
        ps.Stop();
        var emission = ps.emission;        
        // Only the constant rate is scaled, so any curve set on the emission rate is replaced by a
        // constant.
        emission.rateOverTime = emission.rateOverTime.constant * rateOverTimeScale;

        var main = ps.main;
        main.duration = duration;
        main.startLifetime = lifeTime;
        ps.transform.rotation = Quaternion.Euler(-angle, ps.transform.eulerAngles.y, ps.transform.eulerAngles.z);

        ps.Play();

        // Waiting duration plus lifeTime lets the last particles finish before the object is
        // removed; the defaults give 6 seconds.
        StartCoroutine(autoDestroy(duration + lifeTime));
    }
    IEnumerator autoDestroy(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
    void enableCollision(bool value)
    {
        var collision = ps.collision;
        collision.enabled = value;
    }
}
