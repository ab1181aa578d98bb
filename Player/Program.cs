// Stands in for the Unity engine's player and for the game's two scene files: it builds "Loader" and
// "Gameplay" in code from the scripts in src/, then runs them frame by frame from typed commands.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Game
{
    /// <summary>
    /// Order matters: BuildGameplay treats index 0 as the controls' parent, hides index 2 onward
    /// and hands each index to GameOverManager by position.
    /// </summary>
    static readonly string[] screenNames = { "Controls", "Navigation", "FuelEmpty", "Crush", "Complete", "Pause" };
    /// <summary>
    /// The object last given a drag command: a new object gets OnBeginDrag before its first OnDrag,
    /// and OnEndDrag goes on release only to this one.
    /// </summary>
    static GameObject dragging;

    /// <summary>
    /// Frames run only on a frames command; the loop ends when Application.Quit sets hasQuit or
    /// input runs out.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null) Do(line);
    }

    /// <summary>
    /// LoadScene only records a pending load, so LoadPending builds Loader now; since loading
    /// unloads first, a second Start drops the scene already loaded.
    /// </summary>
    public static void Start()
    {
        SceneManager.scenes["Loader"] = BuildLoader;
        SceneManager.scenes["Gameplay"] = BuildGameplay;
        SceneManager.LoadScene("Loader");
        SceneManager.LoadPending();
    }

    static void BuildLoader()
    {
        // AddComponent sends Awake and OnEnable at once on an active object, so the Slider goes
        // first to be there when GameLoader gets them.
        var bar = Make("LoadingBar", null, default, true);
        bar.AddComponent<Slider>();
        bar.AddComponent<GameLoader>();
    }

    static void BuildGameplay()
    {
        var truck = Make("Truck", null, new(0, 1, 0));
        truck.AddComponent<Rigidbody>();
        truck.AddComponent<AudioSource>();
        // Even indices sit at x = -1 and the first two at z = 1.5: front-left (-1, -0.5, 1.5),
        // front-right, rear-left, rear-right, the order Show and the tests use.
        var wheels = new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" }
            .Select((n, i) => Make(n, truck.transform, new(i % 2 == 0 ? -1 : 1, -0.5f, i < 2 ? 1.5f : -1.5f)).AddComponent<WheelCollider>())
            .ToArray();
        Add<CarController>(truck, ("m_WheelColliders", wheels));
        Add<BodyCenter>(truck, ("m_CenterOfMass", Make("CenterOfMass", truck.transform, new(0, -0.6f, 0)).transform));

        var camera = Make("Main Camera", null, new(0, 2, -6));
        camera.AddComponent<Camera>();
        // Children of the truck move with it: with the truck at y = 1 these sit at world (0, 1.5,
        // -6) and (0, 1.5, 4).
        Add<MainCamera>(camera, ("m_FollowPoint", Make("FollowPoint", truck.transform, new(0, 0.5f, -6)).transform),
            ("m_LookAtPoint", Make("LookAtPoint", truck.transform, new(0, 0.5f, 4)).transform));
        // GetComponents returns the effects in the order they were added, which is the order the
        // downgrade test expects them to be switched off.
        camera.AddComponent<MotionBlur>();
        camera.AddComponent<Fisheye>();
        camera.AddComponent<VignetteAndChromaticAberration>();
        camera.AddComponent<NoiseAndScratches>();
        camera.AddComponent<Bloom>();
        camera.AddComponent<Antialiasing>();

        var ground = Make("Ground", null, default);
        ground.tag = "Ground";
        ground.AddComponent<Collider>();
        var checkpoint = Make("Checkpoint", null, new(0, 0, 300));
        checkpoint.tag = "Checkpoint";
        checkpoint.AddComponent<Collider>();
        checkpoint.AddComponent<Checkpoint>();

        var screens = screenNames.Select(n => Make(n, null, default, true)).ToArray();
        var controls = screens[0].transform;
        // Hiding Controls makes these children inactive in the hierarchy, so Find then refuses
        // press, release and drag on them.
        Make("Wheel", controls, new(200, 200, 0), true).AddComponent<SteeringWheel>();
        Make("Gas", controls, new(1700, 200, 0), true).AddComponent<Gas>();
        Make("Brake", controls, new(1500, 200, 0), true).AddComponent<Break>();
        var gear = Make("Gear", controls, new(1600, 400, 0), true);
        gear.AddComponent<Image>();
        Add<GearBox>(gear, ("m_GeardDriveImage", new Sprite { name = "drive" }), ("m_GeardReverseImage", new Sprite { name = "reverse" }));
        Gauge<Speedometer>("Speedometer", 800);
        Gauge<Tahometer>("Tachometer", 1100);
        Gauge<FuelMeter>("FuelMeter", 950);
        var fps = Make("FPS", null, new(50, 1030, 0), true);
        Add<FPS>(fps, ("m_TextField", fps.AddComponent<Text>()));

        // FuelEmpty, Crush, Complete and Pause start hidden; SetActive sends nothing here since
        // these objects hold no component but their transform.
        foreach (var screen in screens.Skip(2)) screen.SetActive(false);
        Add<GameOverManager>(Make("GameOver", null, default), ("m_Controls", screens[0]), ("m_Navigation", screens[1]),
            ("m_FuelEmptyScreen", screens[2]), ("m_CrushScreen", screens[3]), ("m_CompleteScreen", screens[4]), ("m_PauseScreen", screens[5]));
    }

    /// <summary>
    /// Adding a RectTransform replaces the plain Transform, so parent and position are set after
    /// it; localPosition is offset from the parent's position, or is the world position when there
    /// is no parent.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 at, bool ui = false)
    {
        var o = new GameObject(name);
        if (ui) o.AddComponent<RectTransform>();
        o.transform.parent = parent;
        o.transform.localPosition = at;
        return o;
    }

    /// <summary>Fills the script's inspector fields by name, as the engine does from a scene file.</summary>
    static void Add<T>(GameObject o, params (string field, object value)[] fields) where T : Component, new()
    {
        // Awake and OnEnable run inside AddComponent, before this loop sets the fields, so the
        // script first sees them from Start, on the next frame; each name must match a non-public
        // instance field of T.
        var script = o.AddComponent<T>();
        foreach (var (field, value) in fields) typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }

    static void Gauge<T>(string name, float x) where T : Component, new()
    {
        var gauge = Make(name, null, new(x, 100, 0), true);
        // Show and the tests read the arrow's angle by this name.
        Add<T>(gauge, ("m_Arrow", Make(name + " Arrow", gauge.transform, default, true).transform));
    }

    public static void Do(string line)
    {
        // Blank lines are ignored; missing or unparsable arguments, an unknown key and a Find
        // failure are printed with the line, and the loop goes on.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            Command(words);
        }
        catch (Exception e) when (e is ArgumentException or IndexOutOfRangeException or FormatException)
        {
            Console.WriteLine($"{line}: {e.Message}");
        }
    }

    static void Command(string[] words)
    {
        var pointer = new PointerEventData();
        switch (words[0])
        {
            case "frames":
                for (int i = int.Parse(words[1]); i > 0; i--) EngineLoop.Frame();
                break;
            case "press":
                Find(words[1]).GetComponent<IPointerDownHandler>()?.OnPointerDown(pointer);
                break;
            case "release":
                var released = Find(words[1]);
                released.GetComponent<IPointerUpHandler>()?.OnPointerUp(pointer);
                if (dragging == released) released.GetComponent<IEndDragHandler>()?.OnEndDrag(pointer);
                dragging = null;
                break;
            case "drag":
                var dragged = Find(words[1]);
                // For drag Wheel 200 300 -100 100 the pointer is at (200, 300), having come from
                // (300, 200).
                pointer.position = new(float.Parse(words[2]), float.Parse(words[3]));
                pointer.delta = new(float.Parse(words[4]), float.Parse(words[5]));
                if (dragging != dragged) dragged.GetComponent<IBeginDragHandler>()?.OnBeginDrag(pointer);
                dragging = dragged;
                dragged.GetComponent<IDragHandler>()?.OnDrag(pointer);
                break;
            case "key":
                // The key only counts from the next frames command: Input moves it to down at the
                // start of a frame.
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "click":
                // click X M calls M on every component of X that has it, printing a no-receiver
                // line when none does.
                Find(words[1]).SendMessage(words[2]);
                break;
            case "speed":
                Find("Truck").GetComponent<Rigidbody>().velocity = new(0, 0, float.Parse(words[1]));
                break;
            case "touch":
                // Both objects must be active; the target's Collider is the message's single
                // argument.
                Find("Truck").SendMessage("OnTriggerEnter", Find(words[1]).GetComponent<Collider>());
                break;
            case "pref":
                PlayerPrefs.SetString(words[1], words[2]);
                break;
            case "downgrade":
                Console.WriteLine(QualityManager.DowngradeSettings(Find("Main Camera").GetComponent<Camera>()));
                break;
            case "apply":
                QualityManager.ApplySettings(Find("Main Camera").GetComponent<Camera>());
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine($"unknown command: {words[0]}");
                break;
        }
    }

    /// <summary>Only what is on screen can be pressed or touched.</summary>
    static GameObject Find(string name) =>
        GameObject.Find(name) is { activeInHierarchy: true } o ? o : throw new ArgumentException($"no {name} in the scene");

    static float Angle(string name) => GameObject.Find(name).transform.rotation.eulerAngles.z;

    static void Show()
    {
        Console.WriteLine($"scene {SceneManager.activeScene}, time scale {Time.timeScale}");
        // The Loader scene holds only the bar.
        if (SceneManager.activeScene == "Loader")
        {
            Console.WriteLine($"slider {GameObject.Find("LoadingBar").GetComponent<Slider>().value:0.###}");
            return;
        }
        Console.WriteLine($"arrows: speed {Angle("Speedometer Arrow"):0.#}, revs {Angle("Tachometer Arrow"):0.#}, fuel {Angle("FuelMeter Arrow"):0.#}; " +
            $"gear {GameObject.Find("Gear").GetComponent<Image>().sprite.name}; wheel {Angle("Wheel"):0.#}; fps {GameObject.Find("FPS").GetComponent<Text>().text}");
        Console.WriteLine("screens: " + string.Join(" ", screenNames.Where(n => GameObject.Find(n).activeSelf)));
        var truck = GameObject.Find("Truck");
        var audio = truck.GetComponent<AudioSource>();
        var front = GameObject.Find("WheelFL").GetComponent<WheelCollider>();
        var rear = GameObject.Find("WheelRL").GetComponent<WheelCollider>();
        // WheelFL and WheelRL stand for the front and rear axles.
        Console.WriteLine($"truck: speed {CarController.s_Speed:0.##}, revs {CarController.s_RPM}, fuel {CarController.s_Fuel:0.###}, steer {front.steerAngle:0.#}, " +
            $"motor {front.motorTorque:0}/{rear.motorTorque:0}, brake {front.brakeTorque:0}/{rear.brakeTorque:0}, pitch {audio.pitch:0.##}, volume {audio.volume:0.##}");
        var camera = GameObject.Find("Main Camera");
        // Keeps enabled behaviours from Bloom's namespace, where the six image effects live, so
        // the plain Camera is left out.
        var effects = camera.GetComponents<Behaviour>().Where(b => b.enabled && b.GetType().Namespace == typeof(Bloom).Namespace);
        Console.WriteLine($"centre of mass {truck.GetComponent<Rigidbody>().centerOfMass}; camera {camera.transform.position}; " +
            "effects: " + string.Join(" ", effects.Select(b => b.GetType().Name)));
    }
}
