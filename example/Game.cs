// Does the Unity host's part. It builds the scenes out of the scripts of src/, loads
// "Main menu", then takes one command a line and prints one line of what the screen shows.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Layer numbers: floor, walls, the block, the post, the hammer head and the platform go on
    /// Ground, and the player's body goes on PlayerLayer. Scripts get masks built as 1 &lt;&lt;
    /// layer, e.g. 1 &lt;&lt; 8 = 256 for groundLayer.
    /// </summary>
    const int Ground = 8, PlayerLayer = 9;
    const string Help = "commands: up, down, left, right, space, wait SECONDS, level N, menu, exit, tutorial, return";
    static GameObject tutorialImage;
    static bool quit;

    public static void Main()
    {
        // The scenes must be registered before LoadScene, which otherwise logs an error and leaves
        // the scene unchanged.
        Register();
        // Whatever raises Application.quitting, such as the exit button, sets quit, which stops
        // both the input loop and a frame loop already running in Run.
        Application.quitting += () => quit = true;
        SceneManager.LoadScene("Main menu");
        // One frame (0.02 / 0.02) lets the menu's scripts wake and start, and prints the first
        // screen before any input is read.
        Console.WriteLine(Run("wait 0.02"));
        for (string line; !quit && (line = Console.ReadLine()) != null;)
            Console.WriteLine(Run(line));
    }

    public static void Register()
    {
        SceneManager.Register("Main menu", MainMenu);
        SceneManager.Register("Scene_01", Level);
    }

    // Does one command as a player would; returns what the screen then shows.
    public static string Run(string command)
    {
        // The two spaces make Split give at least three words, so words[1] always exists: "" gives
        // three empty strings, and "wait 2" gives wait, 2 and two empties. A doubled space between
        // verb and argument leaves arg empty.
        string[] words = (command.Trim() + "  ").Split(' ');
        string verb = words[0], arg = words[1];
        var ui = Object.FindObjectOfType<UI_Manager>();
        // No UI_Manager means the menu, since only Level adds one. lost means the lose canvas is
        // showing and ended means either canvas is showing; these decide which buttons a command
        // may press.
        bool inMenu = ui == null, lost = ui?.Lose_canva.activeSelf == true, ended = lost || ui?.Win_canva.activeSelf == true;
        var buttons = Object.FindObjectOfType<ButtonUIController>();
        // Frames to run after the command: 1 for a button, 15 (0.3 s at the 0.02 s step) after a
        // key, and round(seconds / 0.02) for wait. For example, wait 2 gives 100 frames, and wait
        // 0.01 gives Math.Round(0.5) = 0, so no frame runs.
        int frames = 1;
        // "up" becomes "upArrow", parsed ignoring case to UpArrow, and only with no argument. A
        // button verb whose button is not on screen, with an argument of the right shape (a number
        // for level, none otherwise), gets the "no ... button" reply, e.g. return in the menu.
        // Anything else gets Help. Neither reply runs a frame.
        if (Enum.TryParse(verb == "space" ? "Space" : verb + "Arrow", true, out KeyCode key) && arg == "")
        {
            Input.Press(key);
            frames = 15;
        }
        else if (verb == "wait" && float.TryParse(arg, out float seconds))
            frames = (int)Math.Round(seconds / Time.deltaTime);
        else if (verb == "level" && int.TryParse(arg, out int level) && inMenu)
            buttons.LoadGameLevel(level);
        else if (verb == "menu" && ended)
            buttons.LoadGameMainMenu();
        else if (verb == "exit" && inMenu)
            buttons.ExitGame();
        else if (verb == "tutorial" && inMenu)
            Object.FindObjectOfType<ButtonTutorialController>().ButtonTutorial();
        else if (verb == "return" && lost)
            ui.Return();
        else
            return "level menu exit tutorial return".Split(' ').Contains(verb) && (verb == "level" ? int.TryParse(arg, out _) : arg == "") ? "no " + verb + " button on the screen now" : Help;
        // Frames still run after a button loads a scene, so the new scene's Awake and Start happen
        // before Screen reads it.
        for (int i = 0; i < frames && !quit; i++)
            Engine.Frame();
        return Screen();
    }

    static string Screen()
    {
        string scene = SceneManager.GetActiveScene().name;
        var ui = Object.FindObjectOfType<UI_Manager>();
        // The menu has no UI_Manager, so only the tutorial image that MainMenu made is reported.
        if (ui == null)
            return scene + " | tutorial " + Shown(tutorialImage);
        string Where<T>(string label) where T : Component => label + " " + Object.FindObjectOfType<T>().transform.position;
        // The swing is the angle of hammer_02's local rotation from identity, printed in whole
        // degrees.
        var hammer = Object.FindObjectOfType<HammerController>().hammer_02.transform;
        // Only active bullets are listed, because FindObjectsOfType skips inactive objects, so
        // bullets back in the pool drop out of the line.
        return string.Join(" | ", scene, Where<Player>("player"), ui.Coin_text.text, ui.Feed_text.text,
            "lose canvas " + Shown(ui.Lose_canva), "win canvas " + Shown(ui.Win_canva), Where<CameraController>("camera"),
            Where<EnemyFollow>("enemy"), Where<PedestalController>("platform"), $"hammer {Quaternion.Angle(hammer.localRotation, Quaternion.identity):0} deg",
            "bullets" + string.Concat(Object.FindObjectsOfType<BulletController>().Select(b => " " + b.transform.position)));
    }

    static string Shown(GameObject canvas) => canvas.activeSelf ? "shown" : "hidden";

    static void MainMenu()
    {
        new GameObject("Canvas").AddComponent<ButtonUIController>();
        tutorialImage = new GameObject("Tutorial image");
        // The image goes into the button's private field by reflection. The static field lets
        // Screen report the image later.
        Set(new GameObject("Tutorial button").AddComponent<ButtonTutorialController>(), "tutorialImage", tutorialImage);
    }

    // Tiles at x 0..7, z -3..3 with tops at y 0 (Up is +x, Left is +z); the edge is below x 0.
    static void Level()
    {
        // i runs over 56 tiles: x = i / 7 gives 0..7 and z = i % 7 - 3 gives -3..3. i = 44 is
        // skipped, which is x 6, z 44 % 7 - 3 = -1, the hole the platform fills. Each tile is
        // centred at y -0.5, so its top is at 0.
        for (int i = 0; i < 56; i++)
            if (i != 44)
                Box("Floor", i / 7, -0.5f, i % 7 - 3, 1, Ground);
        // A 0.3-wide post on tile (0, -1), whose box runs from y 0.35 to 0.65.
        Box("Post", 0, 0.5f, -1, 0.3f, Ground);
        // Widening along x turns the cube into a wall from x -0.5 to 2.5 at z 1.5..2.5, covering
        // tiles x 0..2 at z 2.
        Box("Wall", 1, 0.5f, 2, 1, Ground).size = new Vector3(3, 1, 1);
        // A one-tile block at (2, 0): its box spans y 0..1, so standing on it puts the feet at y
        // 1.
        Box("Block", 2, 0.5f, 0, 1, Ground);

        // The player's transform is at its feet. The box is then raised by 0.5 to span y 0..1 and
        // narrowed to 0.8, so it stays 0.1 inside its tile on each side.
        var body = Box("Player", 0, 0, 0, 1, PlayerLayer);
        (body.center, body.size) = (new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 0.8f));
        // The Rigidbody gives gravity, and Physics.Simulate pushes the body out of the boxes it
        // overlaps.
        body.gameObject.AddComponent<Rigidbody>();
        var player = body.gameObject.AddComponent<Player>();
        // The probes are children, so they move with the body: ground at the feet, head at 1.1,
        // and the four side probes 0.6 out at mid height.
        Set(player, "groundLayer", (LayerMask)(1 << Ground), "groundCheck", Child(body, 0, 0, 0), "headCheck", Child(body, 0, 1.1f, 0),
            "frontCheck", Child(body, 0, 0.5f, 0.6f), "backCheck", Child(body, 0, 0.5f, -0.6f),
            "leftCheck", Child(body, -0.6f, 0.5f, 0), "rightCheck", Child(body, 0.6f, 0.5f, 0));
        player.metarig_Player = Child(body, 0, 0, 0);
        // Each sound field gets its own AudioSource, so each one's isPlaying can be checked apart.
        foreach (string sound in new[] { "sound_Bit", "sound_Level", "sound_End", "sound_Coin", "sound_Victory" })
            Set(player, sound, body.gameObject.AddComponent<AudioSource>());
        player.sound_Victory.clip = new AudioClip();
        player.amin = body.gameObject.AddComponent<Animator>();

        // Three trigger coins at (1, 0, -1), (1, 0, -2) and (1, 0, -3), on layer 0.
        for (int z = -1; z >= -3; z--)
        {
            var coin = Box("Coin", 1, 0, z, 0.5f, 0);
            (coin.center, coin.isTrigger) = (new Vector3(0, 0.5f, 0), true);
            Set(coin.gameObject.AddComponent<CoinController>(), "rotateVector", new Vector3(0, 90, 0));
        }

        // The camera starts 6 back along x and 7 up from the player at the origin.
        var camera = new GameObject("Camera").AddComponent<CameraController>();
        (camera.transform.position, camera.Player) = (new Vector3(-6, 7, 0), body.transform);

        // The enemy box is built at (7, 0, -3), but startPosition below is (7, 0, 3).
        var enemy = Box("Enemy", 7, 0, -3, 0.8f, 0);
        enemy.center = new(0, 0.5f, 0);
        // At speed 0.3 the agent moves 0.3 × 0.02 = 0.006 per frame, so 0.6 in 2 s.
        enemy.gameObject.AddComponent<NavMeshAgent>().speed = 0.3f;
        var follow = enemy.gameObject.AddComponent<EnemyFollow>();
        (follow.player, follow.tongue) = (body.transform, Child(enemy, 0, 0.5f, 0.5f).gameObject);
        Set(follow, "rotateVector", new Vector3(0, 0, 90), "startPosition", new Vector3(7, 0, 3));

        var gate = new GameObject("Gate").AddComponent<GateController>();
        gate.transform.position = new Vector3(2, 0, 1);
        // The gate sits on tile (2, 1), with its probe 0.5 up; destination_point is (6, 0, 0).
        Set(gate, "playerLayer", (LayerMask)(1 << PlayerLayer), "gateCheck", Child(gate, 0, 0.5f, 0), "destination_point", new Vector3(6, 0, 0));

        var bullet = Box("Bullet", 0, 0, 0, 0.2f, 0).gameObject;
        bullet.AddComponent<Rigidbody>().useGravity = false;
        bullet.AddComponent<BulletController>();
        // The bullet is the prefab: inactive, so nothing finds or updates it, and the pool copies
        // it.
        bullet.SetActive(false);
        var gun = Box("Gun", 5, 0.5f, 4, 1, 0).gameObject.AddComponent<GunController>();
        // Turned 180 degrees about y, the gun faces -z. Its muzzle child at local (0, 0, 0.7) ends
        // up at world (5, 0.5, 3.3), just past the floor's edge at z 3.5.
        gun.transform.rotation = Quaternion.Euler(0, 180, 0);
        (gun.pointGun, gun.bulletPool) = (Child(gun, 0, 0, 0.7f), new GameObject("Pool").AddComponent<ObjectPool>());
        gun.bulletPool.bulletPrefab = bullet;
        Set(gun, "playerLayer", (LayerMask)(1 << PlayerLayer));

        var hammer = new GameObject("Hammer").AddComponent<HammerController>();
        hammer.transform.position = new Vector3(1, 3.3f, 1);
        hammer.hammer_02 = Child(hammer, 0, 0, 0).gameObject;
        // SetParent keeps world positions, so the head hangs 2 below the pivot at (1, 3.3, 1).
        // Turning hammer_02 swings the head about the pivot.
        Box("Hammer head", 1, 1.3f, 1, 0.5f, Ground).transform.SetParent(hammer.hammer_02.transform);

        var platform = Box("Platform", 6, -0.5f, -1, 1, Ground).gameObject.AddComponent<PedestalController>();
        platform.Player = body.transform;
        // The platform rises from y -0.5, level with the floor, to 1.5, so its top goes from 0 to
        // 2.
        Set(platform, "startRange", new Vector3(6, -0.5f, -1), "endRange", new Vector3(6, 1.5f, -1));

        // The level's canvas also carries a ButtonUIController, so the menu and return commands
        // work in the level.
        var ui = new GameObject("Canvas").AddComponent<UI_Manager>();
        ui.gameObject.AddComponent<ButtonUIController>();
        (ui.Win_canva, ui.Lose_canva) = (new GameObject("Win canvas"), new GameObject("Lose canvas"));
        ui.Coin_text = ui.gameObject.AddComponent<TextMeshProUGUI>();
        ui.Feed_text = new GameObject("Feed").AddComponent<TextMeshProUGUI>();
    }

    // A box tagged with its name.
    static BoxCollider Box(string name, float x, float y, float z, float size, int layer)
    {
        // The tag is the name, and the layer is the one given.
        var box = new GameObject(name) { layer = layer, tag = name }.AddComponent<BoxCollider>();
        (box.transform.position, box.size) = (new Vector3(x, y, z), new Vector3(size, size, size));
        return box;
    }

    static Transform Child(Component parent, float x, float y, float z)
    {
        var child = new GameObject().transform;
        child.SetParent(parent.transform);
        child.localPosition = new Vector3(x, y, z);
        return child;
    }

    // Sets fields by name, private [SerializeField] ones too, as Unity's scene loader does.
    static void Set(object target, params object[] namesAndValues)
    {
        // Arguments come in name, value pairs. A name that matches no field makes GetField return
        // null, so SetValue throws.
        for (int i = 0; i < namesAndValues.Length; i += 2)
            target.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, namesAndValues[i + 1]);
    }
}
