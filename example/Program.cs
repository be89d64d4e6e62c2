// The host: does the engine's part. It builds the scenes that the scene files would hold (boxes
// for art), runs frames of 0.02 s, and turns typed lines into mouse input and button clicks.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Scene builders are registered first, so the scene named by the first argument, or the title,
    /// can be built. One frame then lets each script's Start run before the first printout. The
    /// loop reads one command per line, runs it and prints the state again. It stops at the end of
    /// input or once a script has asked to quit.
    /// </summary>
    public static void Main(string[] args)
    {
        Register();
        // The name must be a key of SceneManager.scenes, because LoadScene indexes that dictionary
        // and an unregistered name throws.
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Title");
        Engine.Frame();
        Show();
        for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null; Show())
        {
            Do(line);
        }
    }

    public static void Register()
    {
        SceneManager.scenes["Title"] = () => Make("Title").AddComponent<TitleScript>();
        SceneManager.scenes["Game"] = Game;
        SceneManager.scenes["character"] = () => Clips(Make("Orc")).gameObject.AddComponent<character>();
    }

    /// <summary>
    /// Every word after the first is parsed as an invariant-culture float, with NaN where parsing
    /// fails. The switch key is the first word plus the argument count. For example, "look 180 0"
    /// gives the key "look 2" with n = {180, 0}. "wait x" gives "wait 1" with numbers false, so it
    /// falls through to the usage line.
    /// </summary>
    public static void Do(string line)
    {
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var n = a.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : float.NaN).ToArray();
        bool numbers = !n.Any(float.IsNaN);
        switch (a.FirstOrDefault() + " " + n.Length)
        {
            // The argument is a method name, not a number. If no live behaviour has that method,
            // the guard fails and the usage line is printed. Otherwise one frame follows, so a
            // scene loaded by the click has had its Start run before Show prints it.
            case "click 1" when Click(a[1]):
                Engine.Frame();
                break;
            // n[0] is the yaw and n[1] the pitch, passed to Euler as y and x, so a positive pitch
            // looks down. Nothing turns once no FirstPersonController is live.
            case "look 2" when numbers:
                if (Object.FindObjectsOfType<FirstPersonController>().Count > 0)
                {
                    Camera.main.transform.rotation = Quaternion.Euler(n[1], n[0], 0);
                }
                break;
            case "fire 1" when numbers:
                Input.held[0] = true;
                Run(n[0]);
                Input.held[0] = false;
                break;
            // A press of button 1 lasts exactly one frame, because Frame clears the pressed flags
            // at its end.
            case "turret 0":
                Input.down[1] = true;
                Engine.Frame();
                break;
            case "wait 1" when numbers:
                Run(n[0]);
                break;
            default:
                Console.WriteLine("usage: click METHOD | look YAW PITCH | fire SECONDS | turret | wait SECONDS");
                break;
        }
    }

    /// <summary>
    /// Calls the method on the first live behaviour whose type has a public method with exactly
    /// this name and no parameters, and reports whether one was found. Other behaviours with the
    /// same method are not called.
    /// </summary>
    static bool Click(string method)
    {
        var script = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetMethod(method, Type.EmptyTypes) != null);
        script?.GetType().GetMethod(method, Type.EmptyTypes).Invoke(script, null);
        return script is not null;
    }

    /// <summary>
    /// Runs seconds / Step frames, rounded so that float error cannot drop a frame: 0.1 s gives 5
    /// frames and 3.9 s gives 195. Zero or negative seconds run no frames, and a quit request ends
    /// the loop early.
    /// </summary>
    static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Engine.Step) && !Application.quitRequested; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Prints the scene, the engine clock, the time scale and the cursor lock, then one line per
    /// live object of each watched kind. Inactive screens and prefabs are not live, so they stay
    /// out of the printout.
    /// </summary>
    static void Show()
    {
        Console.WriteLine($"[{SceneManager.current}] {Engine.time:0.00} s, time x{Time.timeScale}, cursor {Cursor.lockState}");
        foreach (var t in Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine($"  {t.name}: {t.text}");
        }
        foreach (var g in Object.FindObjectsOfType<BulletGauge>())
        {
            Console.WriteLine($"  {g.name}: {g.gauge.Sum(s => s.transform.localScale.x):0.00} of {g.gauge.Length}");
        }
        foreach (var m in Object.FindObjectsOfType<gamemanager>())
        {
            Console.WriteLine($"  level {m.levelCount}, music {(m.gameAudioSource.isPlaying ? "playing" : "stopped")}");
        }
        foreach (var e in Object.FindObjectsOfType<EnemyBase>())
        {
            Console.WriteLine($"  {e.name} at {e.transform.position} hp {e.hp}/{e.maxhp} {e.GetComponent<Animation>().clip}");
        }
        foreach (var b in Object.FindObjectsOfType<Battery>())
        {
            Console.WriteLine($"  turret at {b.transform.position}");
        }
        foreach (var t in Object.FindObjectsOfType<TitleScript>())
        {
            var f = t.transform.forward;
            // The heading is the forward vector's angle about the vertical axis, shifted into 0 to
            // 360. A forward of (-1, 0, 0) gives atan2 of -90 degrees, which is printed as 270.0.
            Console.WriteLine($"  title turned {(Math.Atan2(f.x, f.z) * Mathf.Rad2Deg + 360) % 360:0.0} degrees");
        }
        foreach (var c in Object.FindObjectsOfType<character>())
        {
            Console.WriteLine($"  orc plays {c.GetComponent<Animation>().clip}");
        }
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Adds a box collider of the given full size, centred on the object. Frame reports a trigger
    /// box's overlaps as OnTriggerStay rather than OnCollisionEnter. Returns the object so calls
    /// can be chained.
    /// </summary>
    static GameObject Box(GameObject g, float x, float y, float z, bool trigger = false)
    {
        var c = g.AddComponent<Collider>();
        c.size = new Vector3(x, y, z);
        c.isTrigger = trigger;
        return g;
    }

    static Text Label(Component screen, string name)
    {
        return Make(name, screen.transform).AddComponent<Text>();
    }

    /// <summary>
    /// An inactive screen keeps itself and all its children out of the live set until
    /// SetActive(true), so its texts are neither printed nor found.
    /// </summary>
    static Canvas Screen(string name, bool active)
    {
        var g = Make(name);
        g.SetActive(active);
        return g.AddComponent<Canvas>();
    }

    static BulletGauge Gauge(Component screen, string name, int segments)
    {
        var g = Make(name, screen.transform).AddComponent<BulletGauge>();
        g.gauge = Enumerable.Range(0, segments).Select(i => Make("Segment", g.transform, i)).ToArray();
        return g;
    }

    /// <summary>
    /// Lengths are in seconds. Advance wraps a clip's time by its length, so each clip restarts
    /// after this long.
    /// </summary>
    static Animation Clips(GameObject g)
    {
        var a = g.AddComponent<Animation>();
        a.clips["orcwalk"] = 1;
        a.clips["orcattack"] = 2;
        a.clips["orcdamage"] = 0.5f;
        a.clips["orcdie"] = 2;
        return a;
    }

    /// <summary>
    /// A prefab and its children are never live, so they get no frames or contacts. Instantiate
    /// copies them into the scene.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var g = Make(name);
        g.isPrefab = true;
        return g;
    }

    static GameObject Orc(string name, bool fast, int hp, float speed, int points)
    {
        var g = Box(Prefab(name), 1, 2, 1);
        MonsterBase m = fast ? g.AddComponent<Monster2>() : g.AddComponent<Monster1>();
        ((dynamic)m).speed = speed;
        m.maxhp = hp;
        m.haspoint = points;
        g.AddComponent<Rigidbody>();
        m.monsterAnimation = Clips(g);
        m.audioSouce = g.AddComponent<AudioSource>();
        m.hitSound = new AudioClip { name = "hit" };
        m.damageSound = new AudioClip { name = "damage" };
        m.dieSound = new AudioClip { name = "die" };
        var bar = m.hpbar = Make("Hp bar", g.transform);
        bar.AddComponent<hpbar>().go = g;
        bar.GetComponent<hpbar>().height = 1.5f;
        Box(Make("Attack zone", g.transform, 0, 0, 1), 1.5f, 2, 1.5f, true).AddComponent<attackzone>().enemy = m;
        return g;
    }

    /// <summary>
    /// Builds the game scene. Only the fields set here reach the scripts; every other field keeps
    /// its default.
    /// </summary>
    static void Game()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        Box(Make("Ground", null, 0, -0.5f, 0), 200, 1, 200);
        var hud = Screen("HUD", true);

        var house = Box(Make("House", null, 0, 1, 0), 6, 2, 6).AddComponent<Player>();
        house.maxhp = 1000;
        house.hpText = Label(hud, "House hp");
        house.hpBar = Make("House hp bar", hud.transform);
        house.otherParts = new GameObject[0];

        // The player stands six units behind the house centre, with the camera 0.6 above the body.
        // Both guns hang under the camera, so they follow the look command.
        var body = Box(Make("Player", null, 0, 1, -6), 1, 2, 1);
        body.AddComponent<FirstPersonController>();
        var player = body.AddComponent<Player>();
        player.pointText = Label(hud, "Point");
        player.hpText = Label(hud, "Player hp");
        player.hpBar = Make("Player hp bar", hud.transform);
        var camera = Make("Camera", body.transform, 0, 0.6f, 0);
        camera.AddComponent<Camera>();
        var gun = Make("Gun", camera.transform);
        var turretGun = Make("Turret gun", camera.transform);
        player.otherParts = new[] { gun, turretGun };

        var piece = Prefab("Piece");
        piece.AddComponent<Rigidbody>();
        var effect = Prefab("Burst");
        effect.AddComponent<SuikaEffect>().QSuika = piece;
        var bullet = Box(Prefab("Bullet"), 0.3f, 0.3f, 0.3f);
        bullet.AddComponent<SuikaBullet>().EndEffect = effect;
        // AddForce divides by mass, so a given force changes this bullet's speed fifty times as
        // much as it would for a mass of 1.
        bullet.AddComponent<Rigidbody>().mass = 0.02f;
        var turret = Box(Prefab("Turret"), 16, 4, 16, true);
        turret.AddComponent<Battery>().bullet = bullet;

        var w = gun.AddComponent<weapon>();
        w.player = player;
        w.bullet = bullet;
        w.pace = 0.25f;
        w.bulletGauge = Gauge(hud, "Gun gauge", 5);
        w.bulletParent = Make("Bullets");
        var wb = turretGun.AddComponent<weapon_battery>();
        wb.gun = turret;
        wb.bulletGauge = Gauge(hud, "Turret gauge", 1);
        wb.batteryBulletParent = Make("Turret bullets");
        wb.player = player;

        var gm = Make("Game manager").AddComponent<gamemanager>();
        gm.player = player;
        gm.house = house;
        gm.spownPoint = new[] { (40, 20), (-40, 20), (0, 45), (35, -30), (-35, -30) }.Select(p => Make("Spawn point", null, p.Item1, 1, p.Item2).transform).ToArray();
        // Orc kinds given as hp, speed and points: plain 90, 1.5, 10; fast 50, 3, 20; big 300, 1,
        // 50.
        gm.enemys = new[] { Orc("Orc", false, 90, 1.5f, 10), Orc("Fast orc", true, 50, 3, 20), Orc("Big orc", false, 300, 1, 50) };
        gm.pauseUI = Screen("Pause", false);
        Label(gm.pauseUI, "Pause").text = "PAUSE";
        gm.resultUI = Screen("Result", false);
        gm.KillMonsterCountText = Label(gm.resultUI, "Kills");
        gm.ScoreText = Label(gm.resultUI, "Score");
        gm.HighScoreText = Label(gm.resultUI, "Best");
        gm.resultText = Label(gm.resultUI, "Message");
        gm.enemyParent = Make("Enemies");
        gm.gameAudioSource = gm.gameObject.AddComponent<AudioSource>();
        gm.gameAudioSource.isPlaying = true;
    }
}
