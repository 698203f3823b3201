/*
 * Drives a freshly built playing scene the way a player would: mouse positions are set, the drag
 * console's start, drag and stop steps are called, and then the scene is run for a while. After
 * that, the arrows, health, guide and events are checked. Every test records the power of each
 * shot the console offers, so the number of recorded powers shows how many drags were handled.
 * SceneTest resets the shared scene in its constructor, so each test starts from the same layout.
 * A second class runs the example program and looks for its printed lines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArcherTests : SceneTest
{
    // The example's default drag: a pull of 300 at 30 degrees, which hits the enemy.
    static readonly Vector2 From = new Vector2(400, 300), To = new Vector2(140, 150);
    readonly PlayingScene scene;
    readonly List<float> powers = new List<float>();

    public ArcherTests()
    {
        scene = PlayingScene.Build();
        // The listener is added in the constructor, so every test sees each call of onShootable,
        // including the tests that expect no arrow. A drag that is too short is still reported,
        // with a power of -1.
        scene.console.onShootable.AddListener((power, angle, destination) => powers.Add(power));
    }

    /// <summary>
    /// Arrows are found as children of an archer, so an arrow that has stuck in a target shows up
    /// under the character it hit, not under the one that shot it.
    /// </summary>
    ArrowController[] Arrows(StickmanArcherCharacter archer) => archer.GetComponentsInChildren<ArrowController>();
    /// <summary>
    /// The active flag of Pointer-Start is read as the sign that the aiming markers are on screen.
    /// </summary>
    bool Pointers => scene.console.transform.Find("Pointer-Start").gameObject.activeSelf;

    [Fact]
    public void DragShootsAnArrowThatFliesAndWaitsForTheReload()
    {
        Input.mousePosition = From;
        scene.console.startDrag();
        Assert.True(Pointers);
        Input.mousePosition = To;
        scene.console.Dragging();
        // A pull of about 300 already puts the animator's power parameter at its top value of 1.
        Assert.Equal(1f, (float)scene.player.archer.GetComponent<Animator>().parameters["power"]);
        scene.console.stopDrag();
        Assert.False(Pointers);

        ArrowController arrow = Assert.Single(Arrows(scene.player));
        Vector2 velocity = arrow.GetComponent<Rigidbody2D>().velocity;
        // The arrow leaves at a speed of 600 along the pull's 30 degree angle, checked to one
        // decimal place. After 0.2 s it must have moved more than 100 units to the right.
        Assert.Equal(600, velocity.magnitude, 1);
        Assert.Equal(30, UniversalFunc.vector2ToAngle(velocity), 1);
        Vector3 start = arrow.transform.position;
        PlayingScene.Run(0.2f);
        Assert.True(arrow.transform.position.x > start.x + 100);

        // This second drag comes only 0.2 s after the first, so it falls inside the reload: the
        // console offers no new shot and no second arrow appears.
        scene.Drag(From, To);
        Assert.Single(powers);
        Assert.Single(Arrows(scene.player));
    }

    [Fact]
    public void ShortDragShootsNothing()
    {
        // The pull (30, 20) is only about 36 long, which is too short to shoot. The console
        // reports it with power -1 and makes no arrow.
        scene.Drag(From, From - new Vector2(30, 20));
        Assert.Equal(new[] { -1f }, powers);
        Assert.Empty(Arrows(scene.player));
    }

    [Fact]
    public void DraggingTheOtherWayTurnsTheArcherAndItsShots()
    {
        // Pulling towards (660, 150) gives (-260, 150), the mirror of the default pull. The archer
        // turns left, so its world x scale goes negative and the arrow flies with a negative x
        // velocity.
        scene.Drag(From, new Vector2(660, 150));
        Assert.True(scene.player.archer.transform.lossyScale.x < 0);
        Assert.True(Assert.Single(Arrows(scene.player)).GetComponent<Rigidbody2D>().velocity.x < 0);
    }

    [Fact]
    public void GuidePreviewsInGreenOnTheGuideVectorAndHidesAfterRelease()
    {
        var perfect = new List<bool>();
        scene.console.onPerfectGuideShot.AddListener(perfect.Add);
        scene.console.showGuide = true;
        // The guide is set to the default pull, with tolerances of 20 in length and 5 degrees in
        // angle.
        scene.console.guideVector = From - To;
        scene.console.guideMagnitudeRange = 20;
        scene.console.guideAngleRange = 5;
        BowGuideController guide = scene.player.archer.bowGuide;
        Image dot = guide.transform.GetChild(1).GetComponent<Image>();

        // The pull (255, 150) is about 295.8 long at about 30.5 degrees. That is within 4.4 and
        // 0.5 of the guide, so the dot turns green and onPerfectGuideShot reports true.
        scene.Drag(From, To + new Vector2(5, 0));
        Assert.Equal(new Color(0, 1, 55 / 255f, 1), dot.color);
        // The dot sits where the arrow would be 0.05 s after release: the launch velocity of 600
        // along the guide times 0.05, plus the gravity drop g·t²/2.
        Vector2 expected = scene.console.guideVector.normalized * 600 * 0.05f + Physics2D.gravity * 0.05f * 0.05f / 2;
        Assert.True((expected - (Vector2)dot.transform.localPosition).magnitude < 0.01f);
        Assert.False(guide.gameObject.activeSelf);
        // Waiting 0.6 s outlasts the reload, so the next drag can shoot.
        PlayingScene.Run(0.6f);
        // The pull (200, 200) points at 45 degrees, 15 degrees off the guide. The dot therefore
        // stays white and the event reports false.
        scene.Drag(From, new Vector2(200, 100));
        Assert.Equal(Color.white, dot.color);
        Assert.Equal(new[] { true, false }, perfect);
    }

    [Fact]
    public void ArrowSticksInTheEnemyAndTakesItsDamage()
    {
        // Raising the enemy's health to 300 keeps it alive, so the arrow's damage can be read as
        // the drop from 300 to 200.
        scene.enemy.health.maximumHealth = scene.enemy.health.currentHealth = 300;
        scene.Drag(From, To);
        PlayingScene.Run(2);
        ArrowController arrow = Assert.Single(Arrows(scene.enemy));
        Assert.Equal(ArrowController.ArrowStatus.fixedjoint, arrow.status);
        Assert.Equal(scene.enemy.archer.transform, arrow.transform.parent);
        Assert.Equal(200, scene.enemy.health.currentHealth);
    }

    [Theory]
    [InlineData("shield")]
    [InlineData("collidable tag")]
    public void ShieldedOrCollidableTargetsTakeNoArrow(string guard)
    {
        // Either a ShieldController under the enemy or a collidableTags list naming Enemy on the
        // arrow prefab must keep the arrow out. The enemy's default health of 100 must stay
        // untouched.
        if (guard == "shield")
            PlayingScene.Make("Shield", scene.enemy.transform, Vector2.zero, typeof(ShieldController));
        else
            scene.player.GetComponentInChildren<WeaponGenerator>().arrowPrefab.GetComponent<ArrowController>().collidableTags = new[] { "Enemy" };
        scene.Drag(From, To);
        PlayingScene.Run(2);
        Assert.Empty(Arrows(scene.enemy));
        Assert.Equal(100, scene.enemy.health.currentHealth);
    }

    [Fact]
    public void DeathIsAnnouncedOnceAndEndsThePlayersConsole()
    {
        int enemyDeaths = 0, consoleDeaths = 0;
        scene.enemy.health.onDie.AddListener(() => enemyDeaths++);
        scene.console.onDie.AddListener(() => consoleDeaths++);
        scene.Drag(From, To);
        PlayingScene.Run(2);
        // The arrow's 100 damage has already left the enemy at 0. A further -50 keeps the health
        // at 0 and must not raise onDie a second time.
        scene.enemy.addHealth(-50);
        Assert.Equal(0, scene.enemy.health.currentHealth);
        Assert.Equal(1, enemyDeaths);

        // Damage of 150 kills the player. Within 0.1 s the console raises its own onDie once and
        // is destroyed, which Unity's == null check reports.
        scene.player.addHealth(-150);
        PlayingScene.Run(0.1f);
        Assert.Equal(1, consoleDeaths);
        Assert.True(scene.console == null);
    }

    [Fact]
    public void FreezeHidesThePointersAndBlocksShotsForThreeSeconds()
    {
        var freezes = new List<bool>();
        scene.player.onFreeze.AddListener(() => freezes.Add(true));
        scene.player.onUnfreeze.AddListener(() => freezes.Add(false));
        // A freeze element placed 20 units right of the player freezes it within 0.1 s. While the
        // player is frozen, a full drag offers no shot at all, not even one with power -1.
        PlayingScene.Make("Freeze", scene.player.transform, new Vector2(20, 0), typeof(FreezeElement));
        PlayingScene.Run(0.1f);
        Assert.True(scene.player.isFreeze);
        scene.Drag(From, To);
        Assert.Empty(powers);
        Assert.Empty(Arrows(scene.player));

        Input.mousePosition = From;
        // A drag begun while frozen shows no pointers. When the 3 s freeze ends they appear
        // without a new startDrag, and onFreeze and onUnfreeze each fire once, in that order.
        scene.console.startDrag();
        Assert.False(Pointers);
        PlayingScene.Run(3);
        Assert.False(scene.player.isFreeze);
        Assert.True(Pointers);
        Assert.Equal(new[] { true, false }, freezes);

        // Placed on the enemy, the same element is mirrored: its x scale goes negative and its
        // local x becomes -20.
        Transform mirrored = PlayingScene.Make("Freeze", scene.enemy.transform, new Vector2(20, 0), typeof(FreezeElement)).transform;
        PlayingScene.Run(0.1f);
        Assert.True(mirrored.localScale.x < 0);
        Assert.Equal(-20, mirrored.localPosition.x);
    }

    [Fact]
    public void ArrowThroughAHealthItemHealsItsArcherOnce()
    {
        // Taking 60 leaves the player at 40. The item at (600, 455) lies on the default shot's
        // path, so the arrow passing through it heals the player back to 100 and the item is
        // destroyed.
        scene.player.addHealth(-60);
        var item = Object.Instantiate(scene.healthItemPrefab, scene.spawner.transform.parent, false);
        item.transform.position = new Vector2(600, 455);
        scene.Drag(From, To);
        PlayingScene.Run(1);
        Assert.Equal(100, scene.player.health.currentHealth);
        Assert.True(item == null);

        // Two archers' arrows on one item in the same frame: the first owns it.
        var second = Object.Instantiate(scene.healthItemPrefab, scene.spawner.transform, false).GetComponent<HealthItemController>();
        // The callbacks are called directly to act out two hits in one frame. The owner becomes
        // the enemy's root object, not the archer collider that was passed in.
        second.onHealthItemCollide(second.gameObject, scene.enemy.archer.GetComponent<Collider2D>());
        second.onHealthItemCollide(second.gameObject, scene.player.archer.GetComponent<Collider2D>());
        Assert.Equal(scene.enemy.gameObject, second.owner);
    }
}

public class ExampleTests : SceneTest
{
    [Fact]
    public void ExamplePrintsTheShotTheHitAndTheDeath()
    {
        // Program.Main runs with its console output captured, and the lines for the shot, the hit,
        // the death and the final health must all appear.
        string output = Capture(() => Program.Main(new string[0]));
        Assert.Contains("Shot: power 600, angle 30", output);
        Assert.Contains("Arrow stuck in Enemy Archer", output);
        Assert.Contains("Enemy Archer died", output);
        Assert.Contains("Enemy Archer health 0/100", output);
    }
}
