// The start: plays Unity's part for the game's scripts on the stand-in of stubs/. It fills the
// scenes of the build list in code, as the scene files would, reads one action a line from standard
// input, runs a frame for each and prints what the screen and speakers would show.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
    /// <summary>
    /// Simulated seconds per frame; "wait S" turns S into a count of frames at this step, and every
    /// other action runs one frame.
    /// </summary>
    const double frameTime = 0.1;
    const string usage = "usage: click METHOD | volume V | move X Y | jump | fire | z down|up | touch A B.. | leave A B.. | wait S";

    /// <summary>
    /// Prints the menu's first report, then plays each input line until input ends or a script sets
    /// Application.quit.
    /// </summary>
    static void Main()
    {
        var host = new Host();
        Console.Write(host.State());
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null) Console.Write(host.Play(line));
    }

    /// <summary>A fresh run of the game, on the main menu.</summary>
    public Host()
    {
        // Vector2.ToString and the report's numbers use the current culture, so this keeps decimal
        // points as dots, e.g. "(0, -0.25)", whatever the machine's settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        SceneManager.buildList = new[] { "Main Menu UI", "Game Over UI", "Level 1", "Level 2" };
        // SceneManager.Load calls this after removing every object whose root is not kept, so Fill
        // only adds the scene's own objects.
        SceneManager.fill = Fill;
        // LoadScene only marks the scene as pending; the zero-second frame below loads it and runs
        // the menu's Start and Update without advancing time.
        SceneManager.LoadScene("Main Menu UI");
        Engine.Frame(0);
    }

    /// <summary>Does one typed action, runs its frames and returns what they show.</summary>
    public string Play(string line)
    {
        int frames = 1;
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Looked up before the action is chosen, so the when guards can refuse an action whose
        // target is absent, e.g. move on a menu or volume in a level gives the usage text.
        var player = GameObject.FindWithTag("Player");
        var menu = Object.FindObjectOfType<MenuUI>();
        var slider = Object.FindObjectOfType<Slider>();
        // Parsing happens only when the action runs, inside the try below; each lambda parses
        // before it changes anything, so a bad number leaves the world as it was.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        Action action;
        try
        {
            // Matches on the first word and the word count. click accepts only public instance
            // methods declared on MenuUI itself, so inherited ones are refused. touch and leave
            // need two or more names, and the first collider touches or leaves each of the rest:
            // "touch Coin1 Player.body Player.feet" makes two contacts. Any name that finds no
            // collider gives the usage text. wait 1 gives 1 / 0.1 = 10 frames; wait 0.01 rounds to
            // 0 and is raised to 1.
            action = (words.FirstOrDefault(), words.Length) switch
            {
                ("click", 2) when menu != null && typeof(MenuUI).GetMethod(words[1],
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null =>
                    () => Engine.Call(menu, words[1]),
                ("volume", 2) when slider != null => () => slider.value = Number(1),
                ("move", 3) when player != null =>
                    () => Engine.Send(player, "OnMove", new InputValue(new Vector2(Number(1), Number(2)))),
                ("jump" or "fire", 1) when player != null =>
                    () => Engine.Send(player, words[0] == "jump" ? "OnJump" : "OnFire", new InputValue(1f)),
                ("z", 2) when words[1] is "down" or "up" => () => Keyboard.current.zKey.isPressed = words[1] == "down",
                ("touch" or "leave", > 2) when words.Skip(1).Select(Collider).ToList() is var c && !c.Contains(null) =>
                    () => c.Skip(1).ToList().ForEach(other => Engine.Contact(c[0], other, words[0] == "touch")),
                ("wait", 2) => () => frames = Math.Max(1, (int)Math.Round(Number(1) / frameTime)),
                _ => null,
            };
            // The action's messages are handled before the frames run, so their effects show in
            // this same report.
            action?.Invoke();
        }
        catch (FormatException)
        {
            action = null;
        }
        // A refused or unparsable line changes nothing and lets no frame pass.
        if (action == null) return usage + "\n";
        for (int i = 0; i < frames && !Application.quit; i++) Engine.Frame(frameTime);
        return State();
    }

    /// <summary>A named object's collider; Player.feet, Player.body, Slime.box and Slime.body pick one.</summary>
    static Collider2D Collider(string name)
    {
        // A name without a dot takes the first object of that name and its first collider;
        // Player.feet takes the collider named feet. Only Engine.objects is searched, so the
        // removed bullet prefab is never found while a fired copy named Bullet is; an unknown
        // object or collider name gives null.
        var parts = name.Split('.');
        var colliders = Engine.objects.FirstOrDefault(o => o.name == parts[0])?.components.OfType<Collider2D>();
        return colliders?.FirstOrDefault(c => parts.Length == 1 || c.name == parts[1]);
    }

    public string State()
    {
        var s = new StringWriter();
        s.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // Texts of active objects in creation order, e.g. a level shows "Life - 3 | Score - 0 |
        // 0".
        var texts = Object.FindObjectsOfType<TextMeshProUGUI>().Select(t => t.text).ToList();
        if (texts.Count > 0) s.WriteLine("texts: " + string.Join(" | ", texts));
        foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
        {
            var animator = body.GetComponent<Animator>();
            // Lists the bools that are true, then every trigger set; either collection is null
            // until the script first sets one.
            var states = (animator.bools ?? new()).Where(b => b.Value).Select(b => b.Key).Concat(animator.triggers ?? new());
            s.WriteLine($"{body.gameObject.name}: velocity {body.velocity} facing {body.transform.localScale.x}"
                + $" gravity {body.gravityScale} anim {string.Join(",", states)}");
        }
        if (Object.FindObjectOfType<AudioSource>() is { } music) s.WriteLine("music: " + music.volume);
        Engine.sounds.ForEach(sound => s.WriteLine("sound: " + sound));
        if (Engine.gone.Count > 0) s.WriteLine("gone: " + string.Join(", ", Engine.gone));
        if (PlayerPrefs.values.TryGetValue("highScore", out int highScore)) s.WriteLine("highScore: " + highScore);
        // Sounds and removals are cleared once shown, so each report holds only what happened
        // since the previous one.
        Engine.sounds.Clear();
        Engine.gone.Clear();
        return s.ToString();
    }

    /// <summary>Fills a scene with the objects and [SerializeField] values that its scene file holds.</summary>
    static void Fill(string scene)
    {
        // Every scene gets a camera; the rest depends on the scene name, and both levels share one
        // layout.
        Obj("Main Camera").AddComponent<Camera>();
        if (scene == "Main Menu UI")
        {
            var audio = Obj("AudioPlayer");
            audio.AddComponent<AudioSource>();
            // AddComponent runs Awake before Set fills the fields, so values given here are seen
            // from Start on, not in Awake.
            Set(audio.AddComponent<AudioPlayer>(), ("gunShotSound", Clip("gunshot")),
                ("ImpaledOnSpikeSound", Clip("impaled")), ("HitBySlimeSound", Clip("slime-hit")));
            var slider = Obj("Music Slider").AddComponent<Slider>();
            slider.onValueChanged = Set(slider.gameObject.AddComponent<AudioManager>(), ("volumeSlider", slider)).AdujstBGM;
            Obj("Menu").AddComponent<MenuUI>();
        }
        else if (scene == "Game Over UI")
        {
            Obj("Menu").AddComponent<MenuUI>();
            Set(Obj("End Screen").AddComponent<GameOverGameComplete>(), ("gameEndScreenTitle", Text("Title")),
                ("gameEndScreenMessage", Text("Message")), ("endScoreText", Text("End Score")));
        }
        else
        {
            var session = Obj("GameSession");
            Set(session.AddComponent<GameSession>(), ("lifeTracker", Text("Life", session)),
                ("scoreBoard", Text("Score", session)), ("coinTracker", Text("Coins", session)));
            var persist = Obj("ScenePersist");
            persist.AddComponent<ScenePersist>();
            // Coins are children of ScenePersist, so destroying or keeping that object covers them
            // too.
            foreach (var name in new[] { "Coin1", "Coin2" })
            {
                var coin = Obj(name, parent: persist);
                Collider<BoxCollider2D>(coin, null, true);
                Set(coin.AddComponent<CoinBehaviour>(), ("coinPickUpSFX", Clip("coin")));
            }

            // The bullet is a prefab: it stays out of the scene until Instantiate copies it.
            var bullet = Body(Obj("Bullet"));
            Collider<BoxCollider2D>(bullet, null, true);
            bullet.AddComponent<BulletBehaviour>();
            // No frame runs its scripts and no search finds it, but the player's bullet field set
            // below still holds it.
            Engine.objects.Remove(bullet);

            var player = Body(Obj("Player", "Player", "Player"));
            Collider<CapsuleCollider2D>(player, "body");
            Collider<BoxCollider2D>(player, "feet");
            Set(player.AddComponent<PlayerBehaviour>(), ("gun", Obj("Gun", parent: player).transform), ("bullet", bullet));

            var slime = Body(Obj("Slime", "Enemy", "Enemy"));
            Collider<BoxCollider2D>(slime, "box", true);
            Collider<PolygonCollider2D>(slime, "body");
            slime.AddComponent<EnemyMovement>();

            foreach (var (name, layer) in new[] { ("Ground", "Ground"), ("Ladder", "Ladder"), ("Spikes", "Hazards"), ("Water", "Water") })
                Collider<BoxCollider2D>(Obj(name, layer), null);
            var exit = Obj("Exit");
            Collider<BoxCollider2D>(exit, null, true);
            exit.AddComponent<ExitBehaviour>();
        }
    }

    static GameObject Obj(string name, string layer = "Default", string tag = "Untagged", GameObject parent = null)
    {
        var o = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        o.transform.parent = parent?.transform;
        return o;
    }

    static GameObject Body(GameObject o)
    {
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<Animator>();
        return o;
    }

    static void Collider<T>(GameObject o, string name, bool isTrigger = false) where T : Collider2D, new()
    {
        var c = o.AddComponent<T>();
        c.name = name;
        c.isTrigger = isTrigger;
    }

    static TextMeshProUGUI Text(string name, GameObject parent = null) => Obj(name, parent: parent).AddComponent<TextMeshProUGUI>();

    static AudioClip Clip(string name) => new() { name = name };

    /// <summary>
    /// Sets private instance fields declared on T by name; a misspelled name makes GetField return
    /// null and SetValue throw. Returns the script so the call can be chained.
    /// </summary>
    static T Set<T>(T script, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
        return script;
    }
}
