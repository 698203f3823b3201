using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an arrow's flight as its child dots.
/// </summary>
public class BowGuideController : MonoBehaviour
{
    public float dotInterval = 0.05f;

    /// <summary>
    /// Dot i stands at p(t) = force·t + gravity·t²/2, t = i·dotInterval.
    /// </summary>
    public void preview(Vector2 force, Vector2 gravity, Color color)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < transform.childCount; i++)
        {
            float t = i * dotInterval;
            Transform dot = transform.GetChild(i);
            dot.localPosition = force * t + gravity * t * t / 2;
            dot.GetComponent<Image>().color = color;
        }
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}
