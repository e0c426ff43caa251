/*
 * Drives the game through Engine by loading a scene, feeding command strings, and asserting on the
 * text in Engine.log and on live object state. The constructor resets the static Engine flags and
 * log, loads the scene, lets one frame pass, and caches the player and its dig panel. OnlyEgg
 * reshapes the map before a test. HitAt and Dig time Space presses against the dig needle, and
 * each assertion then reads Log() or the scene objects.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test loads scene 0 and plays keys; one class, so one at a time.
public class GameTests
{
    Player player;
    DigPanel panel;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs every time. Clearing quit and the
    /// log first keeps results from an earlier test out of the assertions. The single "wait" lets
    /// the scene create its objects before Find looks for them.
    /// </summary>
    public GameTests()
    {
        Engine.quit = false;
        Engine.log.Clear();
        Engine.Load(Scene.Build);
        Play("wait");
        player = Find<Player>();
        panel = player.digController.digPanel;
    }

    /// <summary>
    /// After a reload the cached objects are stale, so QuickKeys looks the player up again through
    /// this.
    /// </summary>
    static T Find<T>() => UnityEngine.Object.FindObjectOfType<T>();

    static void Play(params string[] lines) => Array.ForEach(lines, Engine.Play);

    /// <summary>
    /// Entries are joined with newlines so that regexes can span several entries with (.|\n)*.
    /// </summary>
    static string Log() => string.Join("\n", Engine.log);

    /// <summary>
    /// Clears the whole cell dictionary, then relies on GetCell to supply the cell at (x, y) and
    /// mark it as the only egg.
    /// </summary>
    static void OnlyEgg(int x, int y)
    {
        Map.instance.GetCells().Clear();
        Map.instance.GetCell(new Vector2Int(x, y)).egg = true;
    }

    // Hits when the needle is `at` from straight up.
    void HitAt(float at)
    {
        // Waits up to 300 frames for the needle's distance from straight up to come within 0.03 of
        // `at`; for at = 0.55 that means |value| between 0.52 and 0.58. Space is pressed even if
        // the cap runs out.
        for (int i = 0; i < 300 && Math.Abs(Math.Abs(player.digController.value) - at) > 0.03f; i++) Play("wait");
        Play("Space");
    }

    void Dig()
    {
        // Space starts the dig, then each hit is timed at 0 until the player leaves Digging.
        Play("Space");
        while (player.state == Player.State.Digging) HitAt(0);
    }

    [Fact]
    public void StartShowsEggsLogoAndMusic()
    {
        Play("show");
        // Cells with both coordinates from -20 to 19.
        var eggs = Map.instance.GetCells().Keys.Where(c => Math.Min(c.x, c.y) >= -20 && Math.Max(c.x, c.y) < 20);
        // Each egg is drawn as a cyan sphere at its cell centre, which is the cell corner plus
        // 0.5.
        Assert.Equal(30, eggs.Count(c => Log().Contains($"gizmo sphere {new Vector3(c.x + 0.5f, c.y + 0.5f, 0)} radius 0.2 {Color.cyan}")));
        Assert.Matches(@"play music(.|\n)*draw Logo Logo at \(0.00, 300.00", Log());
    }

    [Fact]
    public void QuickKeys()
    {
        Play("D 6", "V", "F1", "F1", "G 2");
        Assert.Contains($"Player pos: {player.transform.position}, LocalToCell: (0, 0, 0)", Log());
        Assert.Matches(@"pause music\n\d+ play music", Log());
        // The second F1 leaves time at 0.2 speed, with the fixed step scaled to match: 0.02 × 0.2
        // = 0.004.
        Assert.Equal((0.2f, 0.004f), (Time.timeScale, Time.fixedDeltaTime));
        var map = Map.instance;
        Play("R", "wait", "Escape");
        Assert.Equal((1f, 0.02f, true), (Time.timeScale, Time.fixedDeltaTime, Engine.quit));
        // R reloads the scene, so Map.instance must be a new object.
        Assert.NotSame(map, Map.instance);
        Assert.Equal(Vector3.zero, Find<Player>().transform.position);
    }

    [Fact]
    public void PublicCalls()
    {
        Assert.Equal("Good", panel.transform.parent.FindDeepChild("Good").gameObject.name);
        // World point (-29.5, 2.9) floors to cell (-30, 2).
        Assert.Same(Map.instance.GetCellFromWorld(new Vector3(-29.5f, 2.9f, 0)), Map.instance.GetCell(new Vector2Int(-30, 2)));
        Assert.Equal(31, Map.instance.GetCells().Count);
    }

    [Fact]
    public void WalkMovesFacesAndAnimates()
    {
        Play("D 30", "show");
        Assert.Equal(Player.State.Moving, player.state);
        Play("LeftArrow", "show", "W", "show", "wait", "show");
        Assert.Equal(Player.State.Idle, player.state);
        Assert.Matches(@"PlayerSprite player_moving\d at \(2.[3-6].*flip False(.|\n)*Logo at \(0.00, 1100(.|\n)*flip True(.|\n)*player_movingUp(.|\n)*player_idle", Log());
    }

    [Fact]
    public void DigStartsHitsAndFinishesOnAnEmptyCell()
    {
        // With the only egg at (9, 9), the dig at the origin finds an empty cell.
        OnlyEgg(9, 9);
        Vector3Int? dug = null;
        Map.instance.OnHoleDug += c => dug = c;
        Play("D 6", "Space", "wait 20", "show");
        Assert.Matches(@"indicatorAppear(.|\n)*PlayerSprite .* at \(0.50, 0.50, 0.00\).*VisibleOutsideMask(.|\n)*Needle .* at \(0.50, 0.50, 0.00\) scale \(0.01(.|\n)*Hole hole_small at \(0.50, 0.50", Log());
        Assert.NotEqual(1, player.digController.value);
        // The arrow turns 90 degrees per unit of needle value.
        Assert.Equal(90 * player.digController.value, panel.arrow.localRotation.eulerAngles.z, 3);

        Engine.log.Clear();
        // Each tuple gives the needle distance to hit at, the index of the label expected to be
        // active (-1 for none), and the dig progress rounded to 2 places. A hit at 0.9 shows no
        // label and leaves progress at 0, while a hit at 0 shows label 0 and reaches 1.
        foreach (var (at, cat, progress) in new[] { (0.9f, -1, 0f), (0.55f, 2, 0.25f), (0.27f, 1, 0.59f), (0f, 0, 1f) })
        {
            HitAt(at);
            Assert.Equal((cat, progress), (Array.FindIndex(panel.labels, l => l.activeSelf), MathF.Round(player.endDigProgress, 2)));
        }
        Assert.NotEqual(player.transform.position, panel.transform.position);
        Assert.NotEqual(0, player.visual.localRotation.eulerAngles.z);
        var hole = Find<Hole>();
        Assert.Equal(hole.sr.sprite.name.Replace("big", "mask"), hole.mask.sprite.name);

        Play("wait 10", "show", "wait 30", "show");
        Assert.Matches(@"^\d+ sound good.*\n.*sound great.*\n.*sound perfect.*\n.*sound indicatorHide(.|\n)*PlayerSprite .* at \(0.50, 1.[1-5].*VisibleOutsideMask(.|\n)*PlayerSprite .* at \(0.50, 0.50.*mask None(.|\n)*Fill .* fill 1\n.*Fill .* fill 1\n", Log());
        Assert.Equal((true, new Vector3Int(0, 0, 0), Player.State.Idle, false), (Map.instance.GetCell(Vector2Int.zero).dug, dug, player.state, hole.mask.gameObject.activeSelf));
        var meter = panel.transform.position;
        Engine.log.Clear();
        // Pressing Space again on the dug cell must not reopen the indicator.
        Play("Space", "wait", "D 20");
        Assert.DoesNotContain("indicatorAppear", Log());
        Assert.Equal((meter, Vector3.zero), (panel.transform.position, panel.transform.localScale));
    }

    [Fact]
    public void EmptyHoleArrowPointsAtTheNearestEggNotDug()
    {
        // Straight down gives index 8, which wraps to the first sprite.
        OnlyEgg(0, -3);
        // The chained assignment marks (2, 0) as both dug and egg, so the arrow must skip it.
        Map.instance.GetCell(new Vector2Int(2, 0)).dug = Map.instance.GetCell(new Vector2Int(2, 0)).egg = true;
        // (6, 6) is farther from the player than (0, -3).
        Map.instance.GetCell(new Vector2Int(6, 6)).egg = true;
        Dig();
        Play("show", "wait 20", "show", "wait 30", "S 36");
        Dig();
        Play("wait 150", "show");
        Assert.Matches(@"arrow_down at \(0.50, -0.*VisibleOutsideMask(.|\n)*arrow_down at \(0.50, 0.50.* mask None(.|\n)*arrow_down .* scale \(0.00", Log());
    }

    [Fact]
    public void EggHatchesADiggletThatFollowsInLine()
    {
        OnlyEgg(0, 0);
        Dig();
        var egg = Find<Egg>();
        var camera = CameraController.instance.transform;
        var slowest = 1f;
        // Waits frame by frame until a Digglet exists, keeping the lowest time scale seen along
        // the way.
        for (; Find<Digglet>() == null; slowest = Math.Min(slowest, Time.timeScale)) Play("wait");
        Play("wait 2", "show");
        Assert.Equal(0.2f, slowest);
        Assert.NotEqual(Vector3.zero, camera.position);
        Assert.Equal(1.5f, Vector2.Distance(player.transform.position, egg.transform.position), 3);
        Play("wait 120", "show");
        Assert.Equal((1f, Vector3.zero), (Time.timeScale, camera.position));
        Assert.Matches(@"eggFlyOut(.|\n)*DiggletSprite.*layer UI(.|\n)*SpawnVFX(.|\n)*Top .* alpha 0 (.|\n)*DiggletSprite.*layer Default", Log());

        var digglet = Find<Digglet>().transform;
        Assert.Same(digglet, player.GetTargetForDigglet());
        var hopped = false;
        // Sets hopped if the sprite ever rises above its rest height during the 60 frames of D.
        for (int i = 0; i < 60; i++, hopped |= digglet.Find("DiggletSprite").localPosition.y > 0) Play("D");
        Play("wait 120");
        Assert.True(hopped);
        Assert.InRange(Vector2.Distance(digglet.position, player.transform.position), 0.8f, 1.1f);
    }
}
