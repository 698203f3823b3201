/*
 * Moves the object along the children of points with iTween at constant speed. Start first moves
 * it to the first point, and on completion move runs the whole path with the chosen loop type. The
 * path time is the summed length divided by speed, so points 7 units apart at speed 2 take 3.5
 * seconds.
 */
using UnityEngine;

public class MovableObject : MonoBehaviour {
    public float speed;
    public Transform points;
    public iTween.LoopType loopType = iTween.LoopType.loop;
    Transform[] pathPoints;
	// Use this for initialization
	void Start () {
        pathPoints = new Transform[points.childCount];
        for (int i = 0; i < points.childCount; i++)
        {
            pathPoints[i] = points.GetChild(i);
        }
        iTween.MoveTo(gameObject, iTween.Hash(
                "position", pathPoints[0].position,
                "movetopath", false,
                "speed", speed,
                "easeType", "linear",
                "oncomplete", "move"));
    }

    void move()
    {
        float movePathLength = distance(pathPoints);
        float moveTime = movePathLength / speed;
        iTween.MoveTo(gameObject, iTween.Hash(
                "path", pathPoints,
                "movetopath", false,
                "time", moveTime,
                "looptype", loopType,
                "easeType", "linear",
                "onupdate", "itweenupdate"));
    }

    /// <summary>
    /// Sums straight segment lengths between consecutive points; x positions 0, 3 and 7 give 7.
    /// </summary>
    float distance(Transform[] arr)
    {
        float dis = 0;
        for(int i = 1; i < arr.Length; i++)
        {
            dis += (arr[i].position - arr[i - 1].position).magnitude;
        }
        return dis;
    }
}
