using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An archer in the playing scene: its bow arm (archer), its health, and whether it is frozen.
/// </summary>
public class StickmanArcherCharacter : MonoBehaviour
{
    public StickmanArcherController archer;
    public HealthController health;
    public UnityEvent onFreeze = new UnityEvent();
    public UnityEvent onUnfreeze = new UnityEvent();
    bool freezing;

    public bool isFreeze
    {
        get { return freezing; }
        set
        {
            if (freezing == value)
            {
                return;
            }
            freezing = value;
            if (value)
            {
                onFreeze.Invoke();
            }
            else
            {
                onUnfreeze.Invoke();
            }
        }
    }

    /// <summary>
    /// Health stays within 0..maximum; reaching 0 invokes health.onDie once.
    /// </summary>
    public void addHealth(float amount)
    {
        if (health.currentHealth <= 0)
        {
            return;
        }
        health.currentHealth = Mathf.Clamp(health.currentHealth + amount, 0, health.maximumHealth);
        if (health.currentHealth <= 0)
        {
            health.onDie.Invoke();
        }
    }
}
