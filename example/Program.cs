using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part for the playing scene. One drag on the player's console, from
/// (startX, startY) to (endX, endY) in screen pixels, then a few seconds of frames.
/// Usage: Example [startX startY endX endY]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        float[] drag = { 400, 300, 140, 150 };
        for (int i = 0; i < Math.Min(args.Length, 4); i++)
            drag[i] = float.Parse(args[i], CultureInfo.InvariantCulture);

        PlayingScene scene = PlayingScene.Build();
        foreach (var archer in new[] { scene.player, scene.enemy })
            archer.health.onDie.AddListener(() => Console.WriteLine(archer.name + " died"));
        scene.console.onShootable.AddListener((power, angle, destination) =>
            Console.WriteLine(power < 0 ? "Drag too short: no shot" : $"Shot: power {power:0.#}, angle {angle:0.#}"));

        Console.WriteLine($"Drag from ({drag[0]}, {drag[1]}) to ({drag[2]}, {drag[3]})");
        scene.Drag(new Vector2(drag[0], drag[1]), new Vector2(drag[2], drag[3]));
        PlayingScene.Run(3);

        foreach (var archer in new[] { scene.player, scene.enemy })
        {
            foreach (var arrow in archer.GetComponentsInChildren<ArrowController>())
                if (arrow.status == ArrowController.ArrowStatus.fixedjoint)
                    Console.WriteLine($"Arrow stuck in {archer.name} at {arrow.transform.position}");
            Console.WriteLine($"{archer.name} health {archer.health.currentHealth}/{archer.health.maximumHealth}, facing {(archer.archer.transform.lossyScale.x < 0 ? "left" : "right")}");
        }
    }
}
