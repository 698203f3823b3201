/*
 * Drives a physics projectile through three states: idle with physics off, simulating after shot
 * launches it, and fixed once a collision is strong enough to embed it. While simulating, Update
 * keeps the last three transforms and applies torque that turns the arrow toward its velocity. On
 * collision, hit uses those samples to ray-cast the entry point, scores the impact by speed and
 * angle, then either lets the arrow bounce or positions, parents and pins it before raising onHit.
 * angleToSpeedToDestination returns a speed that shot consumes, and destruction goes through one
 * restartable coroutine held in CDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArrowController : MonoBehaviour
{
    [System.NonSerialized]
    public int weaponID;
    RectTransform rt;
    /// <summary>
    /// Passed to enableTrigger when the arrow becomes fixed; shot and a broken joint pass false
    /// instead.
    /// </summary>
    public bool arrowFixedIsTrigger = true;
    /// <summary>
    /// Divides the 0.1 embed threshold in hit, so sharpness 2 embeds once hitRate exceeds 0.05;
    /// infinity embeds on any qualifying hit.
    /// </summary>
    public float sharpness = 1;
    Rigidbody2D rb;
    /// <summary>
    /// When true, hit skips the tag, owner and shield filters and the hitRate threshold, so every
    /// collision while simulating embeds.
    /// </summary>
    public bool forceFixed;
    public bool alwaysMaxPiercing;
    /// <summary>
    /// Fraction of the rect width the arrow is pushed past the hit point, scaled by hitRate unless
    /// alwaysMaxPiercing is set.
    /// </summary>
    public float piercing = 0.3F;
    public float lifeTime = 10;
    /// <summary>
    /// Upper bound on the speed solved by angleToSpeedToDestination, applied before the gravity
    /// correction.
    /// </summary>
    public float maxForce = 800;
    /// <summary>
    /// Negative disables auto-destroy; otherwise both shot and an embedding hit restart the
    /// countdown.
    /// </summary>
    public float destroyDelay;
    /// <summary>
    /// Collisions with colliders on objects carrying these tags are disabled once in Start, so only
    /// objects that exist then are affected.
    /// </summary>
    public string[] ignoreTags;
    /// <summary>
    /// Hits on a collider or rigidbody with one of these tags return before embedding, so the arrow
    /// only bounces off them.
    /// </summary>
    public string[] collidableTags;
    /// <summary>
    /// Set when a Shield-tagged object is hit, to the archer found under the shield's parent; later
    /// hits on that archer are skipped.
    /// </summary>
    StickmanArcherController archer;
    [System.NonSerialized]
    public ArrowStatus status;
    Animator animator;
    TransformRecord record;
    [System.Serializable]
    public class ArrowEvent : UnityEvent<float, ArrowController, Collision2D> { }
    public ArrowEvent onHit = new ArrowEvent();
    public bool refixPosition = true;
    public float damage = 100;
    float turnForce = 150f;
    /// <summary>
    /// Collision speeds are clamped to this, so speedRate in hit never exceeds 1.
    /// </summary>
    float maxCollisionSpeed = 800f;
    Image img;
    public enum ArrowStatus
    {
        idle, simulating, fixedjoint
    }
    [System.NonSerialized]
    float _gravityScale = float.NaN;
    public float gravityScale = 1;
    public float totalGravityScale
    {
        get
        {
            if (float.IsNaN(_gravityScale))
            {
                return GetComponent<Rigidbody2D>().gravityScale * gravityScale;
            }
            else
            {
                return _gravityScale;
            }
        }
    }
    public AudioClip arrowShotSound;
    public AudioClip arrowFixedSound;
    public AudioClip arrowFixedDamageSound;
    AudioSource auSource;
    /// <summary>
    /// True only while hit runs from OnCollisionEnter2D; Update skips recording while it is set.
    /// </summary>
    bool colliderEnter;
    /// <summary>
    /// Latches the first collision so the firstCollide trigger fires once per arrow.
    /// </summary>
    bool isFlying;
    /// <summary>
    /// Handle of the single pending destroy coroutine, so invokeDestroy can cancel the earlier one.
    /// </summary>
    Coroutine CDestroy;
    private void Awake()
    {
        
        // Fallback clips come from Resources when none is assigned; the damage clip has no
        // fallback, so Fixed checks it for null.
        if (arrowFixedSound == null) {
            arrowFixedSound = Resources.Load("arrowConnect", typeof(AudioClip)) as AudioClip;
        }
        if (arrowShotSound == null)
        {
            arrowShotSound = Resources.Load("shoot", typeof(AudioClip)) as AudioClip;
        }
        auSource = gameObject.AddComponent<AudioSource>();
        auSource.playOnAwake = false;
        auSource.volume = 0.4F;

        img = GetComponent<Image>();
        if (img == null)
        {
            // Without an Image on the root, the arrow needs a child named "Image" that has one.
            img = transform.Find("Image").GetComponent<Image>();
        }

        rb = GetComponent<Rigidbody2D>();
        // All three samples start as the current transform, so the length check in hit passes even
        // before Update has run.
        record = new TransformRecord(3, transform);
        animator = GetComponent<Animator>();
        // Idle needs rb already assigned and a FixedJoint2D on this object.
        Idle();
        rt = GetComponent<RectTransform>();
        // Registers this arrow's colliders in the list shared by all arrows; OnDestroy removes
        // them.
        foreach (var col in getColliders())
        {
            allColliders.Add(col);
        }

        // Bakes gravityScale into the body once, so later physics that reads rb.gravityScale
        // already includes it; rb 2 and gravityScale 0.5 give 1 for both the body and the cache.
        rb.gravityScale = rb.gravityScale * gravityScale;
        _gravityScale = rb.gravityScale;
    }
    private void Start()
    {
        ignoreTagsCollision(ignoreTags);
    }

    void ignoreTagsCollision(string[] tags)
    {
        Collider2D[] cols = GetComponentsInChildren<Collider2D>(true);
        foreach (var col in cols)
        {
            foreach (var name in tags)
            {
                GameObject[] finds = GameObject.FindGameObjectsWithTag(name);
                foreach (var find in finds)
                {
                    Collider2D[] cols2 = find.GetComponents<Collider2D>();
                    foreach (var col2 in cols2)
                    {
                        Physics2D.IgnoreCollision(col, col2);
                    }
                }
            }
        }
    }

    IEnumerator autoDestroy(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
    Collider2D[] getColliders()
    {
        return GetComponentsInChildren<Collider2D>(true);
    }
    static List<Collider2D> allColliders = new List<Collider2D>();
    // Update is called once per frame
    void Update()
    {
        // Nothing moves while paused, so recording and steering are skipped.
        if (Time.timeScale == 0)
        {
            return;
        }
        if (status == ArrowStatus.simulating)
        {
            if (!colliderEnter)
            {
                record.updateRecord();
            }
        }
        if (colliderEnter)
        {
            Debug.Log("It Update while collider Enter");
        }

        if (status == ArrowStatus.simulating)
        {
            // Below a speed of 5 the arrow is not steered.
            if (rb.velocity.magnitude > 5)
            {
                float flightAngle;
                int sign;
                // An arrow mirrored by a negative x scale faces along its local -x, so the
                // velocity is flipped before it is compared with the rotation.
                if (transform.lossyScale.x < 0)
                {
                    sign = -1;
                }
                else
                {
                    sign = 1;
                }
                flightAngle = UniversalFunc.vector2toQuaternion(sign * rb.velocity, 0).eulerAngles.z;
                float angle = transform.eulerAngles.z;
                float offset = offsetOfAngle(angle, flightAngle);
                // Torque grows with speed and with the angle error; offset 90 at speed 100 gives
                // laydau(90) * 100 * 150 * 0.5, that is 7500 times laydau(90).
                rb.AddTorque(UniversalFunc.laydau(offset) * rb.velocity.magnitude * turnForce * (Mathf.Abs(offset) / 180), ForceMode2D.Force);
            }
        }

    }
    /// <summary>
    /// Returns B minus A wrapped into [-180, 180): A 350 and B 10 give -340, then 200 after
    /// wrapping, then 20; A 10 and B 350 give 520, then 160, then -20.
    /// </summary>
    float offsetOfAngle(float A, float B)
    {
        float angle = B - A;
        angle += 180;
        if (angle >= 360)
        {
            angle %= 360;
        }
        if (angle < 0)
        {
            angle %= 360;
            angle += 360;
        }
        angle -= 180;
        return angle;
    }

    void Idle()
    {
        status = ArrowStatus.idle;
        rb.simulated = false;
        GetComponent<FixedJoint2D>().enabled = false;
    }
    public float angleToSpeedToDestination(float angle, Vector3 destination)
    {
        // NaN marks an unreachable target; the same value is returned when the trajectory has no
        // real solution.
        if (float.IsNaN(destination.x) || float.IsNaN(destination.y))
        {
            return float.NaN;
        }

        Vector2 force = Quaternion.Euler(0, 0, angle) * new Vector2(1, 0);
        // The trajectory starts from the world position of the rect's centre, not from the pivot.
        Vector2 v = getForceByVector(force, destination - transform.TransformPoint(rt.rect.center), Physics2D.gravity * rb.gravityScale);

        if (!float.IsNaN(v.x) && !float.IsNaN(v.y))
        {
            // Dividing by sqrt(gravityScale) cancels the multiplication in shot; with maxForce 800
            // and gravityScale 4 this returns at most 400, which shot turns back into 800.
            return Mathf.Min(v.magnitude, maxForce) / Mathf.Sqrt(gravityScale);
        }

        return float.NaN;

    }
    public void shot(float force)
    {
        // With one argument C# picks this overload, which forwards with no time offset.
        shot(force, 0);
    }
    public void shot(float force, float timeAfter = 0)
    {
        status = ArrowStatus.simulating;
        rb.simulated = true;

        // a is local (10,0) in world space, so it carries rotation and scale; dividing force by
        // its length gives b a magnitude of force * sqrt(gravityScale) along the facing, for
        // example 300 for force 300 and gravityScale 1.
        Vector2 a = transform.TransformPoint(new Vector2(10, 0)) - transform.position;
        float pLength = force / a.magnitude;
        Vector2 b = a * pLength * Mathf.Sqrt(gravityScale);
        // Advances the launch by timeAfter under constant gravity, so the arrow can start part-way
        // along its path; 0 leaves position and velocity unchanged.
        Vector2[] v = getPositionAfterTime(transform.position, b, Physics2D.gravity * rb.gravityScale, timeAfter);

        transform.position = v[0];
        rb.velocity = v[1];
        if (animator != null)
        {
            animator.SetTrigger("shot");
        }
        GetComponent<FixedJoint2D>().enabled = false;
        enableTrigger(false);
        if (destroyDelay >= 0)
        {
            invokeDestroy(destroyDelay);
        }
        // Very weak shots, at force 20 or less, play no sound.
        if (arrowShotSound != null && force > 20)
        {
            auSource.PlayOneShot(arrowShotSound);
        }
    }
    /// <summary>
    /// Khi 2 vật thể dính vào nhau, cho nó chạy theo nhau
    /// </summary>
    /// <param name="target"></param>
    void Fixed(Collider2D target)
    {
        status = ArrowStatus.fixedjoint;
        var c = GetComponent<FixedJoint2D>();
        c.autoConfigureConnectedAnchor = false;
        // With a rigidbody target the anchor is stored in that body's local space so the arrow
        // follows it; without one the joint is anchored at the current world position.
        if (target.attachedRigidbody)
        {
            c.anchor = new Vector2(0f, 0f);
            c.connectedAnchor = target.attachedRigidbody.transform.InverseTransformPoint(transform.position);
            c.connectedBody = target.attachedRigidbody;
        }
        else
        {
            c.connectedAnchor = transform.position;
        }
        c.enabled = true;
        if (animator != null)
        {
            animator.SetTrigger("fixed");
        }
        // Static targets play the plain fixed clip; targets with a rigidbody play the damage clip
        // when one is assigned.
        if (target.attachedRigidbody == null)
        {
            auSource.PlayOneShot(arrowFixedSound);
        }
        else if (arrowFixedDamageSound != null)
        {
            auSource.PlayOneShot(arrowFixedDamageSound);
        }
        enableTrigger(arrowFixedIsTrigger);
        gameObject.layer = 13;

        foreach (var item in GetComponents<Joint2D>())
        {
            GameObject.Destroy(item);
        }
        // Once the body stops simulating, the arrow moves only with the parent that hit assigned
        // before calling Fixed.
        foreach (var item in GetComponents<Rigidbody2D>())
        {
            item.simulated = false;
        }
    }
    private void OnJointBreak2D(Joint2D joint)
    {
        // Only a broken fixed joint is handled; the arrow is re-parented to the Canvas returned by
        // UniGOFunc.getParent and set back to simulating so it can fly and embed again.
        FixedJoint2D fij = joint as FixedJoint2D;
        if (fij == null)
        {
            return;
        }
        Debug.Log("break");
        transform.SetParent(UniGOFunc.getParent(transform, typeof(Canvas)));
        enableTrigger(false);
        // The replacement joint copies the broken joint's settings but stays disabled until Fixed
        // enables it again.
        FixedJoint2D fj = gameObject.AddComponent<FixedJoint2D>();
        fj.connectedBody = fij.connectedBody;
        fj.enabled = false;
        fj.frequency = outInfinity(fij.frequency);
        fj.dampingRatio = outInfinity(fij.dampingRatio);
        fj.breakForce = outInfinity(fij.breakForce);
        fj.breakTorque = outInfinity(fij.breakTorque);
        status = ArrowStatus.simulating;
    }
    /// <summary>
    /// Maps positive or negative infinity to float.MaxValue and passes finite values through.
    /// </summary>
    float outInfinity(float value)
    {
        if (float.IsInfinity(value))
        {
            return float.MaxValue;
        }
        return value;
    }
    void enableTrigger(bool value)
    {
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        colliderEnter = true;
        hit(collision);
        colliderEnter = false;
    }

    /// <summary>
    /// Hết thời gian bắn, khi bắn vào đối tượng khác(thường là người)
    /// </summary>
    /// <param name="a"></param>
    void hit(Collision2D collision)
    {
        // At least two samples are needed to build a direction for the ray.
        if (record == null || record.array == null || record.array.Length <= 1)
        {
            return;
        }
        if (!forceFixed)
        {
            if (collision.collider.tag.Equals("Shield") || (collision.rigidbody != null && collision.rigidbody.tag.Equals("Shield")))
            {
                archer = collision.collider.transform.parent.GetComponentInChildren<StickmanArcherController>();
            }
            if (UniversalFunc.isExist(collision.collider.tag, collidableTags))
            {
                return;
            }
            if (collision.rigidbody != null && UniversalFunc.isExist(collision.rigidbody.tag, collidableTags))
            {//if have rigidbody

                return;
            }
            StickmanArcherController hitArcher = collision.collider.GetComponentInParent<StickmanArcherController>();
            if (archer != null && hitArcher != null && hitArcher == archer)
            {
                return;
            }
            // An archer with a ShieldController anywhere under its parent, including inactive
            // ones, is never embedded into.
            if (hitArcher != null && hitArcher.transform.parent.GetComponentInChildren<ShieldController>(true) != null)
            {
                return;
            }
        }



        Rigidbody2D hitBody = collision.collider.attachedRigidbody;
        TransformStatus[] array = record.array;


        Vector3 startPosition = array[0].position;
        // LerpUnclamped at 2 extends the flight segment past the latest sample: oldest (0,0) and
        // newest (10,0) give an end of (20,0).
        Vector3 endPosition = Vector2.LerpUnclamped(array[0].position, array[array.Length - 1].position, 2).ToVector3();

        Vector3 result = getHitPoint(startPosition, endPosition, collision.collider.gameObject).ToVector3();
        // getHitPoint returns its end point when the ray misses, so the next tries are a longer
        // ray started behind the oldest sample, then the first contact point, then the oldest
        // sample itself; in the example the second ray runs from (-20,0) to (100,0).
        if (result == endPosition)
        {
            Vector3 startPosition2 = Vector3.LerpUnclamped(endPosition, startPosition, 2);
            Vector3 endPosition2 = startPosition + (endPosition - startPosition).normalized * 100;

            result = getHitPoint(startPosition2, endPosition2, collision.collider.gameObject).ToVector3();
            if (result == endPosition2)
            {
                if (collision.contacts.Length != 0)
                {
                    result = collision.contacts[0].point.ToVector3();
                }
                else
                {
                    result = startPosition;
                }



            }
        }






        // The newest sample holds the rotation from before the collision response changed it.
        Quaternion _rotation = array[array.Length - 1].rotation;
        float offsetAngle = Quaternion.Angle(Quaternion.FromToRotation(Vector2.right, UniGOFunc.collisionVelocity(collision)), _rotation);
        if (offsetAngle > 90)
        {
            // Folds the angle into 0..90, so flying straight into or straight out of the surface
            // both count as head-on.
            offsetAngle = 180 - offsetAngle;
        }
        float speedRate = Mathf.Pow(Mathf.Min(maxCollisionSpeed, UniGOFunc.collisionVelocity(collision).magnitude) / maxCollisionSpeed, 0.95f);
        float angleRate = Mathf.Pow((90 - offsetAngle) / 90, 4);
        // Speed 400 at 30 degrees gives 0.5^0.95, about 0.518, times (60/90)^4, about 0.198, so
        // hitRate is about 0.102; with sharpness 1 that passes 0.1 and the arrow embeds.
        float hitRate = speedRate * angleRate;

        if (!isFlying)
        {
            isFlying = true;
            if (animator != null)
            {
                animator.SetTrigger("firstCollide");
            }
        }
        if (forceFixed || float.IsInfinity(sharpness) || hitRate > 0.1f / sharpness)
        {
            // Only a flying arrow embeds; later collisions after it is fixed are ignored.
            if (status != ArrowStatus.simulating)
            {
                return;
            }
            status = ArrowStatus.fixedjoint;
            if (refixPosition)
            {
                transform.rotation = _rotation;
            }


            float piercingRate;
            if (alwaysMaxPiercing)
            {
                piercingRate = 1;
            }
            else
            {
                piercingRate = hitRate;
            }
            // Width 100, scale 1, piercing 0.3 and hitRate 0.5 push the arrow 15 units past the
            // hit point along its rotation.
            float dis = piercingRate * piercing * rt.rect.width * transform.lossyScale.x;
            if (refixPosition)
            {
                transform.position = result + transform.rotation * new Vector2(dis, 0);
            }

            // The arrow is parented to the hit rigidbody's transform when there is one, otherwise
            // to the collider's own transform.
            transform.SetParent(hitBody != null && hitBody.transform != null ? hitBody.transform : collision.collider.transform);//the caller is has this arrow
            Fixed(collision.collider);
            if (destroyDelay >= 0)
            {
                invokeDestroy(destroyDelay);
            }
            onHit.Invoke(damage, this, collision);

        }
    }
    /// <summary>
    /// Solves the launch velocity along direction start that reaches offset b under acceleration g:
    /// with r = x/y, eliminating time gives t squared = 2(x1 - r y1)/(a - r b2), and x2 is that
    /// flight time. The y component is y1/t - b2 t/2, and the x component is r times it. A negative
    /// t squared yields NaN.
    /// </summary>
    Vector2 getForceByVector(Vector2 start, Vector2 b, Vector2 g)
    {

        float x1 = b.x;
        float y1 = b.y;
        float r = start.x / start.y;
        float a = g.x;
        float b2 = g.y;
        float x2 = Mathf.Sqrt(-2 * (x1 - y1 * r) / ((b2 * r) - a));
        float w1 = (y1 / x2 - b2 * x2 / 2) * r;
        float w2 = w1 / r;
        return new Vector2(w1, w2);
    }
    /// <summary>
    /// r is the position, m the velocity and b a constant acceleration; the result holds the
    /// position, then the velocity.
    /// </summary>
    Vector2[] getPositionAfterTime(Vector2 r, Vector2 m, Vector2 b, float t)
    {
        Vector2 c = new Vector2(sAfterTime(r.x, m.x, b.x, t), sAfterTime(r.y, m.y, b.y, t));
        Vector2 v = new Vector2(velocityAfterTime(m.x, b.x, t), velocityAfterTime(m.y, b.y, t));
        return new Vector2[] { c, v };
    }
    float sAfterTime(float s0, float v0, float a, float t)
    {
        return s0 + v0 * t + a * t * t / 2;
    }
    float velocityAfterTime(float v0, float a, float t)
    {
        return v0 + a * t;
    }
    public void startParticle(string path)
    {
        // A missing child path or a missing ParticleSystem makes this and the stop methods below
        // return silently.
        var pss = transform.Find(path);
        if (pss == null)
        {
            return;
        }

        ParticleSystem ps = pss.GetComponent<ParticleSystem>();
        if (ps == null)
        { return; }
        ps.Play();
    }
    public void stopParticle(string path)
    {
        var pss = transform.Find(path);
        if (pss == null)
        {
            return;
        }

        ParticleSystem ps = pss.GetComponent<ParticleSystem>();
        if (ps == null)
        { return; }
        ps.Stop();
    }
    public void stopParticleDelay(string path)
    {
        var pss = transform.Find(path);
        if (pss == null)
        {
            return;
        }

        ParticleSystem ps = pss.GetComponent<ParticleSystem>();
        if (ps == null)
        { return; }
        // The tween runs a do-nothing callback for 0.4 seconds only so its onFinish can stop the
        // system; the variants below do the same over 0.2 and 0.1 seconds.
        TweenAction ta = TweenAction.addTweenAction(ps.gameObject, (value) => { }, new Vector2(0, 1), 0.4f, null);
        ta.onFinish = delegate
       {
           ps.Stop();
       };
    }
    public void stopParticleDelay0p2(string path)
    {
        var pss = transform.Find(path);
        if (pss == null)
        {
            return;
        }

        ParticleSystem ps = pss.GetComponent<ParticleSystem>();
        if (ps == null)
        { return; }
        TweenAction ta = TweenAction.addTweenAction(ps.gameObject, (value) => { }, new Vector2(0, 1), 0.2f, null);
        ta.onFinish = delegate
        {
            ps.Stop();
        };
    }
    public void stopParticleDelay0p1(string path)
    {
        var pss = transform.Find(path);
        if (pss == null)
        {
            return;
        }

        ParticleSystem ps = pss.GetComponent<ParticleSystem>();
        if (ps == null)
        { return; }
        TweenAction ta = TweenAction.addTweenAction(ps.gameObject, (value) => { }, new Vector2(0, 1), 0.1f, null);
        ta.onFinish = delegate
        {
            ps.Stop();
        };
    }
    public void stopDestroy()
    {
        if (CDestroy != null)
        {
            this.StopCoroutine(CDestroy);
        }
        CDestroy = null;
    }
    /// <summary>
    /// Cancels any pending destroy first, so only the latest delay takes effect.
    /// </summary>
    public void invokeDestroy(float delay)
    {
        stopDestroy();
        CDestroy = StartCoroutine(Destroy(delay));
    }
    IEnumerator Destroy(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The GameObject argument resolves this call to Object.Destroy rather than to this
        // coroutine method.
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the point where the segment first meets exactly gameObjectHit, or endPosition as a
    /// miss value that hit compares against.
    /// </summary>
    Vector2 getHitPoint(Vector2 startPosition, Vector2 endPosition, GameObject gameObjectHit)
    {
        Vector2 direct = endPosition - startPosition;
        var raycast = Physics2D.RaycastAll(startPosition, direct, direct.magnitude);
        foreach (var value in raycast)
        {
            if (value.collider.transform.gameObject == gameObjectHit)
            {
                return value.point;
            }
        }
        return endPosition;
    }

    private void OnDestroy()
    {
        foreach (var col in getColliders())
        {
            allColliders.Remove(col);
        }
    }
    class TransformStatus
    {
        public Vector3 position;
        public Quaternion rotation;
        public TransformStatus(Transform t)
        {
            position = t.position;
            rotation = t.rotation;
        }
    }
    /// <summary>
    /// Index 0 holds the oldest sample and the last index the newest; updateRecord shifts
    /// everything down one slot and appends the current transform.
    /// </summary>
    class TransformRecord
    {
        public TransformStatus[] array;
        Transform t;
        public TransformRecord(int recordLength, Transform t)
        {
            array = new TransformStatus[recordLength];
            this.t = t;
            for (int a = 0; a < array.Length; a++)
            {
                array[a] = new TransformStatus(t);
            }
        }
        public void updateRecord()
        {
            array[0] = null;
            for (int a = 0; a < array.Length - 1; a++)
            {
                array[a] = array[a + 1];
            }
            array[array.Length - 1] = new TransformStatus(t);
        }

    }
}
