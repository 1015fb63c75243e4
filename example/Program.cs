// The start: plays the Unity player's part. It builds the two scenes in code with just the objects
// and names that the scripts look up, registers the prefabs, loads scene 0 (or the scene given as
// the one argument: scene 1 alone is Unity's dev mode) and runs frames from typed commands.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main fills Engine's scene and prefab tables before the first load, since the scene builders
/// below read the prefab fields; then each input line is one command: wait, mouse, send, show,
/// where, or a key name with an optional frame count.
/// </summary>
static class Program
{
    // Six 90-second tracks, one for each of AudioController's slots.
    static readonly AudioClip[] tracks = Enumerable.Range(0, 6).Select(i => AudioClip.Create("track" + i, 90 * 44100, 2, 44100, false)).ToArray();
    /// <summary>
    /// Set once in Main before any scene loads; Level and MainMenu hand them to the scripts that
    /// instantiate them.
    /// </summary>
    static GameObject bulletPrefab, saplingPrefab, productPrefab;

    static void Main(string[] args)
    {
        Engine.scenes[0] = MainMenu;
        Engine.scenes[1] = Level;
        // The crow alone is registered by name in Engine.prefabs; the other three are held in
        // fields and given straight to their spawners.
        Engine.prefabs["Crow"] = Engine.Prefab(Crow);
        bulletPrefab = Engine.Prefab(() => Body(Sphere(Make("Bullet"), 0.1f).gameObject, false));
        // Bullet is added after Prefab has returned, onto the same prefab object.
        bulletPrefab.AddComponent<Bullet>();
        saplingPrefab = Engine.Prefab(() => Make("Sapling"));
        // A 0.5 box that is not a trigger, on a body with gravity, so each copy falls from the
        // replicator into the scanner's trigger.
        productPrefab = Engine.Prefab(() => Body(Box(Make("Product"), 0.5f, 0.5f, 0.5f, false).gameObject, true));
        SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        // One frame runs before any command is read, so the scene's scripts have seen a frame
        // before the first command.
        Engine.Frame();
        string line;
        // Stops at the end of input or once a script has set Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // Empty words from repeated spaces are dropped; any error, such as a bad number, an
            // unknown key or a missing word, is printed after "? " and the next line is read.
            try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("? " + e.Message); }
        }
    }

    static void Run(string[] w)
    {
        // A blank line does nothing and runs no frame.
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "wait": Frames(int.Parse(w[1])); break;
            // "mouse dx dy [n]" holds that movement for n frames, 1 by default: "mouse 5 0 3"
            // gives three frames with mouseX 5, then it is zeroed so later frames see no motion.
            case "mouse":
                Engine.mouseX = Number(w[1]);
                Engine.mouseY = Number(w[2]);
                Frames(w.Length > 3 ? int.Parse(w[3]) : 1);
                Engine.mouseX = Engine.mouseY = 0;
                break;
            // A click on a UI button or scene event wired to that method.
            case "send": GameObject.Find(w[1]).SendMessage(w[2], w.Length > 3 ? Number(w[3]) : null); break;
            case "show":
                // Prints the enabled labels found, legacy Text and TextMeshPro alike, as "name:
                // text".
                foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled)) Console.WriteLine(t.name + ": " + t.text);
                foreach (TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.enabled)) Console.WriteLine(t.name + ": " + t.text);
                break;
            case "where":
                // Position and Euler angles print with two decimals each, through
                // Vector3.ToString.
                Transform at = GameObject.Find(w[1]).transform;
                Console.WriteLine(w[1] + " at " + at.position + " turned " + at.eulerAngles);
                break;
            default:
                // Any other first word is one key or several joined by '+', named
                // case-insensitively after KeyCode: "w+space 10" holds W and Space for ten frames.
                foreach (string key in w[0].Split('+')) Engine.Press(Enum.Parse<KeyCode>(key, true));
                Frames(w.Length > 1 ? int.Parse(w[1]) : 1);
                // The keys are let go after the frames, so the next frame can see them go up.
                Engine.ReleaseAll();
                break;
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frames(int n)
    {
        // Stops early once Engine.quit is set.
        for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame();
    }

    /// <summary>
    /// With no parent the position is a world position; otherwise it is relative to the parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static BoxCollider Box(GameObject g, float x, float y, float z, bool trigger)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        return box;
    }

    static SphereCollider Sphere(GameObject g, float radius)
    {
        SphereCollider sphere = g.AddComponent<SphereCollider>();
        sphere.radius = radius;
        return sphere;
    }

    static GameObject Body(GameObject g, bool gravity)
    {
        g.AddComponent<Rigidbody>().useGravity = gravity;
        return g;
    }

    /// <summary>
    /// The text is set only on Text or TMP_Text; any other component type comes back with no text
    /// set.
    /// </summary>
    static T Label<T>(string name, GameObject parent, string text = "") where T : Component
    {
        T label = Make(name, parent).AddComponent<T>();
        if (label is Text t) t.text = text;
        if (label is TMP_Text tmp) tmp.text = text;
        return label;
    }

    /// <summary>GlobalScripts: AudioController, Manager, (menu) LevelManager and StartGame, then Data.</summary>
    static Data Global(bool menu)
    {
        GameObject g = Make("GlobalScripts");
        // LevelManager finds a loaded scene's Data through this tag.
        g.tag = "GlobalScripts";
        // All six slots are filled because Data.track may pick any of 0 to 5.
        AudioController audio = g.AddComponent<AudioController>();
        audio.track0 = tracks[0];
        audio.track1 = tracks[1];
        audio.track2 = tracks[2];
        audio.track3 = tracks[3];
        audio.track4 = tracks[4];
        audio.track5 = tracks[5];
        Manager manager = g.AddComponent<Manager>();
        // Only the menu gets a LevelManager and StartGame; the level scene relies on the menu's
        // LevelManager, which finds its Data by tag, and StartGame stays disabled until the first
        // Manager enables it.
        if (menu)
        {
            manager.levelManager = g.AddComponent<LevelManager>();
            g.AddComponent<StartGame>().enabled = false;
        }
        Label<Text>("Text", Make("Debug")).enabled = false;
        return g.AddComponent<Data>();
    }

    static (GameObject ui, GameObject canvas) Ui()
    {
        GameObject ui = Make("UI");
        ScoreHandler handler = ui.AddComponent<ScoreHandler>();
        // SCORE_URL, when set, replaces the default server address.
        handler.url = Environment.GetEnvironmentVariable("SCORE_URL") ?? handler.url;
        return (ui, Make("Canvas", ui));
    }

    /// <summary>
    /// UI_Can toggles its first child, which is the label made here, so SetState shows or hides the
    /// "on" text.
    /// </summary>
    static GameObject Can(string name, GameObject parent, string label)
    {
        GameObject can = Make(name, parent);
        can.AddComponent<UI_Can>();
        Label<Text>(label, can, "on");
        return can;
    }

    static Slider SliderWithCan(string name, GameObject parent)
    {
        GameObject slider = Make(name, parent);
        Make("Background", slider);
        Make("Fill Area", slider);
        Can(name + "Can", Make("Handle", Make("Handle Slide Area", slider)), name + "On");
        Slider s = slider.AddComponent<Slider>();
        // The value is set before MainMenu adds the listeners, so setting it calls neither
        // SetVolume nor SetMouseSens.
        s.value = 1;
        return s;
    }

    static void MainMenu()
    {
        Data data = Global(true);
        data.levelName = "Main Menu";

        var (ui, canvas) = Ui();
        UI_MainMenu menu = ui.AddComponent<UI_MainMenu>();
        menu.mainMenu = Make("MainMenu", canvas);
        Label<Text>("Start", menu.mainMenu, "Return: start game");

        Options options = Make("Options", canvas).AddComponent<Options>();
        options.canTimer = Can("CanTimer", options.gameObject, "TimerOn");
        options.canVSync = Can("CanVSync", options.gameObject, "VSyncOn");
        options.volSlider = SliderWithCan("Volume", options.gameObject);
        options.volSlider.onValueChanged.AddListener(options.SetVolume);
        options.mouseSlider = SliderWithCan("Mouse", options.gameObject);
        options.mouseSlider.onValueChanged.AddListener(options.SetMouseSens);
        options.personalBest = Label<TextMeshProUGUI>("PersonalBest", options.gameObject);

        GameObject quitPanel = Make("QuitPanel", canvas);
        Label<Text>("Question", quitPanel, "Quit the game?");
        quitPanel.SetActive(false);
        Make("QuitMenu").AddComponent<QuitMenu>().quitMenu = quitPanel;

        Label<TextMeshProUGUI>("Title", canvas, "Sow, Shoot, Defend").gameObject.AddComponent<TMPro.Examples.VertexShakeB>();

        // The credits scanner: products fall from the replicator through the scanner's trigger.
        Credits credits = Make("Credits").AddComponent<Credits>();
        credits.ui = menu;
        credits.audio = credits.gameObject.AddComponent<AudioSource>();
        credits.audio.clip = AudioClip.Create("scan", 22050, 1, 44100, false);
        credits.scanLight = Make("ScanLight").AddComponent<Light>();
        credits.scanLight.enabled = false;
        // The replicator sits 5 units above the scanner at x 20; each product falls into the
        // scanner's 2 by 1 by 2 trigger, which Trigger scans only while active.
        credits.repli = Make("Replicator", null, 20, 5, 0).AddComponent<Replicator>();
        credits.repli.prefab = productPrefab;
        GameObject scanner = Make("Scanner", null, 20, 0, 0);
        Box(scanner, 2, 1, 2, true);
        credits.trigger = scanner.AddComponent<Trigger>();
        credits.trigger.credits = credits;
        credits.credit = Label<Text>("Credit", scanner);
        credits.money = Label<Text>("Money", scanner, "0.00");

        // The right-click score target, straight ahead of the camera.
        GameObject camera = Make("Camera", null, 0, 1, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<LineRenderer>();
        camera.AddComponent<Raycaster>();
        // The camera is at z -10 and the target at z 0, both at height 1, so the target lies 10
        // units along +z.
        GameObject target = Make("ScoreTarget", null, 0, 1, 0);
        Box(target, 2, 2, 1, false);
        Body(target, false);
        // UpdateScore reports through the same ScoreHandler that Ui put on the UI root.
        target.AddComponent<UpdateScore>().handler = ui.GetComponent<ScoreHandler>();
        Label<Text>("Score", target).gameObject.AddComponent<TempScore>();
    }

    static void Level()
    {
        Data data = Global(false);
        // Level number 4 and scene index 1 differ; a nonzero level lets LevelManager start track 1
        // on load, and allowPause makes PrepareLevel lock the cursor.
        data.level = 4;
        data.levelName = "Fields";
        data.scene = 1;
        data.track = 1;
        data.playOnStart = data.allowPause = true;
        data.canUI = data.grainUI = data.savedUI = data.protectedUI = data.killUI = true;
        data.startingGrains = 10;

        var (ui, canvas) = Ui();
        ui.AddComponent<PauseMenu>();
        Label<TextMeshProUGUI>("Time", Make("BacklayTimer", canvas));
        Label<TextMeshProUGUI>("Collected", Make("BacklayCan", canvas));
        Label<TextMeshProUGUI>("Grains", Make("BacklayGrain", canvas));
        Label<TextMeshProUGUI>("Saved", Make("BacklaySaved", canvas));
        GameObject protectedSign = Make("BacklayProtected", canvas);
        protectedSign.AddComponent<Image>();
        Label<TextMeshProUGUI>("Saved", protectedSign);
        Label<TextMeshProUGUI>("Kills", Make("BacklayKills", canvas));
        // This Crosshair, with a RectTransform under the canvas, is the one ShootScript gets; the
        // other Crosshair sits under Player.
        GameObject crosshair = new GameObject("Crosshair", typeof(RectTransform));
        crosshair.transform.parent = canvas.transform;

        GameObject pause = Make("BacklayPause", canvas);
        Label<Text>("PauseFields", pause, "Paused: Escape resumes").gameObject.SetActive(false);
        Label<Text>("PauseOther", pause, "Paused").gameObject.SetActive(false);
        pause.SetActive(false);

        GameObject end = Make("BacklayEndscreen", canvas);
        Label<TextMeshProUGUI>("Num", Make("Canvas", Make("SignEnd2", Make("EndScore", Make("EndScoreEmpty", end)))));
        Label<TextMeshProUGUI>("Planted", Make("Score_Planted", end));
        Label<TextMeshProUGUI>("Collected", Make("Score_Collected", end));
        Label<TextMeshProUGUI>("Crows", Make("Score_Crows", end));
        end.SetActive(false);

        // The player rig: the ball rolls; the camera and the projectile origin follow it.
        GameObject player = Make("Player");
        // The ball's centre is 0.5 up, so with radius 0.5 its bottom is at height 0; its Rigidbody
        // has no gravity.
        GameObject sphere = Body(Make("PlayerSphere", player, 0, 0.5f, 0), false);
        sphere.layer = LayerMask.NameToLayer("Player");
        Sphere(sphere, 0.5f);
        // The camera is a child of Player, not of the ball, 6 units behind; the wall at z -9
        // stands 3 units further back.
        GameObject camera = Make("Camera", player, 0, 0.5f, -6);
        camera.AddComponent<Camera>();
        CameraController follow = camera.AddComponent<CameraController>();
        follow.player = sphere;
        follow.yShift = 1;
        PlayerController controller = sphere.AddComponent<PlayerController>();
        controller.followingCamera = camera;
        controller.acceleration = 10;
        controller.maxSpeed = 5;
        sphere.AddComponent<CollisionScript>();
        Make("Crosshair", player);
        AttachScript attach = Make("ProjectileOrigin", player, 0, 1, 0).AddComponent<AttachScript>();
        attach.parent = sphere;
        attach.posX = attach.posZ = true;
        ShootScript shoot = player.AddComponent<ShootScript>();
        shoot.crosshair = crosshair;
        shoot.bulletPrefab = bulletPrefab;
        player.AddComponent<LineRenderer>();

        // Ahead: three cans, then four plant spots that the ball touches at once.
        for (int i = 0; i < 3; i++)
        {
            GameObject pickup = Make("CanPickup", null, 0, 0.5f, 2 + i * 0.5f);
            Collectable spin = pickup.AddComponent<Collectable>();
            spin.rotateY = spin.oscillate = true;
            spin.oscillation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0.25f), new Keyframe(2, 0));
            Box(Make("Can", pickup), 1, 1, 1, true);
        }
        // Spots at x -1.5 or 1.5 and z 6 or 7; each 3 by 2 by 2 box spans x -3 to 0 or 0 to 3 and
        // z 5 to 7 or 6 to 8, so a ball at x 0, z 6.5 is inside all four.
        foreach (float x in new[] { -1.5f, 1.5f })
            foreach (float z in new[] { 6f, 7f })
            {
                GameObject spot = Make("PlantSpot", null, x, 0.5f, z);
                Box(spot, 3, 2, 2, true);
                spot.AddComponent<PlantScript>().sapling = saplingPrefab;
            }
        // Left the ball falls, right is the goal, behind is a wall for the camera to meet.
        Box(Make("FallTrigger", null, -4, 0.5f, 0), 2, 2, 20, true);
        Box(Make("GoalTrigger", null, 4, 0.5f, 0), 2, 2, 2, true);
        Box(Make("Wall", null, 0, 1, -9), 20, 6, 1, false);
    }

    static GameObject Crow()
    {
        GameObject root = Make("Crow");
        // The script sits on the child because CrowScript destroys transform.parent, which removes
        // the root and the crow together.
        GameObject crow = Make("Crow", root, 0, 1, 0);
        crow.AddComponent<CrowScript>();
        Box(crow, 1, 2, 1, false);
        return root;
    }
}
