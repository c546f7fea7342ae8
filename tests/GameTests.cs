/*
 * Drives the game through Host with text commands such as type, enter, walk, wait, click, key,
 * show and buy, then checks what the game printed. The constructor sends all console output to one
 * StringWriter. Capture slices that writer so each assertion sees only the text its own commands
 * produced. Tests run one at a time because the console, Input's fields and the scene lookups are
 * static and shared.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's scenes and the stand-in's frame loop, a job a test.
/// </summary>
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with its own writer and a
    /// freshly started host.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        Host.Start(1);
    }

    /// <summary>
    /// Null once no PlayerData exists, as after the menu scene loads.
    /// </summary>
    static PlayerData Player => Object.FindObjectOfType<PlayerData>();

    /// <summary>What the game prints while action runs.</summary>
    string Capture(Action action)
    {
        // For example, if 120 characters were printed before, _start is 120 and Substring(120)
        // returns only the new text.
        var _start = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(_start);
    }

    string Run(params string[] lines) => Capture(() => Array.ForEach(lines, _line => Host.Run(_line)));

    /// <summary>
    /// The AudioSource stub logs "sound: " plus the clip name, so this counts plays of a clip named
    /// beep.
    /// </summary>
    int Beeps(string line) => Regex.Matches(Run(line), "sound: beep").Count;

    /// <summary>Enters the level and removes every buried object but the first T.</summary>
    T EnterWithOnly<T>() where T : MonoBehaviour
    {
        // The menu only enters the level once a name has been typed.
        Run("type Ann", "enter");
        var _kept = Object.FindObjectOfType<T>();
        // If no T exists, _kept is null and this filter throws.
        foreach (var _metal in Object.FindObjectsOfType<MetalObject>().Where(_metal => _metal.gameObject != _kept.gameObject))
            Object.Destroy(_metal.gameObject);
        return _kept;
    }

    /// <summary>Puts the player on the ground, x and z away from what is buried there.</summary>
    static void StandBy(Component metal, float x, float z) => Player.transform.position = metal.transform.position + new Vector3(x, 2, z);

    [Fact]
    public void MenuEntersTheLevelWithANameOnly()
    {
        Assert.DoesNotContain("scene: TestGeneration", Run("enter"));
        // Scenes are printed in load order: the level, then the PDA.
        Assert.Contains("scene: TestGeneration\nscene: PDA\n", Run("type Ann", "enter"));
        Assert.StartsWith("| Ann\n", Run("key Tab", "show"));

        Host.Start(1);
        Assert.False(Host.Run("quit"));
    }

    [Fact]
    public void TheLevelBuriesEachKindUnderACellOfItsOwn()
    {
        Run("type Ann", "enter");
        Assert.Equal(12, Object.FindObjectsOfType<Mine>().Length);
        Assert.Equal(6, Object.FindObjectsOfType<Junk>().Length);
        Assert.Single(Object.FindObjectsOfType<Treasure>());
        var _buried = Object.FindObjectsOfType<MetalObject>().Select(_metal => _metal.transform.position).ToArray();
        Assert.All(_buried, _position => Assert.Equal(-1.5f, _position.y));
        // Halving and rounding gives each position's 2-unit cell, for example x = 6 gives 3; 19
        // distinct cells means no two of the 12 + 6 + 1 objects share one.
        Assert.Equal(19, _buried.Select(_position => (Math.Round(_position.x / 2), Math.Round(_position.z / 2))).Distinct().Count());

        // A 1 by 1 map has one cell, so once the mine fills it the junk cannot be planted and the
        // mine stays.
        var _full = new MapGenerator.MapData(1, 1);
        _full.PlantAmount(MapGenerator.FieldType.Mine, 1);
        Assert.Contains("warning: Plant amount failed", Capture(() => _full.PlantAmount(MapGenerator.FieldType.Junk, 1)));
        Assert.Equal(MapGenerator.FieldType.Mine, _full.GetFieldAt(0, 0));
    }

    [Fact]
    public void TheCameraAndTheDetectorFollowThePlayer()
    {
        Run("type Ann", "enter", "walk -6 -3");
        var _player = Player.transform.position;
        Assert.Equal(new Vector3(-6, 0.5f, -3), _player);
        Assert.Equal(_player + new Vector3(0, 12, -9), Camera.main.transform.position);
        Assert.Equal(_player, Object.FindObjectOfType<MetalDetector>().transform.position);
    }

    [Fact]
    public void TheDetectorBeepsFasterNearMetalAndNotWithoutIt()
    {
        var _mine = EnterWithOnly<Mine>();
        Assert.Equal(0, Beeps("wait 4"));
        StandBy(_mine, 5.5f, 0);
        // The same 6 seconds at 5.5 units and then at 1.6 units must give more beeps when closer.
        var _far = Beeps("wait 6");
        StandBy(_mine, 1.6f, 0);
        Assert.True(Beeps("wait 6") > _far);

        Object.Destroy(_mine.gameObject);
        // A frame has to pass after the destroy before the detector stops finding the mine.
        Run("wait 1");
        Assert.Equal(0, Beeps("wait 4"));
    }

    [Fact]
    public void AMineHurtsByDistanceAfterItsDelayUnlessThePlayerLeaves()
    {
        var _mine = EnterWithOnly<Mine>();
        var _played = Capture(() =>
        {
            StandBy(_mine, 1, 0);
            Run("wait 0.5");
            Player.transform.position = new Vector3(-10, 0.5f, -10);
            Run("wait 0.5");
            StandBy(_mine, 1, 0);
            Run("wait 0.5");
            Player.transform.position = new Vector3(-10, 0.5f, -10);
            Run("wait 1");
        });
        // Stepping on twice gives one click, and the explosion comes while the player is away, so
        // health stays 100.
        Assert.Single(Regex.Matches(_played, "sound: mine click"));
        Assert.Contains("sound: explosion", _played);
        Assert.Equal(100, Player.GetComponent<Health>().Value);

        Host.Start(1);
        _mine = EnterWithOnly<Mine>();
        StandBy(_mine, 1, 0);
        Run("wait 1.8");
        Assert.Equal(100, Player.GetComponent<Health>().Value);
        Run("wait 0.4");
        // Damage is expected as 120 times (1 - distance / 4); the offset (1, 2, 0) gives distance
        // √5 ≈ 2.236, so health ≈ 100 - 52.9 = 47.1.
        Assert.Equal(100 - 120 * (1 - Math.Sqrt(5) / 4), Player.GetComponent<Health>().Value, 3);
        Assert.NotNull(Object.FindObjectOfType<DestroyAfterDelay>());
        Run("wait 1");
        Assert.Null(Object.FindObjectOfType<DestroyAfterDelay>());
    }

    [Fact]
    public void JunkPaysItsRewardAndGoesWhenItsAnimationEnds()
    {
        var _junk = EnterWithOnly<Junk>();
        StandBy(_junk, 0, 0);
        // 0.1 seconds is enough to pick the junk up, run its one-frame animation and destroy it.
        var _played = Run("wait 0.1", "key Tab", "show");
        Assert.Contains("Pickup\nDestroy\n", _played);
        Assert.Contains("| Money: 20\n", _played);
        Assert.DoesNotContain("error", _played);
        // Expects UnityEngine.Object's == to report a destroyed object as null.
        Assert.True(_junk == null);
    }

    [Fact]
    public void TheTreasureWinsAndTheMenuLoadsAfterItsDelay()
    {
        var _wins = 0;
        // OnGameWon is static, so it is set before entering and counts a second touch of the
        // treasure only if it fires again.
        Treasure.OnGameWon = () => _wins++;
        var _treasure = EnterWithOnly<Treasure>();
        StandBy(_treasure, 0, 0);
        Run("wait 0.5");
        Player.transform.position = new Vector3(-10, 0.5f, -10);
        Run("wait 0.1");
        StandBy(_treasure, 0, 0);
        Assert.DoesNotContain("scene: Menu", Run("wait 1.9"));
        Assert.Equal(1, _wins);
        Assert.Contains("scene: Menu", Run("wait 1"));
        Assert.Null(Player);
        Assert.Contains("scene: PDA\n| Bob\n", Run("type Bob", "enter", "key Tab", "show"));
    }

    [Fact]
    public void BeaconsSnapToTheGridUseTheInventoryAndNotThroughTheOpenPDA()
    {
        Run("type Ann", "enter");
        // None of these clicks places a beacon: the first is made with the PDA open, and the next
        // comes from the far corner at the top edge of the screen.
        Assert.DoesNotContain("beacon at", Run("key Tab", "click 400 300", "key Tab", "walk -18 -18", "click 400 0", "walk -10 -10"));
        var _placed = Run("click 400 300", "click 360 300", "click 400 300");
        // A click 40 pixels left of centre lands one cell over, at -12 instead of -9; the third
        // click places nothing because both starting beacons are used up.
        Assert.Equal("beacon at (-9.00, 0.00, -9.00)\nbeacon at (-12.00, 0.00, -9.00)\n", _placed);
        Assert.Empty(Player.inventory.Container);
    }

    [Fact]
    public void ThePDAShowsTheCurrentStatsAndInventory()
    {
        Run("type Ann", "enter", "click 400 300");
        Assert.Equal("| Ann\n| Health: 100\n| Money: 0\n| Beacon\n| 1\n| Buy Beacon for 10\n| Buy Flag for 5\n", Run("key Tab", "show"));
        Player.GetComponent<Health>().Hit(10);
        Assert.Contains("| Health: 90\n", Run("show"));
        // A second Tab closes the PDA, after which show prints nothing.
        Assert.Equal("", Run("key Tab", "show"));

        Player.inventory.Container[0].item.stackable = false;
        // A non-stackable item shows an empty count line.
        Assert.Contains("| Beacon\n| \n", Run("key Tab", "show"));
    }

    [Fact]
    public void TheShopSellsWhenTheMoneySufficesOnly()
    {
        Run("type Ann", "enter", "key Tab");
        Player.Money = 12;
        // A beacon costs 10, so 12 leaves 2 and the two starting beacons become 3; the second buy
        // fails because 2 is less than 10.
        Run("buy 0");
        Assert.Equal(2, Player.Money);
        Assert.Equal(3, Player.inventory.Container.Single().count);
        Run("buy 0");
        Assert.Equal(2, Player.Money);
        Assert.Equal(3, Player.inventory.Container.Single().count);
    }

    [Fact]
    public void InventoryStacksOnlyStackableItems()
    {
        var _inventory = ScriptableObject.CreateInstance<InventoryObject>();
        var _flag = ScriptableObject.CreateInstance<FlagObject>();
        _flag.stackable = true;
        var _plain = ScriptableObject.CreateInstance<DefaultObject>();
        _inventory.AddItem(_flag, 1);
        _inventory.AddItem(_plain, 1);
        _inventory.AddItem(_flag, 2);
        _inventory.AddItem(_plain, 1);
        // The flag stacks to 1 + 2 = 3 in one slot, while each non-stackable item takes a slot of
        // its own.
        Assert.Equal(new[] { 3, 1, 1 }, _inventory.Container.Select(_slot => _slot.count));
    }

    [Fact]
    public void GizmosShowTheMapRangeAndEachCell()
    {
        var _drawn = Run("type Ann", "enter", "gizmos");
        Assert.Contains("gizmo: wire cube at (10.00, 0.00, 10.00) size (20.00, 0.00, 20.00)", _drawn);
        // The 20 by 20 range in 2-unit cells gives 10 × 10 = 100 cubes, one for each cell.
        Assert.Equal(100, Regex.Matches(_drawn, "gizmo: cube").Count);
    }
}
