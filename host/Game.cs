// The host: it does the engine's part for the game's scripts — builds the scenes as the game's
// scenes would hold them, runs frames, feeds typed input and physics contacts, and prints the
// screen and what the stand-ins report.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameSettings
{
    public string DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "duel-data");
    public int Seed = 1;
    /// <summary>The online-config URL prefix (ending in "appkey="); the host's setting, never the code's fixed address.</summary>
    public string ConfigUrl = "";
    public string FirstScene = Game.LoadSceneName;
}

public class Game
{
    /// <summary>The first scene (GameLoadUIManager) and the analytics demo scene: no script names them.</summary>
    public const string LoadSceneName = "GameLoad", ExampleSceneName = "Example";
    /// <summary>
    /// Shared across instances: the Reported handler below is attached only while this is null, and
    /// it looks up current at each call, so a later Game receives the reports without a second
    /// subscription.
    /// </summary>
    static Game current;
    readonly GameSettings settings;
    /// <summary>
    /// Every printed line is kept here; Execute records the count on entry and returns only the
    /// lines added after it.
    /// </summary>
    readonly List<string> output = new List<string>();
    /// <summary>
    /// Set only by BuildMainScene; Ground reports nothing in flight while it is null.
    /// </summary>
    GameObject ground;

    public Game(GameSettings settings)
    {
        this.settings = settings;
        // Reset runs before any scene is registered or loaded, with the seed and data folder from
        // the settings.
        EngineHost.Reset(settings.Seed, settings.DataFolder);
        EngineHost.RegisterAssembly(typeof(DataCenter).Assembly);
        if (current == null) EngineHost.Reported += line => current.Print(line);
        current = this;
        EngineHost.RegisterScene(LoadSceneName, BuildLoadScene);
        EngineHost.RegisterScene(Utility.StartGameSceneName, BuildStartScene);
        EngineHost.RegisterScene(Utility.SwitchSceneName, BuildSwitchScene);
        EngineHost.RegisterScene(Utility.MainGameSceneName, BuildMainScene);
        EngineHost.RegisterScene(ExampleSceneName, BuildExampleScene);
        // Every scene builder is registered before the first load, so FirstScene can name any of
        // the five, and one Step runs before any command.
        EngineHost.LoadScene(settings.FirstScene);
        EngineHost.Step();
    }

    /// <summary>Everything printed since the game started.</summary>
    public IReadOnlyList<string> Output => output;

    void Print(string line) => output.Add(line);

    // ---- scenes ----

    static GameObject Camera()
    {
        // Unity's Camera.main finds the camera by the MainCamera tag, which Show relies on for
        // screen positions.
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.AddComponent<Camera>();
        // The camera sits on negative z at CameraDistance, facing the z = 0 plane where the scenes
        // place their objects.
        go.transform.position = new Vector3(0, 0, -Utility.CameraDistance);
        return go;
    }

    static GameObject UiRoot(float width = 1280, float height = 720)
    {
        // The ui_root tag is what BonusLevelStartUIManager.Create and
        // ChoseGunfighterManager.Create search for to parent their panels.
        var go = new GameObject("ui_root") { tag = "ui_root", layer = LayerMask.NameToLayer("UI") };
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        go.AddComponent<Canvas>();
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name) { layer = LayerMask.NameToLayer("UI") };
        go.AddComponent<RectTransform>();
        // Passing false keeps the new element's local position and scale instead of preserving its
        // world placement.
        go.transform.SetParent(parent, false);
        // Inactive elements are skipped by Live, Click and Show until a script activates them.
        go.SetActive(active);
        return go;
    }

    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component => Ui(name, parent, active).AddComponent<T>();

    /// <summary>
    /// The order on game_manager matters: AudioManager.Awake takes the AudioSource and
    /// AdsManager.Awake takes the OnlineConfig from this object, so each is added before the
    /// component that reads it.
    /// </summary>
    void BuildLoadScene()
    {
        Camera();
        var manager = new GameObject("game_manager");
        manager.AddComponent<DataCenter>();
        manager.AddComponent<AudioSource>();
        manager.AddComponent<AudioManager>();
        manager.AddComponent<EffectManager>();
        manager.AddComponent<OnlineConfig>().url = settings.ConfigUrl;
        manager.AddComponent<AdsManager>();
        new GameObject("game_load_ui").AddComponent<GameLoadUIManager>();
    }

    void BuildStartScene()
    {
        Camera();
        Transform root = UiRoot().transform;
        new GameObject("scene_loader").AddComponent<SceneLoader>();
        GameObject ui = Ui("start_game_scene_ui", root);
        Image mask = Ui<Image>("mask", ui.transform);
        GameObject title = Ui("titleObject", ui.transform);
        GameObject menu = Ui("menuObject", ui.transform);
        var buttons = new Dictionary<string, Button>();
        // The names become both object names, which Click matches against, and keys for the field
        // assignments below.
        foreach (var name in new[] { "playButton", "gunfighterButton", "shopButton", "rateButton", "quitButton", "highScoreButton" })
            buttons[name] = Ui<Button>(name, menu.transform);
        // The references are assigned after AddComponent, so they are in place for the script's
        // Start but not its Awake.
        var script = ui.AddComponent<StartGameSceneUIRoot>();
        script.mask = mask;
        script.titleObject = title;
        script.menuObject = menu;
        script.playButton = buttons["playButton"];
        script.gunfighterButton = buttons["gunfighterButton"];
        script.shopButton = buttons["shopButton"];
        script.rateButton = buttons["rateButton"];
        script.quitButton = buttons["quitButton"];
        script.highScoreButton = buttons["highScoreButton"];
    }

    void BuildSwitchScene()
    {
        Camera();
        Transform root = UiRoot().transform;
        GameObject ui = Ui("switch_scene_ui", root);
        Text loading = Ui<Text>("loadingText", ui.transform);
        loading.text = "LOADING...";
        ui.AddComponent<SwitchSceneUIManager>().loadingText = loading;
    }

    void BuildMainScene()
    {
        // Wide enough for the bonus layout: fighters at x -10 and 10, the tree and the birds over the enemy.
        Camera().GetComponent<Camera>().orthographicSize = 7;
        new GameObject("scene_loader").AddComponent<SceneLoader>();
        // The ground's top face is at y -2.7: centre -3.2 plus half of its height of 1.
        ground = new GameObject("ground") { layer = Utility.GroundLayerId };
        ground.transform.position = new Vector3(0, -3.2f, 0);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
        var leftWall = new GameObject("leftWall") { layer = LayerMask.NameToLayer("wall") };
        leftWall.AddComponent<BoxCollider2D>().size = new Vector2(1, 20);
        var rightWall = new GameObject("rightWall") { layer = LayerMask.NameToLayer("wall") };
        rightWall.AddComponent<BoxCollider2D>().size = new Vector2(1, 20);
        // Walls at x -8 and 8 with width 1 put their inner faces at -7.5 and 7.5.
        leftWall.transform.position = new Vector3(-8, 0, 0);
        rightWall.transform.position = new Vector3(8, 0, 0);

        GameObject root = UiRoot();
        // Created inactive, so Show lists it only once a script turns it on.
        Text countDown = Ui<Text>("countDownText", root.transform, false);
        Image playerLevel = Ui<Image>("playerLevelImage", root.transform);
        var script = root.AddComponent<MainGameUIManager>();
        script.backgroundCount = 8;
        script.countDownText = countDown;
        script.playerBloodImage = Ui<Image>("playerBloodImage", root.transform);
        script.enemyBloodImage = Ui<Image>("enemyBloodImage", root.transform);
        script.playerLevelImage = playerLevel;
        // The particle anchor is a child of the level image, so it follows that image.
        script.playerLevelParticle = Ui("playerLevelParticle", playerLevel.transform).transform;
        script.playerBulletCountText = Ui<Text>("playerBulletCountText", root.transform);
        script.enemyBulletCountText = Ui<Text>("enemyBulletCountText", root.transform);
        script.coinCountText = Ui<Text>("coinCountText", root.transform);
        script.leftWallTransform = leftWall.transform;
        script.rightWallTransform = rightWall.transform;
    }

    void BuildExampleScene()
    {
        Camera();
        new GameObject("example").AddComponent<Example>();
    }

    // ---- commands ----

    /// <summary>Runs one command line; returns what it printed (its own answer and the reports it caused).</summary>
    public string Execute(string line)
    {
        int start = output.Count;
        // Runs of spaces collapse, so "press  3 4" still yields three words.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // Everything after the command word, rejoined with single spaces, for commands that take a
        // name.
        string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
        switch (words[0])
        {
            case "wait": EngineHost.Advance(Number(words, 1)); break;
            case "click": Click(arg); break;
            case "gui": EngineHost.ClickGui(arg); EngineHost.Step(); break;
            case "press": EngineHost.Press(Number(words, 1), Number(words, 2)); EngineHost.Step(); break;
            case "drag": EngineHost.Drag(Number(words, 1), Number(words, 2)); EngineHost.Step(); break;
            case "release": EngineHost.Release(); EngineHost.Step(); break;
            case "key":
                // Only escape is accepted; DataCenter.Update watches for that key to open the quit
                // dialog.
                if (arg != "escape") { Print("unknown key " + arg); break; }
                EngineHost.KeyDown(KeyCode.Escape); EngineHost.Step(); break;
            // With fewer than three words both side and part are empty, and Hit then prints its
            // no-part message unless some transform has an empty name.
            case "hit": Hit(words.Length > 2 ? words[1] : "", words.Length > 2 ? words[2] : ""); break;
            case "shoot": Shoot(arg); break;
            case "ground": Ground(); break;
            case "event":
                // The last active PlayerAnimatorHelper is taken, and arg is sent as a method name
                // through SendMessage.
                var walker = Live<PlayerAnimatorHelper>().LastOrDefault();
                if (walker == null) Print("no walking fighter"); else { walker.SendMessage(arg); EngineHost.Step(); }
                break;
            case "show": Show(); break;
            // The sound list is emptied after printing, so the next "sounds" lists only newer
            // ones.
            case "sounds": Print("sounds: " + string.Join(", ", EngineHost.Sounds)); EngineHost.Sounds.Clear(); break;
            default: Print("unknown command " + words[0]); break;
        }
        // This includes lines printed by Reported during the steps the command ran, not just the
        // command's own answer.
        return string.Join("\n", output.Skip(start));
    }

    static float Number(string[] words, int i) =>
        words.Length > i ? float.Parse(words[i], CultureInfo.InvariantCulture) : throw new ArgumentException("missing number");

    static IEnumerable<T> Live<T>() where T : Component =>
        EngineHost.AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>());

    void Click(string name)
    {
        // The button must also be enabled and interactable; a disabled match counts as missing.
        var button = Live<Button>().LastOrDefault(b => b.name == name && b.enabled && b.interactable);
        if (button == null) { Print("no active button " + name); return; }
        EngineHost.Click(button.onClick);
        EngineHost.Step();
    }

    PlayerController Fighter(string side)
    {
        // Any side other than "enemy" means the player; the controller is returned only if its
        // playerType agrees with the slot it sits in.
        PlayerType type = side == "enemy" ? PlayerType.Enemy : PlayerType.Player;
        var controller = side == "enemy" ? DataCenter.Instance.enemyController : DataCenter.Instance.playerController;
        return controller != null && controller.playerType == type ? controller : null;
    }

    static Transform FindPart(Transform t, string name)
    {
        // Depth-first search, the node itself before its children; the first matching name wins.
        if (t.name == name) return t;
        foreach (Transform child in t)
        {
            var found = FindPart(child, name);
            if (found != null) return found;
        }
        return null;
    }

    static IEnumerable<Bullet> InFlight() =>
        Live<Bullet>().Where(b => b.rigidBody != null && !b.rigidBody.isKinematic);

    void Hit(string side, string part)
    {
        PlayerController fighter = Fighter(side);
        Transform target = fighter == null ? null : FindPart(fighter.transform, part);
        if (target == null) { Print("no " + side + " part " + part); return; }
        // A hit on the enemy needs a bullet on the player bullet layer; a hit on the player takes
        // a bullet on any other layer.
        bool fromPlayer = side == "enemy";
        var shot = InFlight().LastOrDefault(b => (b.gameObject.layer == Utility.BulletPlayerId) == fromPlayer);
        if (shot == null) { Print("nothing in flight toward the " + side); return; }
        Reach(shot, target.gameObject);
    }

    /// <summary>
    /// The projectile reaches the target where the physics would first report the contact: at the
    /// edge of the target's collider facing where it comes from, back along its flight from the centre.
    /// </summary>
    public static void Reach(Bullet shot, GameObject target)
    {
        Vector3 centre = target.transform.position;
        // When the bullet has stopped, its velocityBase supplies the direction instead.
        Vector3 flight = shot.rigidBody.velocity.magnitude > 0 ? (Vector3)shot.rigidBody.velocity : shot.velocityBase;
        Vector3 direction = flight.normalized;
        float back = 0;
        var collider = target.GetComponent<PolygonCollider2D>();
        if (collider != null && collider.points.Length > 0)
        {
            // Corner offsets from the centre in world space, so the target's rotation and scale
            // are included; halfX and halfY bound them as a box.
            var corners = collider.points.Select(p => target.transform.TransformPoint(p) - centre).ToList();
            float halfX = corners.Max(p => Math.Abs(p.x)), halfY = corners.Max(p => Math.Abs(p.y));
            // Distance back along the flight to the box edge; e.g. halfX 0.5, halfY 1, direction
            // (0.8, -0.6): 0.5/0.8 = 0.625 beats 1/0.6 ≈ 1.67, placing the shot at centre plus
            // (-0.5, 0.375), on the left edge. Without a polygon collider back stays 0 and the
            // shot lands on the centre.
            back = Math.Min(direction.x != 0 ? halfX / Math.Abs(direction.x) : float.MaxValue, direction.y != 0 ? halfY / Math.Abs(direction.y) : float.MaxValue);
        }
        shot.transform.position = centre - direction * back;
        EngineHost.Contact(shot.gameObject, target);
        EngineHost.Step();
    }

    void Shoot(string what)
    {
        Type type = what == "bottle" ? typeof(Bottle) : what == "knife" ? typeof(Knife) : what == "apple" ? typeof(Apple) : what == "bird" ? typeof(Bird) : null;
        if (type == null) { Print("shoot bottle|knife|apple|bird"); return; }
        // Birds whose private isDead flag is set, read through reflection, are passed over so a
        // dead bird is not shot again.
        var target = Live<Component>().LastOrDefault(c => type.IsInstanceOfType(c) && !(c is Bird bird && (bool)birdDead.GetValue(bird)));
        // Only plain Bullet instances count, not subclasses, and only on the player bullet layer.
        var shot = InFlight().LastOrDefault(b => b.GetType() == typeof(Bullet) && b.gameObject.layer == Utility.BulletPlayerId);
        if (target == null || shot == null) { Print(target == null ? "no " + what : "no player bullet in flight"); return; }
        Reach(shot, target.gameObject);
    }

    void Ground()
    {
        var inFlight = new HashSet<GameObject>(InFlight().Select(b => b.gameObject));
        // Candidates are active birds and in-flight bullets of any Bullet type, including
        // subclasses; the last in AllObjects order is taken.
        var thrown = EngineHost.AllObjects().LastOrDefault(go => go.activeInHierarchy && (go.GetComponent<Bird>() != null || inFlight.Contains(go)));
        if (thrown == null || ground == null) { Print("nothing in flight"); return; }
        // The ground sits at x 0, so the object keeps its x and takes the ground's y and z.
        thrown.transform.position = ground.transform.position + new Vector3(thrown.transform.position.x, 0, 0);
        // A plain Bullet reaches the ground as a trigger; birds and Bullet subclasses get a
        // collision contact.
        if (thrown.GetComponent<Bullet>()?.GetType() == typeof(Bullet)) EngineHost.Trigger(thrown, ground);
        else EngineHost.Contact(thrown, ground);
        EngineHost.Step();
    }

    // ---- the screen ----

    static readonly FieldInfo statusField = typeof(PlayerController).GetField("status", BindingFlags.Instance | BindingFlags.NonPublic);
    static readonly FieldInfo birdDead = typeof(Bird).GetField("isDead", BindingFlags.Instance | BindingFlags.NonPublic);

    void Show()
    {
        var sb = new StringBuilder("scene " + EngineHost.ActiveScene);
        // Only objects with a RectTransform, that is UI elements, are considered in this loop.
        foreach (var go in EngineHost.AllObjects().Where(g => g.activeInHierarchy && g.transform is RectTransform))
        {
            if (go.GetComponent<Text>() is Text text) sb.Append($"\n  text {go.name}: {text.text}");
            if (go.GetComponent<Button>() is Button button && button.enabled) sb.Append($"\n  button {go.name}");
            // An image is listed only when it is partly filled or carries a sprite, which leaves
            // plain full panels out.
            if (go.GetComponent<Image>() is Image image && (image.fillAmount < 1 || image.sprite != null))
                sb.Append($"\n  image {go.name}: fill {image.fillAmount:F2}{(image.sprite != null ? " sprite " + image.sprite.name : "")}");
        }
        foreach (var drawn in EngineHost.GuiDrawn) sb.Append("\n  gui " + drawn);
        Camera camera = UnityEngine.Camera.main;
        if (AudioManager.Instance != null) sb.Append("\n  music " + (AudioManager.Instance.GetComponent<AudioSource>().isPlaying ? "playing" : "stopped"));
        foreach (var bg in Live<SpriteRenderer>().Where(r => r.sprite != null && r.sprite.name.StartsWith("sprite/bg/")))
            sb.Append("\n  background " + bg.sprite.name);
        foreach (var start in Live<StartGameSceneUIRoot>().Where(s => s.mask.gameObject.activeInHierarchy))
            sb.Append($"\n  mask wipe at {start.mask.material.GetFloat("_Center"):F2}");
        int bonusLayer = LayerMask.NameToLayer("bonus");
        // Objects on the bonus layer and thrown Bullet subclasses are listed with their screen
        // position.
        foreach (var go in EngineHost.AllObjects().Where(g => g.activeInHierarchy && (g.layer == bonusLayer || (g.GetComponent<Bullet>() is Bullet thrown && thrown.GetType() != typeof(Bullet)))))
        {
            // Without a main camera the position reads as (0, 0).
            Vector3 at = camera != null ? camera.WorldToScreenPoint(go.transform.position) : Vector3.zero;
            sb.Append($"\n  {go.name} at ({at.x:F0}, {at.y:F0})");
        }
        foreach (var fighter in Live<PlayerController>())
        {
            Vector3 head = fighter.headComponent != null && camera != null ? camera.WorldToScreenPoint(fighter.headComponent.transform.position) : Vector3.zero;
            string where = fighter.headComponent != null && camera != null ? $" head on screen ({head.x:F0}, {head.y:F0})" : "";
            sb.Append($"\n  fighter {fighter.playerType} #{fighter.CharactorId} {fighter.SkType}: health {fighter.BloodCount:F0}, status {statusField.GetValue(fighter)}" +
                      $"{(fighter.IsDead ? ", dead" : "")}, gun {(fighter.frontArmController.HaveGun ? "in hand" : "gone")}, bullets {fighter.frontArmController.BulletCount}, " +
                      $"hat {(fighter.hatComponent != null && fighter.hatComponent.Rgdbody2D != null && !fighter.hatComponent.Rgdbody2D.isKinematic ? "dropped" : "on")}, " +
                      $"pose {fighter.animator.currentState}, head {fighter.headComponent?.SpriteRenderer?.sprite?.name}{where}");
            // Child sprites named "New Game Object" are listed with the name of the part they hang
            // on.
            foreach (var mark in fighter.GetComponentsInChildren<SpriteRenderer>())
                if (mark.sprite != null && mark.name == "New Game Object")
                    sb.Append($"\n    on {mark.transform.parent.name}: {mark.sprite.name}");
        }
        // The whole report is a single output entry spanning several lines.
        Print(sb.ToString());
    }
}
