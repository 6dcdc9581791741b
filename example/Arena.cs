using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game's scripts: builds the scene as the engine's inspector would,
/// feeds typed input and runs the frames.
/// </summary>
public class Arena
{
    /// <summary>
    /// Shared z of the ship, sliders, move points and walls; Overlaps needs boxes to meet on all
    /// three axes, so bodies on this plane meet the 0.2-deep walls in z.
    /// </summary>
    public const float PlayPlane = -0.539f;

    public GameManager gameManager;
    public GameObject[] stateObjects;
    public Transform cameraRot;
    public ScreenShake screenShake;
    public UIButton[] menuButtons;
    public Player player;
    public int frame;

    /// <summary>
    /// Builds a new scene: the menu root shown, the game root hidden, the camera rig at the
    /// menu's yaw of 90.
    /// </summary>
    public Arena()
    {
        // Must come first: each new GameObject adds itself to Host.scene, so clearing later would
        // drop objects made here. It also cuts the layer list back to its first entry, so the
        // three names added next follow it.
        Host.Clear();
        // Forgets held axes and buttons, so GetPlayer(0) in Command hands back a fresh player.
        Rewired.ReInput.players.Clear();
        LayerMask.layers.AddRange(new[] { "Player", "Enemy", "Bullet" });
        // Runs after the layers are added, since prefabs take their layers by name; Resources.Add
        // takes each prefab tree out of Host.scene, so prefabs get no messages and are not found.
        RegisterPrefabs();

        cameraRot = Make("CameraRig", null, Vector3.zero).transform;
        // Screen reads this back: Euler(0, 90, 0) turns forward (0, 0, 1) into (1, 0, 0), and
        // Atan2(1, 0) gives 90.
        cameraRot.localEulerAngles = new Vector3(0, 90, 0);
        var camMainRotate = Make("CameraTilt", cameraRot, Vector3.zero).transform;
        screenShake = Make("Camera", camMainRotate, Vector3.zero).AddComponent<ScreenShake>();

        var menuRoot = Make("Menu", null, Vector3.zero);
        var gameRoot = Make("Game", null, Vector3.zero);
        // Hidden before any frame: Step wakes only active roots, so the game's scripts get no
        // Awake or Update until something activates this root.
        gameRoot.SetActive(false);
        // Index 0 is the menu and 1 the game; Screen chooses what to print by these indexes, and
        // GameManager gets this same array.
        stateObjects = new[] { menuRoot, gameRoot };
        gameManager = Make("GameManager", null, Vector3.zero).AddComponent<GameManager>();
        gameManager.cameraRot = cameraRot;
        gameManager.stateObjects = stateObjects;
        gameManager.bestScore = Make("Best", menuRoot.transform, Vector3.zero).AddComponent<TextMesh>();

        var menu = menuRoot.AddComponent<UIMenu>();
        var menuSfx = menuRoot.AddComponent<AudioSource>();
        // Select's index gives PLAY buttonID 0 and QUIT buttonID 1; both buttons share one menu
        // and one AudioSource.
        menuButtons = new[] { "PLAY", "QUIT" }.Select((entry, id) =>
        {
            var entryObject = Make(entry, menuRoot.transform, Vector3.zero);
            entryObject.AddComponent<TextMesh>().text = entry;
            var button = entryObject.AddComponent<UIButton>();
            button.buttonID = id;
            button.menuBase = menu;
            button.audioSfx = menuSfx;
            return button;
        }).ToArray();
        // Only PLAY starts selected; down from PLAY and up from QUIT link the pair, and the other
        // two links stay null.
        menuButtons[0].isSelected = true;
        menuButtons[0].downButton = menuButtons[1];
        menuButtons[1].upButton = menuButtons[0];

        BuildGame(gameRoot.transform, camMainRotate);
    }

    /// <summary>
    /// The ship, its HUD, the pools and the arena's walls.
    /// </summary>
    private void BuildGame(Transform gameRoot, Transform camMainRotate)
    {
        // The game root sits at the origin, unrotated and unscaled, so this world position is also
        // the ship's local one.
        var ship = Make("Player", gameRoot, new Vector3(0, -0.2f, PlayPlane));
        ship.layer = LayerMask.NameToLayer("Player");
        ship.transform.localScale = new Vector3(0.06f, 0.06f, 0.06f);
        // Forward along +y with up leaning to +z: Cross gives right as -x and up as +z, so the
        // shoot points below, turned about that up, fan out in the x-y plane.
        ship.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.forward);
        ship.AddComponent<Rigidbody>();
        // A solid collider on a rigidbody: Simulate moves the ship by its velocity and takes back
        // any axis step that would overlap a wall.
        ship.AddComponent<Collider>();
        ship.AddComponent<MeshRenderer>().material = new Material("Ship");
        var sounds = ship.AddComponent<AudioSource>();
        player = ship.AddComponent<Player>();
        player.moveSpeed = 0.5f;
        player.screenShake = screenShake;
        player.camMainRotate = camMainRotate;
        player.fireSfx = sounds;
        // A second AudioSource, so hit and fire sounds keep separate play counts.
        player.hitSfx = ship.AddComponent<AudioSource>();
        player.playerTextures = Enumerable.Range(0, 4).Select(i => new Texture("Ship" + i)).ToArray();
        player.shootTransforms = new[] { 0, -10, 10, -25, 25 }.Select(yaw =>
        {
            // Parented first, then placed at the ship's own position, so each point's local
            // position comes out zero and only its yaw differs.
            var point = Make("ShootPoint", ship.transform, ship.transform.position).transform;
            point.localEulerAngles = new Vector3(0, yaw, 0);
            return point;
        }).ToArray();
        player.startSlider = Make("SliderStart", gameRoot, new Vector3(-0.4f, 0.48f, PlayPlane)).transform;
        player.endSlider = Make("SliderEnd", gameRoot, new Vector3(0.4f, 0.48f, PlayPlane)).transform;
        player.sliderObject = Make("Slider", gameRoot, Vector3.zero).transform;
        player.healthSliderMarkers = Enumerable.Range(0, 4).Select(_ => Make("Marker", gameRoot, Vector3.zero).transform).ToArray();
        player.healthText = Make("Health", gameRoot, Vector3.zero).AddComponent<TextMesh>();
        player.scoreText = Make("Score", gameRoot, Vector3.zero).AddComponent<TextMesh>();

        Make("Bullets", gameRoot, Vector3.zero).AddComponent<BulletManager>();
        var spawnerObject = Make("Enemies", gameRoot, Vector3.zero);
        var spawner = spawnerObject.AddComponent<EnemySpawner>();
        spawner.movePoints = new[] { (-0.3f, -0.3f), (-0.3f, 0.3f), (0.3f, 0.3f), (0.3f, -0.3f) }
            .Select(p => Make("MovePoint", spawnerObject.transform, new Vector3(p.Item1, p.Item2, PlayPlane)).transform).ToArray();
        // The same array serves as spawn points, so both fields hold one set of transforms.
        spawner.spawnPoints = spawner.movePoints;
        spawner.hitSfx = spawnerObject.AddComponent<AudioSource>();
        spawner.deadSfx = spawnerObject.AddComponent<AudioSource>();

        // Walls 0.1 thick whose inner faces stand at +-0.44.
        foreach(var (x, y) in new[] { (-1, 0), (1, 0), (0, -1), (0, 1) })
        {
            var wall = Make("Wall", gameRoot, new Vector3(x * 0.49f, y * 0.49f, PlayPlane));
            // Along its side each wall is 1.08 long, from -0.54 to 0.54, reaching the outer
            // corners of the crossing walls (0.49 + 0.05).
            wall.transform.localScale = new Vector3(x == 0 ? 1.08f : 0.1f, y == 0 ? 1.08f : 0.1f, 0.2f);
            // No rigidbody, so Simulate treats each as a wall: the ship's 0.06 box is stopped once
            // its centre comes within 0.08 of a wall's centre, which keeps x and y between -0.41
            // and 0.41.
            wall.AddComponent<Collider>();
        }
    }

    /// <summary>
    /// Bullet, Enemy and DeathParticle, with blank materials and colours.
    /// </summary>
    private static void RegisterPrefabs()
    {
        var bullet = Make("Bullet", null, Vector3.zero);
        bullet.layer = LayerMask.NameToLayer("Bullet");
        bullet.AddComponent<Bullet>().bulletMaterials = new[] { new Material("PlayerBullet"), new Material("EnemyBullet") };
        bullet.AddComponent<Rigidbody>();
        // A trigger: Simulate sends OnTriggerEnter rather than OnCollisionEnter for its pairs and
        // never holds it back at walls.
        bullet.AddComponent<Collider>().isTrigger = true;
        Make("Sprite", bullet.transform, Vector3.zero).AddComponent<MeshRenderer>();
        Resources.Add("Bullet", bullet);

        var enemyObject = Make("Enemy", null, Vector3.zero);
        enemyObject.layer = LayerMask.NameToLayer("Enemy");
        var enemy = enemyObject.AddComponent<Enemy>();
        enemy.enemyMaterials = new[] { "Small", "SmallFast", "Medium", "Large" }.Select(n => new Material(n)).ToArray();
        enemy.enemyColours = new[] { new Color(0, 1, 1), new Color(1, 0.5f, 0), new Color(1, 0, 1), new Color(1, 0, 0) };
        enemyObject.AddComponent<Rigidbody>();
        enemyObject.AddComponent<Collider>();
        enemy.enemySprite = Make("Sprite", enemyObject.transform, Vector3.zero).AddComponent<MeshRenderer>();
        Make("Trail", enemyObject.transform, Vector3.zero).AddComponent<TrailRenderer>();
        Resources.Add("Enemy", enemyObject);

        var particle = Make("DeathParticle", null, Vector3.zero);
        particle.AddComponent<ParticleSystem>();
        particle.AddComponent<DisableInTime>();
        Resources.Add("DeathParticle", particle);
    }

    /// <summary>
    /// Sets the parent before the position, so the given position is in world space and becomes
    /// local under a parent.
    /// </summary>
    private static GameObject Make(string name, Transform parent, Vector3 position)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.position = position;
        return made;
    }

    /// <summary>
    /// Carries out one typed command and gives what to print.
    /// </summary>
    public string Command(string line)
    {
        // Splits on spaces, dropping empty runs: "axis Move Horizontal 0.5" gives name "Move
        // Horizontal" from the middle words and value 0.5 from the last.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var name = string.Join(" ", words.Skip(1).SkipLast(1));
        // The last word as an invariant-culture float, or NaN when there is only one word or it is
        // not a number; "key W" gives NaN and an empty name.
        var value = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN;
        var rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);
        // A blank line gives null here and prints nothing.
        switch(words.FirstOrDefault())
        {
            // Only these six key names; any other name, like any command whose guard fails, falls
            // to the default.
            case "key" when words.Length == 2 && new[] { "W", "A", "S", "D", "Space", "Fire1" }.Contains(words[1]):
                Input.Press(words[1]);
                return null;
            case "mouse" when words.Length == 2 && !float.IsNaN(value):
                Input.mouseHeld = value != 0;
                return null;
            case "axis" when name.Length > 0 && !float.IsNaN(value):
                rewiredPlayer.SetAxis(name, value);
                return null;
            case "button" when name.Length > 0 && !float.IsNaN(value):
                rewiredPlayer.SetButton(name, value != 0);
                return null;
            // A zero or negative count steps nothing but still prints the screen.
            case "run" when words.Length == 2 && int.TryParse(words[1], out var frames):
                Run(frames);
                return Screen();
            case null:
                return null;
            default:
                return "unknown command: " + line;
        }
    }

    /// <summary>
    /// Runs frames of 1/60 s, stopping when the game quits.
    /// </summary>
    public void Run(int frames)
    {
        // Quit is checked before each step, so a step that quits is still counted: run 100 with
        // quit during the 30th step adds 30.
        for(int i = 0; i < frames && !Application.quitCalled; i++)
        {
            Host.Step(1.0f / 60.0f);
            frame++;
        }
    }

    /// <summary>
    /// What the screen shows.
    /// </summary>
    public string Screen()
    {
        // When neither root is active, the state prints as turning.
        var shown = stateObjects.FirstOrDefault(o => o.activeSelf);
        var look = cameraRot.forward;
        // Yaw in degrees from +z towards +x, moved into 0 to 360: forward (-1, 0, 0) gives -90 +
        // 360 = 270.
        var yaw = (Math.Atan2(look.x, look.z) * 180 / Math.PI + 360) % 360;
        var text = $"frame {frame}: {shown?.name ?? "turning"}, yaw {yaw:0}, {gameManager.bestScore.text}";
        if(shown == stateObjects[0])
        {
            // Marks with "> " the button whose text colour is exactly (0.7215, 1, 0) with alpha 1;
            // Color compares every part exactly.
            text += "\n  " + string.Join("  ", menuButtons.Select(b => b.GetComponent<TextMesh>())
                .Select(t => (t.color == new Color(0.7215f, 1, 0) ? "> " : "  ") + t.text));
        }
        if(shown == stateObjects[1])
        {
            // The score's newline becomes " combo " so it stays on one line; FindObjectsOfType
            // counts only objects active in the scene, which leaves out inactive pooled ones and
            // prefabs.
            text += $"\n  score {player.scoreText.text.Replace("\n", " combo ")}, health {player.healthText.text}, "
                    + $"ship {player.transform.position}, enemies {UnityEngine.Object.FindObjectsOfType<Enemy>().Length}, "
                    + $"bullets {UnityEngine.Object.FindObjectsOfType<Bullet>().Length}";
        }
        return text;
    }
}
