/*
 * Awake starts currentHealth at maximumHealth; StickmanArcherCharacter.addHealth later changes it
 * and raises onDie.
 */
using UnityEngine;
using UnityEngine.Events;

public class HealthController : MonoBehaviour
{
    public float maximumHealth = 100;
    [System.NonSerialized]
    public float currentHealth;
    public UnityEvent onDie = new UnityEvent();

    void Awake()
    {
        currentHealth = maximumHealth;
    }
}
