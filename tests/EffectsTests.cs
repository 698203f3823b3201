/*
 * Checks the scene's effect components one at a time, on objects built by hand: the path mover,
 * the blood particle controller, the random firework particles and the field copier. Time is
 * advanced in fixed steps of 0.125 or 0.25 s, so positions and lifetimes can be compared with
 * exact numbers. The nested Source, Target and Stats classes give the field copier both plain and
 * dotted field paths to follow.
 */
using UnityEngine;
using Xunit;

public class EffectsTests : SceneTest
{
    public class Stats { public int hp; }
    /// <summary>
    /// Source's values 5 and 7 are the ones the copy test expects to find in Target.
    /// </summary>
    public class Source : MonoBehaviour { public int speed = 5; public Stats stats = new Stats { hp = 7 }; }
    public class Target : MonoBehaviour { public int speed, power; public Stats stats = new Stats(); }

    /// <summary>
    /// Near allows a distance of 0.001 and prints the actual position when it fails.
    /// </summary>
    static void Near(float x, float y, Transform t) =>
        Assert.True((t.position - new Vector3(x, y)).magnitude < 1e-3f, $"{t.position} is not ({x}, {y})");

    /// <summary>
    /// Every mover starts at (-1, 0) with speed 1, one unit from the first path point, so reaching
    /// that point takes 1 s.
    /// </summary>
    static Transform Mover(Transform points, iTween.LoopType loop)
    {
        var m = new GameObject("mover", typeof(MovableObject)).GetComponent<MovableObject>();
        m.transform.position = new Vector3(-1, 0);
        m.speed = 1;
        m.points = points;
        m.loopType = loop;
        return m.transform;
    }

    [Fact]
    public void MovableObjectReachesFirstPointThenLoopsOrPingPongsAlongPoints()
    {
        var points = new GameObject("points").transform;
        foreach (var p in new[] { new Vector3(0, 0), new Vector3(2, 0), new Vector3(2, 1) })
        {
            var c = new GameObject("p").transform;
            c.SetParent(points);
            c.position = p;
        }
        Transform loop = Mover(points, iTween.LoopType.loop), pingPong = Mover(points, iTween.LoopType.pingPong);
        // Frame 1 runs Start; the move to the first point begins the frame after, and the path the frame after that ends.
        PlayingScene.Run(0.625f, 0.125f);
        // Of the five frames, four move the object: 0.5 s at speed 1 takes it halfway from -1 to
        // 0.
        Near(-0.5f, 0, loop);
        PlayingScene.Run(0.5f, 0.125f);
        Near(0, 0, loop);
        PlayingScene.Run(1, 0.125f);
        // The path (0,0) to (2,0) to (2,1) is 3 long, and both movers are now 1 unit into it.
        Near(1, 0, loop);
        Near(1, 0, pingPong);
        PlayingScene.Run(2.5f, 0.125f); // 3.5 s along a 3 s path
        // On the 3 s path, looping wraps 3.5/3 to 0.167, which is 0.5 units, giving (0.5, 0).
        // Ping-pong folds 1.167 back to 0.833, which is 2.5 units: past the 2-long first segment,
        // at (2, 0.5).
        Near(0.5f, 0, loop);
        Near(2, 0.5f, pingPong);
    }

    [Fact]
    public void BloodControllerTurnsScalesPlaysAndRemovesItself()
    {
        var blood = new GameObject("blood", typeof(BloodController));
        var ps = new GameObject("BloodParticleSystem", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        ps.transform.SetParent(blood.transform);
        var bc = blood.GetComponent<BloodController>();
        bc.angle = 30; bc.duration = 1; bc.lifeTime = 2; bc.rateOverTimeScale = 3;
        PlayingScene.Run(0.25f, 0.25f);
        // An angle of 30 turns the particle system -30 degrees about x, which reads back as 330.
        // The duration and lifetime are copied onto the main module.
        Assert.Equal(330, ps.transform.eulerAngles.x, 2);
        Assert.Equal(30, ps.emission.rateOverTime.constant, 3);
        Assert.Equal(1, ps.main.duration);
        Assert.Equal(2, ps.main.startLifetime.constant);
        Assert.True(ps.isPlaying);
        // The object must outlast duration plus lifetime, 1 + 2 = 3 s, and be gone one 0.25 s step
        // later.
        PlayingScene.Run(2.75f, 0.25f);
        Assert.False(blood == null);
        PlayingScene.Run(0.25f, 0.25f);
        Assert.True(blood == null);
    }

    [Fact]
    public void RandomParticleShowsClonesInItsRectEveryPeriodForTwoSeconds()
    {
        // The rect is 4 by 2 and centred at (10, 0), so clones must land within 2 in x and 1 in y
        // of its centre.
        var sky = new GameObject("sky", typeof(RectTransform), typeof(RandomParticle));
        ((RectTransform)sky.transform).sizeDelta = new Vector2(4, 2);
        sky.transform.position = new Vector3(10, 0);
        foreach (var n in new[] { "red", "blue" })
        {
            var p = new GameObject(n, typeof(ParticleSystem));
            p.transform.SetParent(sky.transform);
            // The inactive children act as templates, and each clone made from them is switched
            // on.
            p.SetActive(false);
        }
        // Steps at most ten frames, until a third child (the first clone) appears.
        for (int i = 0; i < 10 && sky.transform.childCount == 2; i++) Host.Step(0.125f);
        var clone = sky.transform.GetChild(2).gameObject;
        Assert.Contains(clone.name, new[] { "red(Clone)", "blue(Clone)" });
        Assert.True(clone.activeSelf);
        Vector3 p0 = clone.transform.position - sky.transform.position; // inside the rect (-2, -1)..(2, 1)
        Assert.True(Mathf.Abs(p0.x) <= 2 && Mathf.Abs(p0.y) <= 1, p0.ToString());
        Assert.NotNull(sky.GetComponent<AudioSource>().lastPlayed); // FireWork.wav loaded from Resources
        // A clone lives two seconds: it is still there after 1.875 s more and gone after one
        // further step.
        PlayingScene.Run(1.875f, 0.125f);
        Assert.False(clone == null);
        Assert.Equal(4, sky.transform.childCount); // the next clone came after periodMin..periodMax = 1 s
        PlayingScene.Run(0.125f, 0.125f);
        Assert.True(clone == null);
    }

    [Fact]
    public void ComponentFieldCloneCopiesFieldPathsAtAwakeThenRemovesItself()
    {
        var scene = new GameObject("scene");
        // The scene root stays inactive while the copy list is filled, so ComponentFieldClone's
        // Awake runs only on activation, after the list is set.
        scene.SetActive(false);
        var go = new GameObject("holder");
        go.transform.SetParent(scene.transform);
        var src = go.AddComponent<Source>();
        var dst = go.AddComponent<Target>();
        var fc = go.AddComponent<ComponentFieldClone>();
        ComponentFieldClone.Strings V(string from, string to) => new ComponentFieldClone.Strings { from = from, to = to };
        fc.clonesInfo = new[] { new ComponentFieldClone.CloneFieldInfo { from = src, to = dst,
            variables = new[] { V("speed", ""), V("stats.hp", "power"), V("speed", "stats.hp") } } };
        scene.SetActive(true);
        Assert.Equal((5, 7, 5), (dst.speed, dst.power, dst.stats.hp));
        Host.Step(0.02f);
        // After one frame the copier removes only itself; the holder object stays.
        Assert.Null(go.GetComponent<ComponentFieldClone>());
        Assert.False(go == null);
    }
}
