/*
 * Builds the game scene's objects in code under one root named "game" and fills GameManager's
 * fields. It then sends each active object Awake and OnEnable, and only once all of those have
 * run, Start, which is the order the engine uses for a loaded scene. Load with a regime and a
 * choice first writes the choice through PlayerData into PlayerPrefs, where the starting scripts
 * read it. Make hangs objects on the static root, so Load sets root first and destroys any earlier
 * scene. Drive then moves the player's car frame by frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "game" scene built in code as the Unity scene holds it, loaded in the engine's order.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// 1/32 is exact in binary, so the time sum in Drive never rounds: Drive(10) runs exactly 320
	/// frames.
	/// </summary>
	private const float Frame = 1f / 32f;
	public static GameObject root;
	public static Transform canvas;

	/// <summary>
	/// Makes and saves the menu's choice, a mission's level or the free ride's car, then loads.
	/// </summary>
	public static GameManager Load(GameRegime regime, string choice)
	{
		// Saved progress is read first, so the choice overwrites only its own field and SaveData
		// writes the rest back unchanged.
		PlayerData.instance.LoadData();
		PlayerData.GameRegime = regime;
		if (choice != null && regime == GameRegime.Mission)
		{
			// A non-number throws FormatException. For example, "3" gives level 3, whose mission
			// TaskController.Init takes from tasks[2].
			PlayerData.missionLevel = int.Parse(choice);
		}
		else if (choice != null)
		{
			// Any other regime takes a car name, and a name outside CarType throws
			// ArgumentException.
			PlayerData.instance.currentCar = System.Enum.Parse<CarType>(choice);
		}
		PlayerData.instance.SaveData();
		return Load();
	}

	public static GameManager Load()
	{
		if (root != null)
		{
			Object.Destroy(root);
		}
		root = new GameObject("game");
		canvas = Make("Canvas").transform;
		GameManager manager = Make("GameManager").AddComponent<GameManager>();
		// Each public GameObject field declared on GameManager itself, not inherited, becomes a
		// canvas child named after the field.
		foreach (System.Reflection.FieldInfo field in typeof(GameManager).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.DeclaringType == typeof(GameManager)))
		{
			// Everything else starts hidden; for example, lowOnButton is hidden while lowOffButton
			// shows.
			bool shown = field.Name == "playerMark" || field.Name == "lightOff" || field.Name.EndsWith("OffButton");
			field.SetValue(manager, Make(field.Name, canvas, shown));
		}
		// Needs the objects made by the loop above; the child Text holds the button's label.
		foreach (GameObject button in new[] { manager.interactionButtonGO, manager.interactionRepairButtonGO })
		{
			button.AddComponent<Button>();
			Make("Text", button.transform).AddComponent<Text>();
		}
		manager.moneyText = Make("moneyText", canvas).AddComponent<Text>();
		manager.fuelSlider = Make("fuelSlider", canvas).AddComponent<Slider>();
		manager.breakingSlider = Make("breakingSlider", canvas).AddComponent<Slider>();
		manager.popupInfo = Screen<PopupInfo>("popupInfo");
		manager.winMenu = Screen<WinScreen>("winMenu");
		manager.taskCompletionMenu = Screen<WinScreen>("taskCompletionMenu");
		manager.pull = Make("pull", canvas).AddComponent<MonoPull>();
		for (int i = 0; i < 3; i++)
		{
			Make("Popup", manager.pull.transform).AddComponent<InGamePopup>().gameObject.AddComponent<Text>();
		}
		manager.taskController = Make("taskController").AddComponent<TaskController>();
		manager.taskController.gameGUI = Make("gameGUI", canvas);
		// Levels 1 to 30: the car cycles through the five types, the reward is 100 per level, and
		// only odd levels get a start. Level 3 gives TimberHarvester, 300 and a start at (30, 0,
		// 100).
		manager.taskController.tasks = Enumerable.Range(1, 30).Select(level => new Task
		{
			carType = (CarType)((level - 1) % 5),
			reward = 100 * level,
			startPosition = level % 2 == 1 ? StartPosition(level) : null
		}).ToArray();
		manager.freeRideTaskController = Make("freeRideTaskController").AddComponent<FreeRideTaskController>();
		// One task per car type, paying 50 plus 10 times the type's index, so LoggingTruck (3)
		// pays 80.
		manager.freeRideTaskController.tasks = System.Enum.GetValues<CarType>().Select(type => new Task { carType = type, reward = 50 + 10 * (int)type }).ToArray();
		manager.botController = Make("botController").AddComponent<BotController>();
		// Two bots built inactive; BotController.Init activates them.
		manager.botController.bots = Enumerable.Range(1, 2).Select(i => Make("Bot" + i, null, false).AddComponent<Collider>().gameObject).ToArray();
		manager.fogOfWar = Make("fogOfWar").AddComponent<FogOfWar>();
		manager.fogOfWar.pieces = Enumerable.Range(0, 5).Select(i => At(Make("Fog" + i, manager.fogOfWar.transform), 0f, 0f, 40f * i).gameObject).ToArray();
		manager.cars = System.Enum.GetValues<CarType>().Select(Car).ToArray();
		manager.resPoints = new[] { At(Make("Garage"), -200f, 0f, 0f), At(Make("FuelStation"), 200f, 0f, 0f), At(Make("Camp"), 0f, 0f, 300f) };
		Make("Camera").AddComponent<RCCCarCamera>();
		AudioManager audio = Make("AudioManager").AddComponent<AudioManager>();
		Make("win", audio.transform).AddComponent<AudioSource>();
		Make("fail", audio.transform).AddComponent<AudioSource>();
		At(Make("GameOverZone"), 0f, -50f, 0f).gameObject.AddComponent<GameOver>().gameObject.AddComponent<Collider>();
		for (int i = 1; i <= 3; i++)
		{
			At(Make("Tree" + i), 30f * i, 0f, 20f).gameObject.AddComponent<HighlightTree>().gameObject.AddComponent<MeshRenderer>().gameObject.AddComponent<Collider>();
		}

		// One snapshot, taken after everything exists, so Awake and Start reach the same objects.
		// Objects inactive now, such as bots and screens, get neither.
		Transform[] loaded = Object.FindObjectsOfType<Transform>();
		foreach (Transform loadedObject in loaded)
		{
			// Every Awake and OnEnable run before any Start, so Start can use what other scripts'
			// Awake set, such as AudioManager.instance.
			loadedObject.gameObject.SendMessage("Awake");
			loadedObject.gameObject.SendMessage("OnEnable");
		}
		foreach (Transform loadedObject in loaded)
		{
			loadedObject.gameObject.SendMessage("Start");
		}
		return manager;
	}

	/// <summary>
	/// The player's car drives forward for the given seconds of frames while its engine runs.
	/// </summary>
	public static void Drive(float seconds)
	{
		Transform car = GameManager.instance.playerTransform;
		RCCCarControllerV2 controller = car.GetComponent<RCCCarControllerV2>();
		for (float time = 0f; time < seconds; time += Frame)
		{
			// Speed is set by hand: 10 units a second while the engine runs, and 0 once it has
			// stopped, for example for lack of fuel.
			controller.speed = controller.engineRunning ? 10f : 0f;
			// Scaled by timeScale, so a paused game (0) leaves the car in place while frames still
			// pass. At 1, each frame moves 0.3125 along the car's forward axis, or 100 units over
			// 10 seconds.
			car.Translate(0f, 0f, controller.speed * Frame * Time.timeScale, car);
			MonoBehaviour.Step(Frame);
		}
		controller.speed = 0f;
	}

	/// <summary>
	/// Unparented objects go under root, so root must exist first; every other object leaves the
	/// root list once parented, so only "game" stays a root.
	/// </summary>
	private static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject made = new GameObject(name);
		made.transform.SetParent(parent ?? root.transform);
		made.SetActive(active);
		return made;
	}

	private static Transform At(GameObject placed, float x, float y, float z)
	{
		placed.transform.position = new Vector3(x, y, z);
		return placed.transform;
	}

	/// <summary>
	/// On a slope, turned 30 degrees about the x axis.
	/// </summary>
	private static Transform StartPosition(int level)
	{
		Transform start = At(Make("Start" + level), 10f * level, 0f, 100f);
		// These are sin 15° and cos 15° about x, which turn the car's up axis to about (0, 0.866,
		// 0.5).
		start.rotation = new Quaternion { x = 0.2588f, w = 0.9659f };
		return start;
	}

	private static T Screen<T>(string name) where T : Component, new()
	{
		GameObject screen = Make(name, canvas, false);
		screen.AddComponent<Text>();
		return screen.AddComponent<T>();
	}

	/// <summary>
	/// A car of the type; the KRAZ has no headlights, the timber harvester has its crane's hand.
	/// </summary>
	private static CarView Car(CarType type)
	{
		// Cars stand 20 apart on x by type index: UAZ at 0, KRAZ at 20, TowTruck at 80.
		GameObject car = At(Make(type.ToString()), 20f * (int)type, 0f, 0f).gameObject;
		car.tag = "Player";
		CarView view = car.AddComponent<CarView>();
		view.type = type;
		view.view = car;
		car.AddComponent<RCCCarControllerV2>();
		car.AddComponent<Collider>();
		Make("Exhaust", car.transform).AddComponent<ParticleSystem>();
		Transform dirt = Make("DirtParticles", car.transform).transform;
		for (int i = 0; i < 3; i++)
		{
			Make("Dirt" + i, dirt).AddComponent<ParticleSystem>();
		}
		if (type != CarType.KRAZ)
		{
			HeadLights lights = Make("HeadLights", car.transform).AddComponent<HeadLights>();
			lights.nearLights = Make("nearLights", lights.transform, false);
			lights.farLights = Make("farLights", lights.transform, false);
		}
		if (type == CarType.TimberHarvester)
		{
			Make("hand", car.transform).AddComponent<Collider>();
		}
		return view;
	}
}
