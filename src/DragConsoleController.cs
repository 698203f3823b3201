/*
 * Turns a pointer or touch drag on a UI rect into a bow shot for an archer character. The public
 * startDrag, Dragging and stopDrag wrappers find the screen position of the tracked finger,
 * falling back to the mouse, and pass it in local coordinates to private overloads. startDrag
 * records the start point only when the archer can shoot. Dragging redraws the pull line and
 * reports power and angle fractions through onDragging, and stopDrag turns the pull into a force
 * and launch angle for onShootable. touchId, isDragging and dragBegin carry state between these
 * calls, so they are expected in start, dragging, stop order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DragConsoleController : MonoBehaviour
{
    // drag setting
    public float minimumDragDistance = 50;
    /// <summary>
    /// A pull shorter than minimumDragDistance gives a power fraction of 0 and is sent as power -1
    /// on release. Longer pulls map linearly to 0..1, so with 50 and 300 a pull of 175 gives 0.5
    /// and anything from 300 up gives 1.
    /// </summary>
    public float maximumDragDistance = 300;
    /// <summary>
    /// Launch angle limits in degrees for an archer facing right; a mirrored archer uses 180 minus
    /// each, so -50.1 and 49.9 become 230.1 and 130.1.
    /// </summary>
    public float minimumAngle = -50.1f;
    public float maximumAngle = 49.9f;
    /// <summary>
    /// Power is Lerp(minForce, maxForce, fraction), so with 200 and 400 a fraction of 0.5 gives
    /// 300.
    /// </summary>
    public float minForce = 200;
    public float maxForce = 400;
    /// <summary>
    /// When showGuide is on, a pull within guideMagnitudeRange of this vector's length and within
    /// guideAngleRange degrees of its direction snaps exactly to it, which is what counts as a
    /// perfect shot.
    /// </summary>
    public Vector2 guideVector;
    public float guideMagnitudeRange;
    public float guideAngleRange;

    // events
    public ShotEvent onShootable = new ShotEvent();
    /// <summary>
    /// Raised on every release that got past startDrag, with true only when the guide is shown and
    /// the final shot vector equals guideVector.
    /// </summary>
    public PerfectShot onPerfectGuideShot = new PerfectShot();
    /// <summary>
    /// Receives the power fraction and angle fraction, each 0..1, while the pull changes.
    /// </summary>
    [System.NonSerialized]
    public DSingleEvent onDragging = new DSingleEvent();
    /// <summary>
    /// Raised when the archer's health reports death, just before this controller destroys itself.
    /// </summary>
    public UnityEvent onDie = new UnityEvent();

    // target
    public bool flipStickman = false;
    /// <summary>
    /// Must be assigned, because Start takes archerCharacter from it and wires every archer event
    /// through it.
    /// </summary>
    public StickmanUpdater stickman;
    [System.NonSerialized]
    public StickmanArcherCharacter archerCharacter;

    /// <summary>
    /// Child visuals found by name in Start; showContent toggles all three together.
    /// </summary>
    RectTransform dragRect;
    RectTransform pointerStart;
    RectTransform pointerEnd;
    RectTransform line;

    Animator anim;
    AudioClip aiming;
    AudioSource aimSource;
    BowGuideController guide;

    /// <summary>
    /// fingerId of the touch that began the drag, or -1 for none, in which case getTouch finds
    /// nothing and the mouse position is used.
    /// </summary>
    int touchId = -1;

    public bool showGuide = false;
    /// <summary>
    /// Set only when startDrag found a shootable archer; Dragging and stopDrag do nothing while it
    /// is false.
    /// </summary>
    bool isDragging = false;
    Vector2 dragBegin;

    /// <summary>
    /// Gives the object its own AudioSource with the "aiming" clip from Resources, which startDrag
    /// restarts from time 0.
    /// </summary>
    private void Awake()
    {
        // for aiming sound
        aimSource = gameObject.AddComponent<AudioSource>();
        aimSource.volume = 1.0f;
        aiming = Resources.Load("aiming", typeof(AudioClip)) as AudioClip;
        aimSource.clip = aiming;
    }

    // Use this for initialization
    void Start()
    {
        // Needs children named Pointer-Start, Pointer-End and Line plus an Animator on this
        // object; a missing child makes GetComponent throw here.
        dragRect = GetComponent<RectTransform>();
        pointerStart = transform.Find("Pointer-Start").GetComponent<RectTransform>();
        pointerEnd = transform.Find("Pointer-End").GetComponent<RectTransform>();
        line = transform.Find("Line").GetComponent<RectTransform>();
        anim = GetComponent<Animator>();
        // Pointers stay hidden until a drag starts.
        showContent(false);

        // Routes shots and drag fractions to the archer and follows its death, freeze and unfreeze
        // events.
        archerCharacter = stickman.stickman;
        onShootable.AddListener(archerCharacter.archer.shot);
        onDragging.AddListener(archerCharacter.archer.bowling);
        archerCharacter.health.onDie.AddListener(onStickmanArcherDie);
        archerCharacter.onFreeze.AddListener(freeze);
        archerCharacter.onUnfreeze.AddListener(unFreeze);
    }

    /// <summary>
    /// Creates a single inactive copy of the archer's bowGuide under this object on first use, then
    /// on every call moves it to the original's world position.
    /// </summary>
    void UpdateGuideView()
    {
        // instatiate guide and init
        if (guide == null)
        {
            guide = Instantiate<BowGuideController>(archerCharacter.archer.bowGuide, transform, false);
            guide.gameObject.SetActive(false);
        }
        guide.transform.position = archerCharacter.archer.bowGuide.transform.position;
    }

    /// <summary>
    /// Only hides the visuals; isDragging is kept so unFreeze can show them again in the middle of
    /// a drag.
    /// </summary>
    void freeze()
    {
        showContent(false);
    }

    /// <summary>
    /// Visuals return only if a drag is still in progress.
    /// </summary>
    void unFreeze()
    {
        if (isDragging)
        {
            showContent(true);
        }
    }

    /// <summary>
    /// Listeners of onDie run before the object is destroyed.
    /// </summary>
    void onStickmanArcherDie()
    {
        onDie.Invoke();
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the objects whose name equals name exactly when isMatch is true, or contains it
    /// case-insensitively when it is false.
    /// </summary>
    GameObject[] getAllChildByName(GameObject[] gs, string name, bool isMatch = true)
    {
        List<GameObject> children = new List<GameObject>();
        foreach(GameObject child in gs)
        {
            if (isMatch && child.name.Equals(name))
            {
                children.Add(child);
            }
            else if (!isMatch && child.name.ToLower().Contains(name.ToLower()))
            {
                children.Add(child);
            }
        }
        return children.ToArray();
    }

    public void startDrag()
    {
        Vector2 touchPosition = mousePosition();
        // Aiming sound plays only for characters whose name contains "archer", ignoring case.
        if (archerCharacter.name.ToLower().Contains("archer"))
        {
            aimSource.time = 0;
            aimSource.Play();
        }

        // get current touch
        for (int i = (Input.touches.Length - 1); i >= 0; i--)
        {
            // Going from the newest touch backward, the first touch inside dragRect becomes the
            // tracked finger; if none is inside, touchId keeps its old value.
            Touch touch = Input.touches[i];
            // The screen point is taken to world and then into dragRect's local space, where
            // rect.Contains expects it.
            if (dragRect.rect.Contains(dragRect.InverseTransformPoint(Camera.main.ScreenToWorldPoint(touch.position))))
            {
                touchId = touch.fingerId;
                break;
            }
        }

        // A NaN x means no touch has that id (see getTouch), so the mouse position stands.
        Touch curTouch = getTouch(touchId);
        if (!float.IsNaN(curTouch.position.x))
        {
            touchPosition = Camera.main.ScreenToWorldPoint(curTouch.position);
        }
        // Converted into this object's local space, the same space the pointers' localPosition
        // uses.
        startDrag(transform.InverseTransformPoint(touchPosition));
    }


    public void Dragging()
    {
        Vector2 touchPosition = mousePosition();
        Touch curTouch = getTouch(touchId);
        if (!float.IsNaN(curTouch.position.x))
        {
            touchPosition = Camera.main.ScreenToWorldPoint(curTouch.position);
        }
        Dragging(transform.InverseTransformPoint(touchPosition));
    }

    public void stopDrag()
    {
        Vector2 touchPosition = mousePosition();
        Touch curTouch = getTouch(touchId);
        if (!float.IsNaN(curTouch.position.x))
        {
            touchPosition = Camera.main.ScreenToWorldPoint(curTouch.position);
        }
        stopDrag(transform.InverseTransformPoint(touchPosition));
        // Cleared after release so the next drag searches for a finger again.
        touchId = -1;
    }

    /// <summary>
    /// Returns the touch with the given fingerId, or a default Touch whose position is NaN as a
    /// "not found" marker; callers test it with float.IsNaN because NaN never compares equal.
    /// </summary>
    Touch getTouch(int touchId)
    {
        foreach (Touch touch in Input.touches)
        {
            if(touch.fingerId == touchId)
                return touch;
        }
        return new Touch() { position = new Vector2(float.NaN, float.NaN) };
    }

    /// <summary>
    /// An archer that can't shoot leaves isDragging false, so the rest of the gesture is ignored.
    /// </summary>
    void startDrag(Vector2 mousePosition)
    {
        if (!archerCharacter.archer.isShootable())
        {
            return;
        }
        isDragging = true;
        // A frozen archer still begins the drag, only without visuals.
        if (!archerCharacter.isFreeze)
        {
            showContent(true);
        }
        dragBegin = mousePosition;
    }

    void Dragging(Vector2 mousePosition)
    {
        if (!isDragging) return;
        setLine(dragBegin, mousePosition);
    }

    void stopDrag(Vector2 mousePosition)
    {
        if (!isDragging) return;
        isDragging = false;

        showContent(false);
        // Points from the release point back to the start, the direction of the shot: begin (0,0)
        // and release (-100,-50) give (100,50).
        Vector3 dragVector = dragBegin - mousePosition;
        if (showGuide)
        {
            // Clamp comes before the snap, so a guide longer than maximumDragDistance is only
            // reached when its length is within guideMagnitudeRange of the clamped pull.
            dragVector = Vector3.ClampMagnitude(dragVector, maximumDragDistance);
            dragVector = dragVectorToGuideVector(dragVector);
        }
        // x is the power fraction and y the angle fraction.
        Vector2 posi = getValue(dragVector);

        float power = Mathf.Lerp(minForce, maxForce, posi.x);
        float angle;

        // A negative lossyScale.x means the archer faces left, so the angle is taken between the
        // mirrored limits.
        var revMinimumAngle = 180 - minimumAngle;
        var revMaximumAngle = 180 - maximumAngle;
        if (archerCharacter.archer.transform.lossyScale.x < 0)
            angle = Mathf.Lerp(revMinimumAngle, revMaximumAngle, posi.y);
        else
            angle = Mathf.Lerp(minimumAngle, maximumAngle, posi.y);

        if (!archerCharacter.isFreeze && onShootable != null)
        {
            // Pulls under minimumDragDistance send power -1; the third argument is always a NaN
            // vector here.
            onShootable.Invoke((dragVector.magnitude < minimumDragDistance) ? -1 : power, angle, new Vector3(float.NaN, float.NaN));
        }

        // Exact equality holds when the snap returned guideVector itself.
        bool sameAsGuide = (dragVector.x == guideVector.x && dragVector.y == guideVector.y);
        onPerfectGuideShot.Invoke(showGuide && sameAsGuide);

        // Hides both the archer's trajectory and the guide preview copy.
        archerCharacter.archer.hideGuide();
        if (guide != null)
        {
            guide.hide();
        }
    }

    /// <summary>
    /// Both tests are strict. With guideMagnitudeRange 20 and guideAngleRange 10, guide (200,100)
    /// of length about 223.6 and drag (190,100) of length about 214.7 differ by about 8.9 in length
    /// and about 1.2 degrees in direction, so the guide is returned.
    /// </summary>
    Vector2 dragVectorToGuideVector(Vector2 dragVector)
    {
        if (Mathf.Abs(dragVector.magnitude - guideVector.magnitude) < guideMagnitudeRange
         && Vector2.Angle(dragVector, guideVector) < guideAngleRange)
        {
            return guideVector;
        }
        return dragVector;
    }

    /// <summary>
    /// Pointer-Start, Pointer-End and Line are always shown or hidden together.
    /// </summary>
    void showContent(bool show)
    {
        pointerStart.gameObject.SetActive(show);
        pointerEnd.gameObject.SetActive(show);
        line.gameObject.SetActive(show);
    }

    /// <summary>
    /// Mouse position in world space, later converted to local space by the callers.
    /// </summary>
    Vector2 mousePosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// dragVector, possibly clamped and snapped, drives the shot logic, while the line is drawn
    /// from the raw pVec so it follows the finger.
    /// </summary>
    void setLine(Vector2 start, Vector2 end)
    {
        Vector3 dragVector = start - end;
        if (showGuide)
        {
            dragVector = Vector3.ClampMagnitude(dragVector, maximumDragDistance);
            dragVector = dragVectorToGuideVector(dragVector);
        }
        // Turns the stickman when the pull's horizontal direction disagrees with the archer's
        // current facing given by the sign of its lossyScale.x.
        if (flipStickman)
        {
            if (dragVector.x >= 0 && archerCharacter.archer.transform.lossyScale.x < 0)
            {
                stickman.setWatchRight(true);
            }
            else if(dragVector.x < 0 && archerCharacter.archer.transform.lossyScale.x >= 0)
            {
                stickman.setWatchRight(false);
            }
        }
        
        // set line
        Vector2 pVec = start - end;
        // Uses the processed dragVector, so it is true once the snap has returned guideVector.
        bool isSameAsGuide = (dragVector.x == guideVector.x && dragVector.y == guideVector.y);

        pointerStart.localPosition = start;
        pointerEnd.localPosition = end;
        line.localPosition = start;
        // The line is anchored at the start point, rotated along the vector from end to start, and
        // its width is the pull length.
        line.localRotation = UniversalFunc.vector2toQuaternion(pVec);
        line.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pVec.magnitude);

        // The Animator's "shootable" flag follows the same threshold that decides between a real
        // shot and -1 on release.
        anim.SetBool("shootable", dragVector.magnitude >= minimumDragDistance);

        Vector2 posi = getValue(dragVector);

        // Pulls under 0.1 in length send no drag updates.
        if (!archerCharacter.isFreeze && onDragging != null && dragVector.magnitude >= 0.1f)
        {
            // While the preview copy is missing or inactive, it sends the guide's own fractions,
            // creates and positions the copy, and previews the guide trajectory. The force is
            // guideVector's direction times its power, the gravity is Physics2D.gravity times the
            // arrow prefab's gravityScale, and the colour is translucent white.
            if (showGuide && archerCharacter.archer.bowGuide != null && archerCharacter.archer.bowGuide.transform.parent.gameObject.activeInHierarchy)
            {
                if (guide == null || !guide.gameObject.activeInHierarchy)
                {
                    Vector2 guidePosi = getValue(guideVector);
                    onDragging.Invoke(guidePosi.x, guidePosi.y);
                    UpdateGuideView();

                    WeaponGenerator weaponGenerate = archerCharacter.GetComponentInChildren<WeaponGenerator>();
                    float power = Mathf.Lerp(minForce, maxForce, guidePosi.x);
                    Vector2 force = guideVector.normalized * power;
                    guide.gameObject.SetActive(true);
                    guide.preview(force, Physics2D.gravity * weaponGenerate.arrowPrefab.GetComponent<ArrowController>().gravityScale, UniversalFunc.parseColor("FFFFFF8F"));
                }
            }

            // Comes after the guide invoke so listeners end up with the player's own pull.
            onDragging.Invoke(posi.x, posi.y);

            if (showGuide)
            {
                // A trajectory is shown only for pulls long enough to shoot, green when they match
                // the guide and white otherwise.
                if (dragVector.magnitude >= minimumDragDistance)
                {
                    StickmanArcherController charController = archerCharacter.archer;
                    WeaponGenerator weaponGenerate = archerCharacter.GetComponentInChildren<WeaponGenerator>();
                    float power = Mathf.Lerp(minForce, maxForce, posi.x);
                    var _force = dragVector.normalized * power;
                    // Force and controller are captured now, and the archer's showGuide runs at
                    // the end of the frame.
                    StartCoroutine(endFrameAction(() => {
                        charController.showGuide(_force, Physics2D.gravity * weaponGenerate.arrowPrefab.GetComponent<ArrowController>().gravityScale, isSameAsGuide ? UniversalFunc.parseColor("00FF37FF") : UniversalFunc.parseColor("FFFFFFFF"));
                    }));
                }
                else
                {
                    archerCharacter.archer.hideGuide();
                }
            }
        }
    }

    /// <summary>
    /// Defers action until WaitForEndOfFrame resumes, after the current frame has rendered.
    /// </summary>
    IEnumerator endFrameAction(System.Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    /// <summary>
    /// Picks the mirrored mapping when the archer's lossyScale.x is negative.
    /// </summary>
    Vector2 getValue(Vector2 dragVector)
    {
        if (archerCharacter.archer.transform.lossyScale.x < 0)
        {
            return getInverseValue(dragVector);
        }
        else
        {
            return getValueNormal(dragVector);
        }
    }

    Vector2 getValueNormal(Vector2 dragVector)
    {
        // Clamped length fraction: with 50 and 300, length 175 gives 0.5, 40 gives 0 and 400 gives
        // 1.
        float dis = Mathf.Max(0, Mathf.Min(1, (dragVector.magnitude - minimumDragDistance) / (maximumDragDistance - minimumDragDistance)));
        float angle = UniversalFunc.vector2ToAngle(dragVector);
        // With offsetOfAngle's result o, the rate is (o + half range) / range; for -50.1 and 49.9
        // that is (o + 50) / 100, so o = 0 gives 0.5 and o = 50 gives 1.
        float middleAngle = (maximumAngle + minimumAngle) / 2;
        float angleAdjust = UniversalFunc.offsetOfAngle(angle, middleAngle) + (maximumAngle - minimumAngle) / 2;
        float angleRate = angleAdjust / (maximumAngle - minimumAngle);
        float rotOff = UniversalFunc.offsetOfAngle(angle, middleAngle);
        if (rotOff >= 0 && Mathf.Abs(angleRate) > 1.0f)
        {
            angleRate = 1.0f;
        }
        else if (rotOff < 0 && Mathf.Abs(angleRate) < 0.0f)
        {
            angleRate = 0.0f;
        }

        // The final clamp keeps the angle fraction within 0..1.
        return new Vector2(dis, Mathf.Clamp(angleRate, 0, 1));
    }

    /// <summary>
    /// Same mapping with mirrored limits: 180 minus each limit.
    /// </summary>
    Vector2 getInverseValue(Vector2 dragVector)
    {
        float revMinAngle = 180 - minimumAngle;
        float revMaxAngle = 180 - maximumAngle;

        float dis = Mathf.Max(0, Mathf.Min(1, (dragVector.magnitude - minimumDragDistance) / (maximumDragDistance - minimumDragDistance)));
        float angle = UniversalFunc.vector2ToAngle(dragVector);
        // With limits -50.1 and 49.9 the middle is 180.1 and the range is -100, so the rate
        // becomes (50 - o) / 100 and the angle direction is reversed.
        float middleAngle = (revMaxAngle + revMinAngle) / 2;
        float angleAdjust = UniversalFunc.offsetOfAngle(angle, middleAngle) + (revMaxAngle - revMinAngle) / 2;
        float angleRate = angleAdjust / (revMaxAngle - revMinAngle);
        float rotOff = UniversalFunc.offsetOfAngle(angle, middleAngle);
        if (rotOff < 0 && Mathf.Abs(angleRate) > 1.0f)
        {
            angleRate = 1.0f;
        }
        else if (rotOff >= 0 && Mathf.Abs(angleRate) < 0.0f)
        {
            angleRate = 0.0f;
        }

        return new Vector2(dis, Mathf.Clamp(angleRate, 0, 1));
    }

    /// <summary>
    /// Carries power (or -1), launch angle in degrees, and a vector argument.
    /// </summary>
    [System.Serializable]
    public class ShotEvent : UnityEvent<float, float, Vector3>
    {
    }
    /// <summary>
    /// Carries whether the release exactly matched the shown guide.
    /// </summary>
    [System.Serializable]
    public class PerfectShot : UnityEvent<bool>
    {
    }

    /// <summary>
    /// Carries the power fraction and angle fraction.
    /// </summary>
    [System.Serializable]
    public class DSingleEvent : UnityEvent<float, float>
    {
    }
}
