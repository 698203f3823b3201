/*
 * Plays firework effects at random points inside this RectTransform at random intervals. Each
 * burst clones one of the child particle systems, inactive ones included, places and activates it,
 * plays the FireWork sound and destroys it after two seconds. The first burst waits between 0 and
 * periodMax seconds, each later one between periodMin and periodMax.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomParticle : MonoBehaviour
{
    RectTransform rect;
    ParticleSystem[] particles;
    AudioClip particleSound;
    AudioSource particleSource;

    public float periodMin = 1.0f;
    public float periodMax = 1.0f;

    void Start()
    {
        // load sound
        particleSound = Resources.Load("FireWork", typeof(AudioClip)) as AudioClip;

        // instantiate sound source
        particleSource = gameObject.AddComponent<AudioSource>();
        particleSource.volume = 1.0f;

        rect = GetComponent<RectTransform>();
        particles = transform.GetComponentsInChildren<ParticleSystem>(true);

        StartCoroutine(generateParticle(Random.Range(0.0f, periodMax)));
    }

    /// <summary>
    /// Each run starts the next one, so bursts keep repeating.
    /// </summary>
    IEnumerator generateParticle(float delay)
    {
        yield return new WaitForSeconds(delay);
        generateParticle();

        StartCoroutine(generateParticle(Random.Range(periodMin, periodMax)));
    }

    void generateParticle()
    {
        ParticleSystem particle = Instantiate(particles[Random.Range(0, particles.Length)].transform, transform, false)
                                            .GetComponent<ParticleSystem>();
        // A random point in the rect's local space, converted to world space before it is placed.
        Vector2 randPosi = new Vector2(Random.Range(rect.rect.min.x, rect.rect.max.x), Random.Range(rect.rect.min.y, rect.rect.max.y));

        particle.transform.position = rect.TransformPoint(randPosi);
        particle.gameObject.SetActive(true);

        // play sound
        particleSource.PlayOneShot(particleSound);

        Destroy(particle.gameObject, 2.0f);
    }
}
