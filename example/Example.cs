// The start: does Unity's part for level 1 on the stand-in engine in stubs/. It builds the level's scene, then
// reads standard input a line at a time, each line one frame's input or a wait, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Example
{
    /// <summary>
    /// Set by each Build and read by Play and the tests; after a rebuild it points at the newest
    /// level's BR_Control, not an earlier one.
    /// </summary>
    public static BR_Control control;
    /// <summary>
    /// Stays at the origin, so every ray from Delante starts at (0, 0, 0).
    /// </summary>
    private static Camera camara;
    /// <summary>
    /// Collects what Objeto makes during one Build; the objects join the scene only at the end of
    /// Build, so each Awake runs after every field is wired.
    /// </summary>
    private static List<GameObject> escena;

    public static void Main(string[] args)
    {
        // Quality defaults to 3 without an argument; a non-numeric argument makes int.Parse throw
        // before anything is built.
        Build(args.Length > 0 ? int.Parse(args[0]) : 3);
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Play(line));
    }

    // The level as its scene holds it, with PlayerPrefs as the menu leaves them.
    public static void Build(int calidad)
    {
        // CALIDAD is overwritten on every Build, but ARMA is set only when missing, so a weapon
        // stored before a rebuild (as after a purchase in the tests) survives it.
        PlayerPrefs.SetInt("CALIDAD", calidad);
        if (!PlayerPrefs.HasKey("ARMA"))
            PlayerPrefs.SetInt("ARMA", 1);
        // Set directly rather than through LoadLevel, which would clear the scene being built.
        Application.loadedLevel = 1;
        Application.loadedLevelName = "1";
        escena = new List<GameObject>();
        camara = Objeto("Main Camera", "MainCamera").AddComponent<Camera>();

        GameObject mechanics = Objeto("Mechanics");
        mechanics.AddComponent<AudioSource>();
        control = mechanics.AddComponent<BR_Control>();
        // Reflection fills the nine fields named muzzleFlash + weapon + quality, such as
        // muzzleFlashPistolHIGH; a name with no such field makes GetField return null and SetValue
        // throw.
        foreach (string arma in new[] { "Pistol", "Metralleta", "Escopeta" })
            foreach (string version in new[] { "LOW", "MED", "HIGH" })
                typeof(BR_Control).GetField("muzzleFlash" + arma + version).SetValue(control, Objeto("muzzleFlash" + arma + version));
        // The tests expect each reload done soon after its clip's length: within 1.1 s for the 1 s
        // pistol and shotgun clips, 1.3 s for the 1.2 s machine-gun clip.
        control.soundPistol = Sonido("soundPistol", 0.3f);
        control.soundPistolReload = Sonido("soundPistolReload", 1);
        control.soundMetralleta = Sonido("soundMetralleta", 0.1f);
        control.soundMetralletaReload = Sonido("soundMetralletaReload", 1.2f);
        control.soundMetralletaSinBalas = Sonido("soundMetralletaSinBalas", 0.5f);
        control.soundEscopeta = Sonido("soundEscopeta", 0.5f);
        control.soundEscopetaReload = Sonido("soundEscopetaReload", 1);
        control.tumbaAudio1 = Sonido("tumbaAudio1", 1);
        control.tumbaAudio2 = Sonido("tumbaAudio2", 1);
        // An empty Rect has zero width, so HitTest never hits these: a point needs x < x + width.
        control.GUIPistol = Gui("GUIPistol", new Rect());
        control.GUIMachineGun = Gui("GUIMachineGun", new Rect());
        control.GUIShotGun = Gui("GUIShotGun", new Rect());
        control.GUITextBalas = Objeto("GUITextBalas").AddComponent<GUIText>();
        control.GUIKilled = Objeto("GUIKilled").AddComponent<GUIText>();
        // Pause covers x 740 to 799 and y 420 to 479, and unpause covers x 0 to 59 at the same
        // height; the tests touch (770, 450) and (50, 450).
        control.GUIButtonPause = Gui("GUIButtonPause", new Rect(740, 420, 60, 60));
        control.GUIButtonUnPause = Gui("GUIButtonUnPause", new Rect(0, 420, 60, 60));
        control.GamePausedGO = Objeto("GamePaused");
        control.GUIEndSpawn = Gui("GUIEndSpawn", new Rect());
        control.SpawnerGO = Objeto("Spawner");
        control.ReadyGO = Objeto("Ready");
        control.ReadyGO.AddComponent<Ready>();
        control.ReadyGO.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        // These templates come from new GameObject rather than Objeto, so they never join the
        // scene: Find and Raycast skip them, and only their Instantiate copies, named with
        // (Clone), take part.
        control.explosion = new GameObject("explosion");
        control.zombiTumba = new GameObject("zombiTumba") { tag = "Enemy" };
        control.zombiTumba.AddComponent<Collider>().radius = 1;
        control.zombiTumba.AddComponent<BR_Bot>().vida = 1;
        control.numPistolBullets = 6;
        control.numMachineGunBullets = 30;
        control.numShotGunBullets = 2;

        GameObject vida = Objeto("Salud");
        vida.AddComponent<GUITexture>();
        vida.AddComponent<AudioSource>();
        Salud salud = vida.AddComponent<Salud>();
        // Twenty-two textures, salud1 to salud22; the tests expect index 21 to show at full health
        // 22.
        salud.ImagenSalud = Enumerable.Range(1, 22).Select(n => new Texture { name = "salud" + n }).ToArray();
        salud.MechanicsGO = mechanics;
        // Three Animators on one object: GetComponent<Animator> would give only the first, so each
        // one is kept in its own field.
        salud.animCamaraLOW = camara.gameObject.AddComponent<Animator>();
        salud.animCamaraMED = camara.gameObject.AddComponent<Animator>();
        salud.animCamaraHIGH = camara.gameObject.AddComponent<Animator>();
        salud.sonidoMuerte = Sonido("sonidoMuerte", 2);

        // The screen centre (400, 240) is straight ahead, so Zombi1 sits at (0, 0, 10); at x 250
        // the ray tilts left, giving about (-3.39, 0, 9.41).
        Delante("Zombi1", "Enemy", 400, 240).AddComponent<BR_Bot>().vida = 3;
        Delante("Zombi2", "Enemy", 250, 240).AddComponent<BR_Bot>().vida = 3;
        // With an interval of 5, this attacker takes one point of health every 5 s while it lives,
        // so the tests see health 21 after 5.1 s.
        BR_BotAttack ataque = Delante("ZombiAtaque", "EnemyAttack", 550, 240).AddComponent<BR_BotAttack>();
        ataque.vida = 3;
        ataque.intervalo = 5;
        Delante("Tumba", "Finish", 250, 100).AddComponent<AudioSource>();
        Delante("TumbaCercana", "TumbaCercana", 550, 100).AddComponent<AudioSource>();

        Objeto("_Manager").AddComponent<_Manager>().nivel = 1;
        Objeto("Spinner").AddComponent<Rotate>();
        // The four buttons are children of _Buttons, so a BroadcastMessage sent to _Buttons
        // reaches them too.
        Transform botones = Objeto("_Buttons").transform;
        Objeto("buyMachinegun", "Untagged", botones).AddComponent<buyMachinegun>();
        Objeto("buyShotgun", "Untagged", botones).AddComponent<buyShotgun>();
        Objeto("RetryBuyMachinegun", "Untagged", botones).AddComponent<RetryBuyMachinegun>();
        Objeto("RetryBuyShotgun", "Untagged", botones).AddComponent<RetryBuyShotgun>();

        // Scene.Add calls Awake on each object in the order the objects were made.
        escena.ForEach(Scene.Add);
        // The spawner's own script is not here: its wave ends after 60 s.
        UnityEngine.Object.Destroy(control.SpawnerGO, 60);
    }

    // touch X Y PHASE, key KEY, click NAME: one frame with that input; wait S: S seconds of frames with none.
    public static string Play(string line)
    {
        // Runs of spaces are dropped; an empty line runs no frame and only reports.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Seconds become a rounded count of Scene.frameLength frames, read with a dot as the
        // decimal mark: wait 3.4 is 170 frames. A bare "wait" goes to the next branch and runs one
        // frame with no input.
        if (w.Length > 1 && w[0] == "wait")
            for (int n = (int)Math.Round(double.Parse(w[1], CultureInfo.InvariantCulture) / Scene.frameLength); n > 0; n--)
                Scene.Step();
        else if (w.Length > 0)
        {
            // Only one touch is made, and its phase is parsed by name (Began, Moved, Stationary,
            // Ended, Canceled); missing fields throw.
            if (w[0] == "touch")
                Input.touches = new[] { new Touch { position = new Vector3(int.Parse(w[1]), int.Parse(w[2]), 0), phase = Enum.Parse<TouchPhase>(w[3]) } };
            if (w[0] == "key")
                Input.keys = new[] { Enum.Parse<KeyCode>(w[1]) };
            // Find sees only active objects, so a click on a missing or hidden name runs the frame
            // with no click.
            if (w[0] == "click")
                GameObject.Find(w[1])?.BroadcastMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            // Input lasts this one frame; clearing it afterwards keeps a touch from repeating
            // through the frames of a later wait.
            Scene.Step();
            Input.touches = new Touch[0];
            Input.keys = new KeyCode[0];
        }
        var shown = new (string, GameObject)[] { ("pistol", control.GUIPistol.gameObject), ("machinegun", control.GUIMachineGun.gameObject),
            ("shotgun", control.GUIShotGun.gameObject), ("pause", control.GUIButtonPause.gameObject), ("unpause", control.GUIButtonUnPause.gameObject),
            ("paused", control.GamePausedGO), ("victory", control.GUIEndSpawn.gameObject), ("ready", control.ReadyGO) };
        // The != on each object is UnityEngine's operator, so a destroyed object counts as null
        // and drops out; a status line reads like "bullets 6 | killed 0 | health 22 | shows:
        // pistol pause ready | level 1".
        return "bullets " + control.GUITextBalas.text + " | killed " + control.GUIKilled.text + " | health " + Salud.nSalud + " | shows:"
            + string.Concat(shown.Where(s => s.Item2 != null && s.Item2.activeSelf).Select(s => " " + s.Item1)) + " | level " + Application.loadedLevelName;
    }

    private static GameObject Objeto(string name, string tag = "Untagged", Transform parent = null)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        escena.Add(go);
        return go;
    }

    private static GUITexture Gui(string name, Rect pixelInset)
    {
        GUITexture gui = Objeto(name).AddComponent<GUITexture>();
        gui.pixelInset = pixelInset;
        return gui;
    }

    private static AudioClip Sonido(string name, float length) => new AudioClip { name = name, length = length };

    // 10 units away through the screen point, with a collider.
    private static GameObject Delante(string name, string tag, int x, int y)
    {
        // The direction is normalized, so the object ends up exactly 10 units from the camera,
        // with a sphere of radius 1 for Raycast to hit.
        Ray ray = camara.ScreenPointToRay(new Vector3(x, y, 0));
        GameObject go = Objeto(name, tag);
        go.transform.position = ray.origin + ray.direction * 10;
        go.AddComponent<Collider>().radius = 1;
        return go;
    }
}
