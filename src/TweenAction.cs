/*
 * Runs from Update after addTweenAction attaches it. Each frame, elapsed over seconds gives t
 * clamped to 0..1, which is eased and passed to onValue. When t reaches 1, the optional onFinish
 * is called and only this component is destroyed. With seconds zero or less, it finishes after one
 * call.
 */
using UnityEngine;

/// <summary>
/// Feeds range.x..range.y to onValue over the seconds, then calls onFinish and removes itself.
/// </summary>
public class TweenAction : MonoBehaviour
{
    public System.Action onFinish;
    System.Action<float> onValue;
    System.Func<float, float> ease;
    Vector2 range;
    float seconds;
    float elapsed;

    public static TweenAction addTweenAction(GameObject go, System.Action<float> onValue, Vector2 range, float seconds, System.Func<float, float> ease)
    {
        TweenAction ta = go.AddComponent<TweenAction>();
        ta.onValue = onValue;
        ta.range = range;
        ta.seconds = seconds;
        ta.ease = ease ?? (t => t);
        return ta;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = seconds > 0 ? Mathf.Clamp01(elapsed / seconds) : 1;
        // Mathf.Lerp clamps its t, so an ease that overshoots 0..1 never leaves the range.
        onValue(Mathf.Lerp(range.x, range.y, ease(t)));
        if (t >= 1)
        {
            if (onFinish != null)
            {
                onFinish();
            }
            Destroy(this);
        }
    }
}
