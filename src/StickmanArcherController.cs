using UnityEngine;

/// <summary>
/// The archer's bow: draws (bowling), shoots arrows from the character's WeaponGenerator and
/// previews their flight on its bow guide.
/// </summary>
public class StickmanArcherController : MonoBehaviour
{
    public BowGuideController bowGuide;
    public float reloadTime = 0.5f;
    float lastShot = float.NegativeInfinity;

    public bool isShootable()
    {
        return Time.time >= lastShot + reloadTime;
    }

    /// <summary>
    /// power -1: the drag was too short and no arrow leaves. angle: the world direction, degrees
    /// counter-clockwise from +x. A destination without NaN sets the speed that reaches it.
    /// </summary>
    public void shot(float power, float angle, Vector3 destination)
    {
        if (power == -1)
        {
            return;
        }
        lastShot = Time.time;
        GetComponent<Animator>().SetTrigger("shot");

        WeaponGenerator weapon = GetComponentInParent<StickmanArcherCharacter>().GetComponentInChildren<WeaponGenerator>();
        ArrowController arrow = Instantiate(weapon.arrowPrefab, weapon.transform, false).GetComponent<ArrowController>();
        arrow.transform.position = weapon.transform.position;
        arrow.transform.rotation = Quaternion.Euler(0, 0, angle);
        arrow.onHit.AddListener(onArrowHit);

        float speed = arrow.angleToSpeedToDestination(angle, destination);
        arrow.shot(float.IsNaN(speed) ? power : speed);
    }

    void onArrowHit(float damage, ArrowController arrow, Collision2D collision)
    {
        Transform target = UniGOFunc.getParent(collision.collider.transform, typeof(StickmanArcherCharacter));
        if (target != null)
        {
            target.GetComponent<StickmanArcherCharacter>().addHealth(-damage);
        }
    }

    /// <summary>
    /// Shows the draw: power and angle, each 0..1.
    /// </summary>
    public void bowling(float power, float angle)
    {
        Animator animator = GetComponent<Animator>();
        animator.SetFloat("power", power);
        animator.SetFloat("angle", angle);
    }

    public void showGuide(Vector2 force, Vector2 gravity, Color color)
    {
        bowGuide.preview(force, gravity, color);
    }

    public void hideGuide()
    {
        bowGuide.hide();
    }
}
