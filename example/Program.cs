// The start. Unity is not here, so this does the engine's part and no more: it registers the
// scenes, builds the persistent object and the level scene from the scripts, then runs frames from
// commands typed on standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Example : IMeventListener<Mevent> {
	public const float FrameLength = 0.02f;
	public const int PlayerLayer = 8;
	public static readonly List<Mevent.MeventType> Sent = new List<Mevent.MeventType>();
	public static float Clock;
	static readonly Example printer = new Example();
	static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

	public static void Main(string[] args) {
		Start(args.Contains("arm"));
		string line;
		while ((line = Console.ReadLine()) != null) {
			Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
	}

	public void OnMevent(Mevent mevent) {
		Sent.Add(mevent.Type);
		Console.WriteLine("[mevent] " + mevent.Type);
	}

	// A new start: the persistent object, then the level, built at the end of the first frame.
	public static void Start(bool arm) {
		Host.Reset();
		Sent.Clear();
		Clock = 0;
		MeventDispatcher<Mevent>.Instance.AddListener(printer);
		Host.AddScene(SceneLoader.SceneName.Menu.ToString(), () => { });
		Host.AddScene(SceneLoader.SceneName.Level1.ToString(), () => BuildLevel(arm));
		Host.Build(BuildPersistent);
		SceneManager.LoadScene(SceneLoader.SceneName.Level1.ToString());
		Host.Frame(0);
	}

	public static void Run(float seconds) {
		for (float t = 0; t < seconds - FrameLength / 2; t += FrameLength) {
			Host.Frame(FrameLength);
			Clock += FrameLength;
		}
	}

	public static void Command(string[] words) {
		float seconds;
		if (words.Length == 0) {
			return;
		} else if (float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			Run(seconds);
			Camera cam = Camera.main;
			Console.WriteLine("time {0:F2} score {1:F2} car {2} fov {3:F1}", Clock, Dependencies.Get<ScoreManager>().Score,
				Dependencies.Get<Player>().transform.position, cam == null ? 0 : cam.fieldOfView);
		} else if (words[0] == "key") {
			Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
		} else if (words[0] == "axis") {
			Host.Axis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
		} else if (words[0] == "click") {
			buttons[words[1]].onClick.Invoke();
		} else if (words[0] == "inspector") {
			// the editor's part: the button drawn for the field calls the method it names
			Game game = Dependencies.Get<Game>();
			var button = (InspectorButtonAttribute)typeof(Game).GetField(words[1]).GetCustomAttribute(typeof(InspectorButtonAttribute));
			typeof(Game).GetMethod(button.MethodName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
		}
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 size, Vector3 center = default) {
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = center;
		return box;
	}

	static Button MakeButton(string name, Transform parent) {
		return buttons[name] = Make(name, parent).AddComponent<Button>();
	}

	static void BuildPersistent() {
		GameObject go = Make("Persistent");
		go.AddComponent<Persistent>();
		go.AddComponent<LevelMap>();
		go.AddComponent<SceneLoader>();
		go.AddComponent<AudioLowPassFilter>().enabled = false;
		go.AddComponent<MusicPlayer>();
		AudioPlayer audio = go.AddComponent<AudioPlayer>();
		audio.Source = go.AddComponent<AudioSource>();
		audio.Clips = new[] { new AudioClip { name = "LevelComplete" } };
		GenericDialogManager dialog = go.AddComponent<GenericDialogManager>();
		dialog.MessageText = Make("Message", go.transform).AddComponent<Text>();
		dialog.OkButton = MakeButton("OK", go.transform);
		go.AddComponent<ExceptionInformer>();
		go.AddComponent<TrackingWrapper>();
	}

	static GameObject Vehicle(VehicleType type) {
		GameObject car = Make(type.ToString());
		car.tag = "Player";
		car.layer = PlayerLayer;
		car.AddComponent<Rigidbody>();
		Box(car, new Vector3(2, 1, 4));
		Player player = car.AddComponent<Player>();
		car.AddComponent<AntiStuck>().RaycastMask = ~(1 << PlayerLayer);
		car.AddComponent<devm.CarController>();
		car.AddComponent<devm.CarUserControl>();
		car.AddComponent<PathRecorder>();
		var wheels = new List<WheelEffects>();
		foreach (float x in new[] { -1f, 1f }) {
			foreach (float z in new[] { -1.5f, 1.5f }) {
				GameObject wheel = Make("Wheel", car.transform, x, -0.2f, z);
				wheel.AddComponent<WheelCollider>().radius = 0.4f;
				WheelEffects effects = wheel.AddComponent<WheelEffects>();
				effects.DustShapeFx = Make("Dust", wheel.transform);
				effects.DustShapeFx.AddComponent<ParticleSystem>();
				wheels.Add(effects);
			}
		}
		player.Wheels = wheels.ToArray();
		GameObject tail = Make("Tail", car.transform, 0, 0, -2);
		tail.AddComponent<ParticleSystem>();
		tail.AddComponent<ParticleTailEmitter>().Wheels = player.Wheels;
		return Host.Prefab(car);
	}

	static GameObject Carrier<T>(string name, bool dust) where T : DropShip {
		GameObject go = Make(name);
		T carrier = go.AddComponent<T>();
		carrier.Audio = go.AddComponent<AudioSource>();
		if (dust) {
			carrier.DustParticles = Make("Dust", go.transform).AddComponent<ParticleSystem>();
		}
		return Host.Prefab(go);
	}

	static void BuildLevel(bool arm) {
		GameObject managers = Make("Managers");
		managers.AddComponent<VehicleMap>().Vehicles = new[] { Vehicle(VehicleType.Buggy), Vehicle(VehicleType.Truck) };
		Game game = managers.AddComponent<Game>();
		game.DropArmPrefab = Carrier<DropArm>("DropArm", false);
		game.DropShipPrefab = arm ? game.DropArmPrefab : Carrier<DropShip>("DropShip", true);
		managers.AddComponent<ScoreManager>();
		GameObject ghost = Host.Prefab(Make("Ghost"));
		ghost.AddComponent<Ghost>();
		managers.AddComponent<GhostManager>().GhostPrefab = ghost;

		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<ChaseCamera>();
		GameObject shadow = Make("Shadow Camera", null, 0, 50, 0);
		shadow.AddComponent<Camera>();
		shadow.AddComponent<ShadowRenderer>().ReplaceShader = new Shader { name = "Shadow" };
		GameObject skidmarks = Make("Skidmarks");
		skidmarks.tag = "Skidmarks";
		skidmarks.AddComponent<Skidmarks>();

		// soft ground everywhere, a hard road along z
		Box(Make("Ground"), new Vector3(400, 1, 400), new Vector3(0, -0.5f, 0)).gameObject.tag = "Ground";
		Box(Make("Road"), new Vector3(8, 1, 200), new Vector3(0, -0.49f, 0));
		Make("Spawn", null, 0, 0.5f, 0).AddComponent<PlayerSpawn>();

		var pickups = new List<GameObject>();
		for (int i = 1; i <= 3; i++) {
			pickups.Add(Make("Pickup" + i, null, 0, 0.5f, 20 * i));
		}
		managers.AddComponent<PickupManager>().Pickups = pickups.ToArray();
		GameObject zone = Make("PickupZone", null, 0, 0, 80);
		Box(zone, new Vector3(10, 4, 10)).isTrigger = true;
		zone.AddComponent<PickupZone>().PickupEnabledObjects = new[] { Make("Beacon", zone.transform) };

		GameObject worm = Make("Worm", null, 40, 0, -40);
		worm.AddComponent<ParticleSystem>();
		worm.AddComponent<WormTailEmitter>().DrawSkidmarks = true;
		managers.AddComponent<MonsterManager>().Monsters = new[] { worm.transform };
		GameObject decoy = Make("Decoy", null, 30, 0, 30);
		decoy.AddComponent<Decoy>().PulseRing = Make("PulseRing", decoy.transform).transform;

		GameObject hud = Make("HUD");
		GameObject label = Make("Difficulty", hud.transform);
		label.AddComponent<Text>();
		label.AddComponent<DifficultyLabel>();
		TextEffectAnimator title = Make("Title", hud.transform).AddComponent<TextEffectAnimator>();
		Make("Text", title.transform).AddComponent<Text>();
		title.SpeedCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		title.OverrideText = "Collect every pickup";
		GameMenu menu = Make("GameMenu", hud.transform).AddComponent<GameMenu>();
		menu.RetryBtn = MakeButton("Retry", menu.transform);
		menu.MenuBtn = MakeButton("Menu", menu.transform);
		Make("DebugPusher").AddComponent<DebugPusher>();
	}
}
