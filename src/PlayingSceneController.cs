using UnityEngine;

public class PlayingSceneController : MonoBehaviour
{
    /// <summary>
    /// True while the playing scene runs.
    /// </summary>
    public static bool playing;

    void OnEnable()
    {
        playing = true;
    }

    void OnDisable()
    {
        playing = false;
    }
}
