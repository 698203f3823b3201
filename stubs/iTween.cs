// Replaces the iTween animation library: a stand-in with only the linear MoveTo that the game's scripts use.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>Moves its object along straight segments, one frame at a time, then removes itself.</summary>
public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    Vector3[] points;
    float length, duration, elapsed;
    LoopType loop;
    string onupdate, oncomplete;

    /// <summary>Key/value pairs into a Hashtable.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    /// <summary>Keys: position or path (Transform[]), speed or time, looptype, onupdate, oncomplete, movetopath.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3 from = target.transform.position;
        var path = args["path"] as Transform[];
        var tw = target.AddComponent<iTween>();
        tw.points = path == null ? new[] { from, (Vector3)args["position"] }
            : (args["movetopath"] is false ? new Vector3[0] : new[] { from }).Concat(path.Select(p => p.position)).ToArray();
        for (int i = 1; i < tw.points.Length; i++) tw.length += (tw.points[i] - tw.points[i - 1]).magnitude;
        tw.duration = args["time"] != null ? Convert.ToSingle(args["time"]) : tw.length / Convert.ToSingle(args["speed"]);
        tw.loop = args["looptype"] is LoopType l ? l : LoopType.none;
        tw.onupdate = args["onupdate"] as string;
        tw.oncomplete = args["oncomplete"] as string;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        bool done = loop == LoopType.none && elapsed >= duration;
        float f = duration > 0 ? elapsed / duration : 1;
        if (loop == LoopType.loop) f %= 1;
        else if (loop == LoopType.pingPong) { f %= 2; if (f > 1) f = 2 - f; }
        transform.position = At(Mathf.Clamp01(f) * length);
        if (onupdate != null) SendMessage(onupdate);
        if (!done) return;
        if (oncomplete != null) SendMessage(oncomplete);
        Destroy(this);
    }

    // The point at distance d along the segments.
    Vector3 At(float d)
    {
        for (int i = 1; i < points.Length; i++)
        {
            float seg = (points[i] - points[i - 1]).magnitude;
            if (d <= seg || i == points.Length - 1) return Vector3.Lerp(points[i - 1], points[i], seg > 0 ? d / seg : 1);
            d -= seg;
        }
        return points[0];
    }
}
