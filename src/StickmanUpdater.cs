using UnityEngine;

public class StickmanUpdater : MonoBehaviour
{
    public StickmanArcherCharacter stickman;

    /// <summary>
    /// Faces the archer right (positive x scale) or left (negative).
    /// </summary>
    public void setWatchRight(bool right)
    {
        Transform t = stickman.archer.transform;
        float x = Mathf.Abs(t.localScale.x);
        t.localScale = new Vector3(right ? x : -x, t.localScale.y, t.localScale.z);
    }
}
