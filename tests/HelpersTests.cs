/*
 * Covers the scene's helper parts: the item spawner's timing, placement, pause and resume; the
 * arrow's particle start and delayed stops; and the drag console's limits on shot angles. Each
 * test either builds the full playing scene or assembles an arrow by hand. It then runs time
 * forward and counts or reads what appeared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelpersTests : SceneTest
{
    static int Items(PlayingScene scene) => scene.spawner.GetComponentsInChildren<HealthItemController>().Length;

    [Fact]
    public void ItemSpawnerDropsItemsAboveItsRectWhilePlaying()
    {
        var scene = PlayingScene.Build();
        PlayingScene.Run(1.9f);
        // No item exists at 1.9 s. By 2.1 s there is one, with x in 320..1080 and y in 1015..1020.
        Assert.Equal(0, Items(scene));
        PlayingScene.Run(0.2f);
        Transform item = scene.spawner.GetComponentInChildren<HealthItemController>().transform;
        Assert.InRange(item.position.x, 320, 1080);
        Assert.InRange(item.position.y, 1015, 1020);
        PlayingScene.Run(3.8f);
        // At 5.9 s there is still one item, and at 10.1 s there are two.
        Assert.Equal(1, Items(scene));
        PlayingScene.Run(4.2f);
        Assert.Equal(2, Items(scene));

        scene.spawner.genNewItem();
        Assert.Equal(3, Items(scene));
        // stopAll halts both spawning and falling: over 10 s the count stays 3 and the first item
        // keeps its height. Only after enableAll does it fall again.
        scene.spawner.stopAll();
        float y = item.position.y;
        PlayingScene.Run(10);
        Assert.Equal(3, Items(scene));
        Assert.Equal(y, item.position.y);
        scene.spawner.enableAll();
        PlayingScene.Run(0.5f);
        Assert.True(item.position.y < y);

        // With the PlayingSceneController disabled, genNewItem adds nothing.
        Object.FindObjectOfType<PlayingSceneController>().enabled = false;
        int count = Items(scene);
        scene.spawner.genNewItem();
        Assert.Equal(count, Items(scene));
    }

    [Fact]
    public void ArrowStartsAndStopsItsParticlesAfterTheirDelays()
    {
        GameObject arrow = PlayingScene.Make("Arrow", null, Vector2.zero, typeof(RectTransform), typeof(Rigidbody2D), typeof(FixedJoint2D), typeof(Image), typeof(ArrowController));
        var ps = PlayingScene.Make("Trail", arrow.transform, Vector2.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        var controller = arrow.GetComponent<ArrowController>();
        controller.ignoreTags = new string[0];
        // The arrow is switched on only after ignoreTags has been given an empty array.
        arrow.SetActive(true);
        controller.startParticle("Trail");
        Assert.True(ps.isPlaying);
        controller.stopParticle("Trail");
        Assert.False(ps.isPlaying);

        var delays = new (System.Action<string> stop, float seconds)[]
        {
            (controller.stopParticleDelay, 0.4f), (controller.stopParticleDelay0p2, 0.2f), (controller.stopParticleDelay0p1, 0.1f),
        };
        foreach (var delay in delays)
        {
            controller.startParticle("Trail");
            delay.stop("Trail");
            // Each delayed stop (0.4, 0.2 and 0.1 s) is checked 0.04 s before its delay, when the
            // particles must still be playing, and 0.02 s after it, when they must have stopped.
            PlayingScene.Run(delay.seconds - 0.04f);
            Assert.True(ps.isPlaying);
            PlayingScene.Run(0.06f);
            Assert.False(ps.isPlaying);
        }

        // A child name that does not exist is ignored without an exception, and Trail stays
        // stopped.
        controller.startParticle("Missing");
        controller.stopParticleDelay("Missing");
        Assert.False(ps.isPlaying);
    }

    [Fact]
    public void DragConsoleShootsWithinItsAngleLimitsFacingEitherWay()
    {
        var scene = PlayingScene.Build();
        var angles = new List<float>();
        scene.console.onShootable.AddListener((power, angle, destination) => angles.Add(angle));
        float max = scene.console.maximumAngle, min = scene.console.minimumAngle;
        // Pull directions (degrees): at each limit, past it, then the mirrored ones facing left.
        foreach (float pull in new[] { max, min, max + 20, min - 30, 180 - max, 180 - min, 180 - max - 20 })
        {
            var from = new Vector2(400, 300);
            // Each pull is 300 long at the given angle; the release point is from minus the
            // rotated vector. Waiting 0.6 s between shots outlasts the reload.
            scene.Drag(from, from - (Vector2)(Quaternion.Euler(0, 0, pull) * new Vector2(300, 0)));
            PlayingScene.Run(0.6f);
        }
        // Pulls past a limit are clamped to it: max + 20 shoots at max and min - 30 at min. The
        // left-facing pulls mirror these as 180 minus the limit.
        float[] expected = { max, min, max, min, 180 - max, 180 - min, 180 - max };
        Assert.Equal(expected.Length, angles.Count);
        for (int i = 0; i < expected.Length; i++)
            Assert.Equal(expected[i], angles[i], 2);
    }
}
