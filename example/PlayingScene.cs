/*
 * Assembles the playing scene in code and drives it through Host.Step. Build makes the camera,
 * four service objects, an inactive root of prefabs, and then a canvas holding two archers, the
 * drag console wired to the player's StickmanUpdater, and the item spawner. Once the canvas is
 * shown, Build runs one zero-length frame. Every other object goes through Make, and Archer builds
 * one character together with its own arrow prefab. Drag and Run only step frames, so Build must
 * come first.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the playing scene as its scene file would (Unity's part), and plays drags on the
/// player's console as Unity's pointer events would. World units are canvas pixels.
/// </summary>
public class PlayingScene
{
    public StickmanArcherCharacter player, enemy;
    public DragConsoleController console;
    public ItemSpawnController spawner;
    public GameObject healthItemPrefab;

    public static PlayingScene Build()
    {
        var scene = new PlayingScene();
        // The project's gravity, in canvas pixels.
        Physics2D.gravity = new Vector2(0, -400);
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        // These are created active and unparented, so each service's Awake runs at once; ShowAdmob
        // and PurchaseInappHandler set their static instance there.
        foreach (var service in new[] { typeof(AdManager), typeof(FirebaseControl), typeof(ShowAdmob), typeof(PurchaseInappHandler) })
            new GameObject(service.Name, service);

        // Prefabs lie under an inactive parent: never awoken, only cloned.
        Transform prefabs = Make("Prefabs", null, Vector2.zero).transform;
        scene.healthItemPrefab = Make("Health Item", prefabs, Vector2.zero, typeof(RectTransform), typeof(HealthItemController), typeof(Rigidbody2D), typeof(BoxCollider2D));
        scene.healthItemPrefab.GetComponent<HealthItemController>().tags = new[] { "Arrow" };
        // With gravity at -400, a scale of 0.1 pulls the item down at 40 pixels/s², so from rest
        // it falls 0.5·40·2² = 80 pixels in two seconds.
        scene.healthItemPrefab.GetComponent<Rigidbody2D>().gravityScale = 0.1f;
        scene.healthItemPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
        var itemBox = scene.healthItemPrefab.GetComponent<BoxCollider2D>();
        itemBox.size = new Vector2(40, 40);
        itemBox.isTrigger = true;

        // The canvas is built inactive and then shown, so that all its parts wake together.
        Transform canvas = Make("Canvas", null, Vector2.zero, typeof(RectTransform), typeof(Canvas), typeof(PlayingSceneController)).transform;
        scene.player = Archer("Player Archer", "Player", canvas, prefabs, new Vector2(300, 300), 1);
        // The archers stand 800 pixels apart on the same row, and the enemy's facing of -1 turns
        // it toward the player.
        scene.enemy = Archer("Enemy Archer", "Enemy", canvas, prefabs, new Vector2(1100, 300), -1);

        GameObject console = Make("DragConsole", canvas, new Vector2(960, 540), typeof(RectTransform), typeof(DragConsoleController), typeof(Animator));
        console.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        foreach (var part in new[] { "Pointer-Start", "Pointer-End", "Line" })
            Make(part, console.transform, Vector2.zero, typeof(RectTransform), typeof(Image));
        scene.console = console.GetComponent<DragConsoleController>();
        scene.console.stickman = scene.player.GetComponent<StickmanUpdater>();
        scene.console.flipStickman = true;
        scene.console.maxForce = 600;

        GameObject spawner = Make("ItemSpawner", canvas, new Vector2(700, 950), typeof(RectTransform), typeof(ItemSpawnController));
        // Centred at x 700 and 800 wide, the spawner spans x 300..1100, from the player's x to the
        // enemy's.
        spawner.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 100);
        scene.spawner = spawner.GetComponent<ItemSpawnController>();
        scene.spawner.items = new[] { scene.healthItemPrefab.transform };
        scene.spawner.delayFirst = 2;
        scene.spawner.delayRangeMin = 4;
        scene.spawner.delayRangeMax = 8;

        canvas.gameObject.SetActive(true);
        // A zero-length frame sends Start and one Update to every enabled behaviour without moving
        // the clock, so the first timed frame finds the scene ready.
        Host.Step(0);
        return scene;
    }

    // A character: its archer (facing 1 right, -1 left) with a body box tagged tag, health, bow
    // guide, and a WeaponGenerator whose arrows ignore that tag.
    static StickmanArcherCharacter Archer(string name, string tag, Transform canvas, Transform prefabs, Vector2 position, float facing)
    {
        GameObject character = Make(name, canvas, position, typeof(StickmanArcherCharacter), typeof(HealthController), typeof(StickmanUpdater));
        GameObject archer = Make("Archer", character.transform, Vector2.zero, typeof(StickmanArcherController), typeof(Animator), typeof(BoxCollider2D));
        archer.tag = tag;
        // Only the sign of this x scale marks facing: setWatchRight keeps its size and flips its
        // sign, and Program reads the sign of lossyScale.x.
        archer.transform.localScale = new Vector3(facing, 1, 1);
        archer.GetComponent<BoxCollider2D>().size = new Vector2(60, 160);

        // The guide sits at the WeaponGenerator's offset (0, 40), so the previewed path starts
        // where arrows leave.
        GameObject guide = Make("BowGuide", character.transform, new Vector2(0, 40), typeof(BowGuideController));
        for (int i = 0; i < 10; i++)
            Make("Dot", guide.transform, Vector2.zero, typeof(RectTransform), typeof(Image));
        guide.SetActive(false);

        GameObject arrow = Make(name + " Arrow", prefabs, Vector2.zero, typeof(RectTransform), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(FixedJoint2D), typeof(Image), typeof(ArrowController));
        arrow.tag = "Arrow";
        arrow.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 10);
        var arrowBox = arrow.GetComponent<BoxCollider2D>();
        arrowBox.size = new Vector2(20, 10);
        // The 20-wide box offset by 30 covers x 20..40 of the 80-wide arrow (-40..40), its front
        // end along +x, so only that end collides.
        arrowBox.offset = new Vector2(30, 0);
        var arrowController = arrow.GetComponent<ArrowController>();
        arrowController.ignoreTags = new[] { tag };
        arrowController.collidableTags = new string[0];
        arrowController.destroyDelay = 5;

        Make("WeaponGenerator", character.transform, new Vector2(0, 40), typeof(WeaponGenerator)).GetComponent<WeaponGenerator>().arrowPrefab = arrow;
        var stickman = character.GetComponent<StickmanArcherCharacter>();
        stickman.archer = archer.GetComponent<StickmanArcherController>();
        stickman.archer.bowGuide = guide.GetComponent<BowGuideController>();
        stickman.health = character.GetComponent<HealthController>();
        character.GetComponent<StickmanUpdater>().stickman = stickman;
        return stickman;
    }

    /// <summary>
    /// An object under parent, woken only once all its components are there; a root stays
    /// inactive until the caller shows it.
    /// </summary>
    public static GameObject Make(string name, Transform parent, Vector2 localPosition, params Type[] components)
    {
        // Only Transform types go to the constructor, so a RectTransform replaces the default
        // Transform before parenting and positioning; the rest are added while the object is
        // inactive.
        var go = new GameObject(name, components.Where(typeof(Transform).IsAssignableFrom).ToArray());
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            go.AddComponent(type);
        go.SetActive(parent != null);
        return go;
    }

    /// <summary>
    /// Presses at from, moves to to over some frames and releases there, as a pointer would.
    /// </summary>
    public void Drag(Vector2 from, Vector2 to, int frames = 10)
    {
        Input.mousePosition = from;
        console.startDrag();
        Host.Step(1 / 60f);
        for (int i = 1; i <= frames; i++)
        {
            // Because i runs 1..frames, the last move lands exactly on to; with 10 frames, press
            // and moves take 11 steps, about 0.18 s.
            Input.mousePosition = Vector2.Lerp(from, to, i / (float)frames);
            console.Dragging();
            Host.Step(1 / 60f);
        }
        console.stopDrag();
    }

    public static void Run(float seconds, float deltaTime = 1 / 60f)
    {
        // The 1e-4 margin keeps float drift from adding a step: Run(3) takes 180 steps of 1/60 s.
        for (float t = 0; t < seconds - 1e-4f; t += deltaTime) Host.Step(deltaTime);
    }
}
