using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the editor's and the player's part on the stand-in engine: makes the assets and prefabs,
/// registers the scenes Menu, TestGeneration and PDA, and plays typed commands, one a line.
/// </summary>
public static class Host
{
    /// <summary>
    /// Masks are built from these as 1 &lt;&lt; layer, so the ground mask is 256 and the player
    /// mask 512.
    /// </summary>
    const int GroundLayer = 8, PlayerLayer = 9;
    /// <summary>
    /// WalkSpeed is in units per second of game time; SecondsAfterCommand is the game time stepped
    /// after every command.
    /// </summary>
    const float WalkSpeed = 4, SecondsAfterCommand = 0.1f;

    /// <summary>
    /// Keyed by the whole command text, such as "enter" or "buy 1". Entries from scenes already
    /// left stay here, and Run rejects them because their label is destroyed or inactive.
    /// </summary>
    static readonly Dictionary<string, (Component label, Action click)> buttons = new Dictionary<string, (Component, Action)>();
    static bool quit;

    /// <summary>
    /// Subscribes once per process; Start clears the flag for each new play, and Run returns its
    /// negation.
    /// </summary>
    static Host() => Application.quitting += () => quit = true;

    public static void Main(string[] args)
    {
        // The optional first argument is an integer seed; without it the random numbers differ
        // from run to run.
        Start(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
        string line;
        // Stops at end of input or as soon as a command leaves the game quit.
        while ((line = Console.ReadLine()) != null && Run(line))
        {
        }
    }

    /// <summary>A new play: fresh assets and prefabs, then the Menu scene.</summary>
    public static void Start(int? seed)
    {
        // Destroys everything left from a previous play, so calling Start again begins from an
        // empty world.
        Engine.Reset();
        quit = false;
        if (seed != null)
            UnityEngine.Random.InitState(seed.Value);

        var beacon = Item<BeaconObject>("Beacon", 10);
        var flag = Item<FlagObject>("Flag", 5);
        var inventory = ScriptableObject.CreateInstance<InventoryObject>();
        // This one inventory asset starts with two beacons and is handed to every player the
        // TestGeneration builder makes, so its contents last across reloads of that scene within a
        // play.
        inventory.AddItem(beacon, 2);
        var ground = (LayerMask)(1 << GroundLayer);
        // Declared here so the scene builders below capture the prefabs made inside the MakeAssets
        // lambda.
        GameObject mine = null, junk = null, treasure = null, beaconPrefab = null, statRow = null, slot = null;
        // Everything made in this lambda is an asset, outside every scene, so scene loads never
        // destroy these prefabs.
        Engine.MakeAssets(() =>
        {
            var explosion = new GameObject("Explosion");
            Add<DestroyAfterDelay>(explosion, "Delay", 1f);
            // The falloff curve rises linearly from 0 at time 0 to 1 at time 1.
            mine = Buried<Mine>("Mine", "VFXExplosion", explosion, "SFXActivate", Clip("mine click"), "SFXExplode", Clip("explosion"),
                "DamageFalloff", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            junk = Buried<Junk>("Junk", "SFXPickUp", Clip("coins"));
            treasure = Buried<Treasure>("Treasure", "SFXPickUp", Clip("fanfare"));
            beaconPrefab = new GameObject("Beacon");
            beaconPrefab.AddComponent<Item>().item = beacon;
            statRow = new GameObject("Stat");
            statRow.AddComponent<Text>();
            slot = new GameObject("Slot");
            slot.AddComponent<Image>();
            Label(slot, "");
            Label(slot, "");
        });

        // Builders run only when a queued load is processed at the end of a frame, and each run
        // overwrites its buttons entries with the new scene's labels.
        SceneManager.Builders["Menu"] = () =>
        {
            Console.WriteLine("scene: Menu");
            var canvas = new GameObject("Canvas");
            Label(canvas, "Metal detector. Type your name:");
            var menu = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
            menu.usernameInput = Child(canvas, "Username").AddComponent<InputField>();
            buttons["enter"] = (Label(canvas, "Enter"), menu.EnterGame);
            buttons["quit"] = (Label(canvas, "Quit"), menu.QuitGame);
        };
        SceneManager.Builders["TestGeneration"] = () =>
        {
            Console.WriteLine("scene: TestGeneration");
            // The box is 60 by 10 by 60 around (9, -5, 9), so its top is at y 0 and it spans -21
            // to 39 in x and z, under the player's start at x -10, z -10.
            var floor = new GameObject("Ground") { layer = GroundLayer };
            floor.transform.position = new Vector3(9, -5, 9);
            floor.AddComponent<BoxCollider>().size = new Vector3(60, 10, 60);
            var player = new GameObject("Player") { layer = PlayerLayer };
            // At y 0.5 with radius 0.5 the player's sphere just touches the ground's top.
            player.transform.position = new Vector3(-10, 0.5f, -10);
            player.AddComponent<PlayerData>().inventory = inventory;
            player.AddComponent<Health>();
            player.AddComponent<SphereCollider>().radius = 0.5f;
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            Add<CameraController>(camera.gameObject, "Target", player.transform, "PositionOffset", new Vector3(0, 12, -9));
            var detector = new GameObject("Detector");
            // The trigger radius equals MaxRange, both 6.
            Set(detector.AddComponent<SphereCollider>(), "radius", 6f, "isTrigger", true);
            Add<MetalDetector>(detector, "MaxRange", 6f, "DetectionCurve", new AnimationCurve(new Keyframe(0, 0.05f), new Keyframe(1, 0.5f)),
                "SFXs", new[] { Clip("beep"), Clip("beep beep") });
            Add<FollowTransform>(detector, "Target", player.transform);
            Add<BeaconManager>(new GameObject("BeaconManager"), "BeaconPrefab", beaconPrefab, "Camera", camera, "ObstacleMask", ground, "GridSize", 3f)
                .OnBeaconSpawned += _beacon => Console.WriteLine($"beacon at {_beacon.transform.position}");
            // Prefabs go in the order mine, junk, treasure; 12 + 6 + 1 = 19 objects are asked for
            // on a 10 by 10 map.
            Add<MapGenerator>(new GameObject("MapGenerator"), "MapWidth", 10, "MapHeight", 10, "Spacing", 2f, "MineAmount", 12, "JunkAmount", 6,
                "TreasureAmount", 1, "Prefabs", new[] { mine, junk, treasure }, "GroundMask", ground, "ShowMapData", true);
            new GameObject("Director").AddComponent<Director>();
        };
        SceneManager.Builders["PDA"] = () =>
        {
            Console.WriteLine("scene: PDA");
            var pda = new GameObject("PDA");
            // Starts hidden. PDAEnable sits on its own active object because an inactive object's
            // scripts get no Update, so from inside the PDA it could never reopen it.
            pda.SetActive(false);
            Add<PDAEnable>(new GameObject("PDAEnable"), "Key", KeyCode.Tab, "PDA", pda);
            var view = pda.AddComponent<PDAInventory>();
            view.playerNameLabel = Label(pda, "");
            view.PlayerStatsGrid = Child(pda, "Stats");
            view.PlayerStatPrefab = statRow;
            view.inventoryGrid = Child(pda, "Inventory");
            view.inventoryItemPrefab = slot;
            // An offer's index is both its shop id and its buy command number, so this array and
            // the loop's buttons keep the same order: "buy 0" is the beacon at 10, "buy 1" the
            // flag at 5.
            var offers = new ItemObject[] { beacon, flag };
            Add<PDAShopManager>(pda, "Items", offers);
            for (int i = 0; i < offers.Length; i++)
            {
                var label = Label(pda, $"Buy {offers[i].name} for {offers[i].value}");
                var offer = label.gameObject.AddComponent<Offer>();
                offer.id = i;
                buttons["buy " + i] = (label, offer.BuySelf);
            }
        };
        // LoadScene only queues the load; the frames stepped next process the queue and build the
        // Menu.
        SceneManager.LoadScene("Menu");
        Frames(SecondsAfterCommand);
    }

    /// <summary>Plays one command, then a tenth of a second. False once the game has quit.</summary>
    public static bool Run(string line)
    {
        line = line.Trim();
        // Everything after the first space: "walk 3 4" gives "3 4", and a one-word line gives an
        // empty rest.
        var rest = line.Contains(' ') ? line.Substring(line.IndexOf(' ') + 1) : "";
        // Words that don't parse become NaN; the invariant culture makes "1.5" parse whatever the
        // system's locale.
        var numbers = rest.Split(' ').Select(_word => float.TryParse(_word, NumberStyles.Float, CultureInfo.InvariantCulture, out var _n) ? _n : float.NaN).ToArray();
        try
        {
            switch (line.Split(' ')[0])
            {
                case "type":
                    Object.FindObjectOfType<InputField>().text = rest;
                    break;
                case "enter":
                case "quit":
                case "buy":
                    // Looks up the whole trimmed line, so "buy  1" with two spaces or an unknown
                    // number throws KeyNotFoundException, which the catch turns into the can't
                    // message.
                    var (label, click) = buttons[line];
                    // A destroyed label converts to false; an inactive one, such as a buy label
                    // while the PDA is closed, counts as no button at all.
                    if (!label || !label.gameObject.activeInHierarchy)
                        throw new KeyNotFoundException();
                    click();
                    break;
                case "walk":
                    // Fewer than two numbers throws IndexOutOfRangeException, caught below.
                    Walk(numbers[0], numbers[1]);
                    break;
                case "click":
                    Input.Click(new Vector3(numbers[0], numbers[1], 0));
                    break;
                case "key":
                    // The rest must be a KeyCode name such as Tab; any other text throws and is
                    // caught.
                    Input.Press(Enum.Parse<KeyCode>(rest));
                    break;
                case "wait":
                    Frames(numbers[0]);
                    break;
                case "show":
                    // Only root objects start the walk, and GetComponentsInChildren goes
                    // depth-first, so each active label prints once, in hierarchy order.
                    foreach (var root in Object.FindObjectsOfType<GameObject>().Where(_go => _go.transform.parent == null))
                        foreach (var c in root.GetComponentsInChildren<Behaviour>())
                            if (c is Text text)
                                Console.WriteLine("| " + text.text);
                            else if (c is InputField field)
                                Console.WriteLine($"| [{field.text}]");
                    break;
                case "gizmos":
                    foreach (var go in Object.FindObjectsOfType<GameObject>())
                        go.SendMessage("OnDrawGizmos");
                    break;
                default:
                    throw new KeyNotFoundException();
            }
        }
        catch (Exception)
        {
            // Failures of the command itself, including exceptions thrown by a clicked handler,
            // end here; the frames below still run.
            Console.WriteLine($"can't '{line}' here");
        }
        Frames(SecondsAfterCommand);
        return !quit;
    }

    /// <summary>The player walks straight there, frame by frame.</summary>
    static void Walk(float x, float z)
    {
        // With no active player FindObjectOfType returns null and .transform throws, which Run
        // reports as can't walk.
        var player = Object.FindObjectOfType<PlayerData>().transform;
        var target = new Vector3(x, player.position.y, z);
        // The Transform compares equal to null once destroyed, which ends the walk if the player
        // is destroyed during a frame.
        while (player != null && Vector3.Distance(player.position, target) > 0)
        {
            var way = target - player.position;
            // Each frame moves WalkSpeed * deltaTime toward the target and snaps onto it once it
            // is that close, so the distance reaches exactly 0 and the loop ends; with NaN
            // coordinates the distance is NaN and no frame is walked.
            player.position = way.magnitude <= WalkSpeed * Time.deltaTime ? target : player.position + way.normalized * WalkSpeed * Time.deltaTime;
            Engine.Step();
        }
        if (player != null)
            Console.WriteLine($"player at {player.position}");
    }

    static void Frames(float seconds)
    {
        // Always at least one frame: if a frame lasted 0.02 seconds, 0.1 seconds would be 5
        // frames, and "wait 0" still steps once.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)); i++)
            Engine.Step();
    }

    /// <summary>An item asset made through its create-asset menu entry, named after the entry's file name.</summary>
    static T Item<T>(string name, int value) where T : ItemObject, new()
    {
        // The cast below reaches Object.name, set from the CreateAssetMenu file name, while
        // item.name is ItemObject's own member, the one the shop labels show.
        var item = ScriptableObject.CreateInstance<T>();
        ((Object)item).name = typeof(T).GetCustomAttribute<CreateAssetMenuAttribute>().fileName;
        item.name = name;
        item.value = value;
        item.stackable = true;
        item.sprite = new Sprite { name = name };
        return item;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>A buried prefab: its script, an Animator, a MetalObject and a collider the player touches.</summary>
    static GameObject Buried<T>(string name, params object[] fields) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        // The Animator is added while this array is built, so before T, and both values join the
        // caller's name and value pairs.
        Add<T>(go, fields.Concat(new object[] { "PlayerMask", (LayerMask)(1 << PlayerLayer), "Animator", go.AddComponent<Animator>() }).ToArray());
        // Skipped when a component already on the object is a MetalObject, since GetComponent then
        // finds it.
        if (go.GetComponent<MetalObject>() == null)
            go.AddComponent<MetalObject>();
        go.AddComponent<SphereCollider>().radius = 2;
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static Text Label(GameObject parent, string text)
    {
        // The label's object is named after its text, so empty labels have empty names.
        var label = Child(parent, text).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static T Add<T>(GameObject go, params object[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

    /// <summary>Gives fields their values by name, as the inspector would.</summary>
    static T Set<T>(T target, params object[] fields)
    {
        // Fields come in name and value pairs. Each name is looked up on the runtime type and
        // every base type, so private fields declared in a base class are reached; a name no type
        // declares is skipped silently, and a value of the wrong type makes SetValue throw.
        for (int i = 0; i < fields.Length; i += 2)
            for (var t = target.GetType(); t != null; t = t.BaseType)
                t.GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)?.SetValue(target, fields[i + 1]);
        return target;
    }
}
