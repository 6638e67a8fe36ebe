// Example host: does the Unity player's part. It builds the game's three scenes as their scene
// files would (build indexes 0, 1, 2), starts at scene 0 and plays commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// One clip is shared by all three scenes. PlayOneShot writes its name to the log as "sound
    /// click", which the tests look for.
    /// </summary>
    static AudioClip click = new AudioClip { name = "click" };

    public static void Main()
    {
        // Scene 0 is built and has run one frame before the first command is read, so a click can
        // reach its behaviours at once.
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Console.WriteLine(Run(line));
    }

    // A fresh start at scene 0, with no object, preference or invoke left from before.
    public static void Start()
    {
        // The order of the arguments is the build index: Menu is 0, LevelList 1 and Gameplay 2.
        // Start clears everything, builds scene 0 and sends Awake to its behaviours.
        SceneManager.Start(Menu, LevelList, Gameplay);
        // This first frame runs Start and Update of the menu's behaviours.
        SceneManager.Step();
    }

    // Plays one command and answers with the status line. Clicks, keys and touches are followed by
    // one frame, so that a scene they load has started.
    public static string Run(string line)
    {
        // Split drops repeated spaces. A blank line gives no words, so verb is "" and the line
        // falls to the unknown-command answer.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        if (verb == "click" && words.Length > 1)
        {
            // Click answers null when a button was found, even a locked level button that did
            // nothing, and then the frame below runs. An error answer is returned at once, with no
            // frame.
            string said = Click(words[1], words.Length > 2 ? words[2] : null);
            if (said != null) return said;
        }
        else if (verb == "key" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key))
        {
            // The key counts as down for the next Step only, because Step clears Input.down at its
            // end. An unknown key name falls to the unknown-command answer.
            Input.down.Add(key);
            SceneManager.Step();
        }
        else if (verb == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // Seconds become whole frames of 1/64 s, rounded to nearest: wait 4.5 is 288 frames,
            // wait 0.1 is 6.4, rounded to 6, and wait 0 runs none and only reads the status. The
            // clock moves by frame times Time.timeScale, so while the scale is 0 the frames pass
            // without moving it. Unlike the other commands, no extra EndFrame and Step follow.
            for (int i = 0; i < Math.Round(seconds / SceneManager.frame); i++) SceneManager.Step();
            return Status();
        }
        else if (verb == "touch" && words.Length == 3)
        {
            GameObject a = Named(words[1]), b = Named(words[2]);
            // Names are looked up among active and hidden objects alike. When both names are
            // unknown, the first one is reported.
            if (a == null || b == null) return "unknown name: " + (a == null ? words[1] : words[2]);
            // Touch only delivers OnCollisionEnter, and it does nothing if either object is
            // hidden. The frame below then lets the effects run.
            SceneManager.Touch(a, b);
        }
        else return "unknown command: " + line;
        // EndFrame first removes what was destroyed and builds any scene the command asked for, so
        // the Step after it runs Start in the new scene.
        SceneManager.EndFrame();
        SceneManager.Step();
        return Status();
    }

    /// <summary>
    /// Finds the first object with that name in creation order, hidden ones included, unlike
    /// GameObject.Find. Objects kept from an earlier scene come first, so they win over a
    /// same-named object of the loaded scene.
    /// </summary>
    public static GameObject Named(string name) { return SceneManager.objects.Find(o => o.name == name); }

    // A button of the loaded scene calls that public method of its behaviour. A button with a
    // number is level button N, which takes no click while Lock N shows.
    static string Click(string method, string number)
    {
        // Only active objects built by the loaded scene, from sceneStart on, are searched, so kept
        // objects and hidden dialogs take no clicks. DeclaredOnly matches only methods that the
        // behaviour's own class declares. The first behaviour that has the method takes the click.
        foreach (GameObject o in SceneManager.objects.Skip(SceneManager.sceneStart).Where(o => o.activeSelf))
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>())
            {
                MethodInfo info = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (info == null) continue;
                // A method with no parameters is called as is. Any other method is treated as a
                // level button and gets the number as its one argument.
                if (info.GetParameters().Length == 0)
                    info.Invoke(b, null);
                else
                {
                    // A missing or non-numeric number, or one with no Lock object, is an unknown
                    // button. Example: click GamePlay 2 while Lock2 is shown calls nothing, yet
                    // the answer is null and a frame still runs.
                    GameObject lockObject = int.TryParse(number, out int n) ? Named("Lock" + n) : null;
                    if (lockObject == null) return "unknown button: " + method + " " + number;
                    if (!lockObject.activeSelf) info.Invoke(b, new object[] { n });
                }
                return null;
            }
        // No active behaviour of the loaded scene declares that method.
        return "unknown button: " + method;
    }

    static string Status()
    {
        // OpenLevels reads 0 when it was never saved. The tests match on the exact " | "-joined
        // form built here.
        string status = "scene " + Application.loadedLevel + " | OpenLevels " + PlayerPrefs.GetInt("OpenLevels");
        if (Application.loadedLevel == 1)
            status += " | locks [" + string.Join(",", Enumerable.Range(1, 20).Where(n => GameObject.Find("Lock" + n) != null)) + "]";
        if (Application.loadedLevel == 2)
        {
            // The gameplay objects are looked up with Named, so they are found even while hidden.
            // Gameplay builds Timer, Crane and Truck.
            Text timer = Named("Timer").GetComponent<Text>();
            // The timer counts as red only when its colour equals Color.red field by field: r 1, a
            // 1, others 0.
            status += " | timer " + timer.text + (timer.color.Equals(Color.red) ? " red" : "")
                + " | shown " + Showing("WinDialog", "LoseDialog", "PauseDialog")
                + " | cameras " + Showing("MainCamera", "CraneCamera", "TruckCamera", "FrontCamera", "FrontCamera1", "FrontCamera2")
                + " | driving [" + string.Join(",", new[] { "Crane", "Truck" }.Where(v => Named(v).GetComponent<RCCCarControllerV2>().enabled)) + "]";
        }
        return status;
    }

    /// <summary>
    /// Lists, in the given order, only the names GameObject.Find sees, which means only active
    /// objects.
    /// </summary>
    static string Showing(params string[] names) { return "[" + string.Join(",", names.Where(n => GameObject.Find(n) != null)) + "]"; }

    /// <summary>
    /// The object is created inactive, so Awake, Start and Update skip its behaviours and
    /// GameObject.Find misses it until SetActive(true).
    /// </summary>
    static GameObject Hidden(string name)
    {
        GameObject o = new GameObject(name);
        o.SetActive(false);
        return o;
    }

    /// <summary>
    /// Each scene builder creates objects and sets fields as the scene file would. EndFrame then
    /// sends Awake to the new behaviours in creation order, which is also the order of every later
    /// Start and Update pass.
    /// </summary>
    static void Menu()
    {
        MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        menu.Source = menu.gameObject.AddComponent<AudioSource>();
        menu.clip = click;
    }

    static void LevelList()
    {
        LevelController list = new GameObject("LevelController").AddComponent<LevelController>();
        list.audio = list.gameObject.AddComponent<AudioSource>();
        list.OnButtonClick = click;
        list.Locks = Enumerable.Range(1, 20).Select(n => new GameObject("Lock" + n)).ToArray();
        list.Loading = Hidden("Loading");
        // Level n gets position (n - 1) % 10 and a 120 s limit. For example, level 3 gives 2,
        // which is Position3, and level 13 wraps to Position3 too.
        list.levels = Enumerable.Range(1, 20).Select(n => new LevelManager { position = (PlayerPosition)((n - 1) % 10), Time = 120 }).ToArray();
        new GameObject("Ad Controller").AddComponent<GoogleMobileAdsDemoScript>();
    }

    static void Gameplay()
    {
        new GameObject("Ad Controller").AddComponent<GoogleMobileAdsDemoScript>();
        CustomController game = new GameObject("GameController").AddComponent<CustomController>();
        game.audio = game.gameObject.AddComponent<AudioSource>();
        game.OnButtonClick = click;
        // All ten paths start hidden. The tests expect the level set-up to show some of them.
        game.Paths = Enumerable.Range(1, 10).Select(n => Hidden("Path" + n)).ToArray();
        game.timeText = new GameObject("Timer").AddComponent<Text>();
        game.MainCamera = new GameObject("MainCamera");
        game.FrontCamera = Hidden("FrontCamera");
        game.FrontCamera1 = Hidden("FrontCamera1");
        game.FrontCamera2 = Hidden("FrontCamera2");
        game.loseDialog = Hidden("LoseDialog");
        game.pauseDialog = Hidden("PauseDialog");
        GameObject win = Hidden("WinDialog");

        // The real container and the crane's one rest, kinematic and without gravity, until dropped.
        game.Crane = new GameObject("Crane");
        game.Crane.AddComponent<Rigidbody>();
        game.Crane.AddComponent<RCCCarControllerV2>();
        game.Crane.AddComponent<Animation>();
        // Within this scene only Cube, CraneContainer, Truck and FinalDestination get a tag. Every
        // other object keeps Untagged.
        game.Cube = new GameObject("Cube") { tag = "cube" };
        game.Container = new GameObject("Container");
        Rigidbody body = game.Container.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        GameObject craneContainer = Hidden("CraneContainer");
        craneContainer.tag = "Container";
        body = craneContainer.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        // Only the crane's container gets a MeshCollider. The tests expect loading it onto the
        // truck to turn it off.
        craneContainer.AddComponent<MeshCollider>();

        game.Truck = new GameObject("Truck") { tag = "Player" };
        game.Truck.AddComponent<RCCCarControllerV2>();
        TruckHit truckHit = game.Truck.AddComponent<TruckHit>();
        // TruckHit and Hit get the same hidden WinDialog object, and Hit shares game.loseDialog.
        truckHit.COntainer = craneContainer;
        truckHit.WinDialog = win;
        // Flatbed is a child of the truck. The tests expect the crane's container to end up
        // parented to it.
        new GameObject("Flatbed").transform.SetParent(game.Truck.transform);
        new GameObject("FinalDestination") { tag = "FinalDestination" };

        Hit hit = game.Crane.AddComponent<Hit>();
        // The Animation component sits on the Crane object itself, which is what this field
        // receives.
        hit.animation = game.Crane;
        hit.Truck = game.Truck;
        hit.CranCamera = new GameObject("CraneCamera");
        hit.TruckCamera = new GameObject("TruckCamera");
        hit.Container = game.Container;
        hit.CraneContainer = craneContainer;
        hit.mainCamera = game.MainCamera;
        hit.Windialog = win;
        hit.LoseDialog = game.loseDialog;
    }
}
