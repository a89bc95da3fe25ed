/*
 * Each test starts the example game in a new temporary save folder, runs its frames for a given
 * number of seconds, drives it with text commands and then checks its objects, the events in
 * Example.Sent and the console text. Start sets Application.persistentDataPath, writes save.json
 * when one is given, points the console at a new StringWriter and only then calls Example.Start.
 * Every test begins with Start or PlayThrough, so Out and the folder belong to the running test.
 * Parallel runs are turned off for the assembly, since these static values and the console are
 * shared.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Mevent.MeventType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test per job of the game, through the example's scene and the engine stand-in's frames.
public class Jobs {
	/// <summary>
	/// Replaced by each Start, so it holds only what the current test's game wrote to the console.
	/// </summary>
	internal static StringWriter Out;
	internal static GameObject Car => Dependencies.Get<Player>().gameObject;
	/// <summary>
	/// First throws when nothing live has the type, so checks for absence use Host.Live directly.
	/// </summary>
	internal static T Find<T>() => Host.Live<T>().First();
	internal static void Run(float seconds) => Example.Run(seconds);
	/// <summary>
	/// "axis Vertical 1" reaches Example.Command as the three words axis, Vertical and 1.
	/// </summary>
	internal static void Do(string command) => Example.Command(command.Split(' '));
	internal static string[] GhostFiles() => Directory.GetFiles(Application.persistentDataPath, "level_*");

	// A new start in an empty save folder, with the save file given.
	internal static void Start(string save = null, bool arm = false, float seconds = 0) {
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		if (save != null) {
			File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "save.json"), save);
		}
		System.Console.SetOut(Out = new StringWriter());
		Example.Start(arm);
		Run(seconds);
	}

	// Delivered, then driven straight over the pickups into the zone, and lifted out.
	internal static void PlayThrough(string save = null, bool arm = false) {
		// Three seconds is past the delivery, which DropShipDeliversTheCar sees happen between one
		// and three seconds.
		Start(save, arm, 3);
		Do("axis Vertical 1");
		Run(12);
		Do("axis Vertical 0");
	}

	[Fact]
	public void LevelStartsWithTheSavedVehicle() {
		Start("{\"SelectedVehicle\":1}", seconds: 0.02f);
		Assert.Equal("Truck(Clone)", Car.name);
		Assert.Contains("Screen: Level 0", Out.ToString());
	}

	[Fact]
	public void DropShipDeliversTheCar() {
		Start(seconds: 1);
		Camera cam = Camera.main;
		// The third argument is the number of decimal places compared.
		Assert.Equal(-9.5f, cam.transform.position.y, 2);
		Assert.InRange(cam.fieldOfView, 61, 89);
		Assert.DoesNotContain(PlayerDelivered, Example.Sent);
		Run(2);
		Assert.Contains(PlayerDelivered, Example.Sent);
		Assert.Equal(60, cam.fieldOfView, 2);
		Assert.InRange((Car.transform.position - Find<PlayerSpawn>().transform.position).magnitude, 0, 0.01f);
		Assert.False(Car.GetComponent<Rigidbody>().isKinematic);
		Run(4);
		Assert.False(Dependencies.Get<DropShip>().gameObject.activeSelf);
	}

	[Fact]
	public void DropArmDeliversAndLiftsTheCar() {
		PlayThrough(arm: true);
		Assert.IsType<DropArm>(Dependencies.Get<DropShip>());
		// Exact equality also proves that no other event was sent in between.
		Assert.Equal(new[] { PlayerDelivered, PickupZoneActivated, LevelComplete }, Example.Sent);
		Assert.True(Car.transform.position.y > 15);
	}

	[Fact]
	public void InputDrivesTheCarAndTheCameraFollows() {
		Start(seconds: 3);
		Do("axis Vertical 1");
		Do("axis Horizontal 1");
		Run(2);
		Assert.True(Car.transform.position.magnitude > 10);
		Assert.InRange(Car.transform.eulerAngles.y, 10, 180);
		Assert.InRange((Camera.main.transform.position - Car.transform.position).magnitude, 4, 15);
	}

	[Fact]
	public void ScoreCountsTimeInToleranceStepsUntilLevelComplete() {
		Start();
		var updates = new List<float>();
		Dependencies.Get<ScoreManager>().OnScoreUpdate += updates.Add;
		Run(1);
		float score = Dependencies.Get<ScoreManager>().Score;
		Assert.Equal(1, score, 2);
		// The score rises in steps: nine update events in one second while Score reaches 1.
		Assert.Equal(9, updates.Count);
		// A further second after LevelComplete must leave the score unchanged.
		Do("inspector LevelComplete");
		Run(1);
		Assert.Equal(score, Dependencies.Get<ScoreManager>().Score);
	}

	[Fact]
	public void LastPickupOpensTheZoneWhichEndsTheLevel() {
		Start(seconds: 3);
		GameObject beacon = Find<PickupZone>().PickupEnabledObjects[0];
		Do("axis Vertical 1");
		Run(3.5f);
		// At 6.5 s the beacon is still off, and by 7.5 s it is on.
		Assert.False(beacon.activeSelf);
		Run(1);
		Assert.True(beacon.activeSelf);
		Assert.Contains(PickupZoneActivated, Example.Sent);
		Assert.Contains("[sound] LevelComplete", Out.ToString());
		Run(8);
		Assert.Contains("Pickup complete", Out.ToString());
		Assert.Equal(LevelComplete, Example.Sent.Last());
		Assert.True(Car.transform.position.y > 15);
	}

	[Fact]
	public void LeavingTheLevelSavesTheGhostPath() {
		PlayThrough();
		Assert.Empty(GhostFiles());
		Do("click Retry");
		// The ghost file appears only on leaving the level, here by Retry, and holds more than
		// five steps of path data.
		Assert.Single(GhostFiles());
		Assert.True(GhostStorage.GetPaths("Level1")[0].pathData.Count > 5 * PathEntry.StepSize);
	}

	[Fact]
	public void SavedPathsAreReplayedUnlessGhostsAreOff() {
		PlayThrough();
		Do("click Retry");
		Run(5);
		Assert.True(Find<Ghost>().transform.position.z > 5);
		// A second PlayThrough makes a new save folder, so no file can be left over from the first
		// run.
		PlayThrough("{\"Settings\":{\"EnableGhosts\":false}}");
		Do("click Retry");
		Run(4);
		Assert.Empty(GhostFiles());
		Assert.Empty(Host.Live<Ghost>());
	}

	/// <summary>
	/// A 1×2×1 box centred at y 0.5 spans y from -0.5 to 1.5 and one unit around (x, z).
	/// </summary>
	internal static GameObject Wall(float x, float z) {
		var wall = new GameObject("Wall");
		wall.transform.position = new Vector3(x, 0.5f, z);
		wall.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		return wall;
	}

	[Fact]
	public void AntiStuckTurnsABlockedCarAndRightsATippedOne() {
		Start(seconds: 3);
		Wall(0, 3.3f);
		Do("axis Horizontal 1");
		Run(0.9f);
		// Nothing turns the car at 3.9 s; by 4.2 s the blocked car has a positive yaw spin.
		Assert.Equal(0, Car.GetComponent<Rigidbody>().angularVelocity.y);
		Run(0.3f);
		Assert.True(Car.GetComponent<Rigidbody>().angularVelocity.y > 0);
		// Lying on its side at height 5 with no spin, the car must have its up vector turned
		// upward within 0.2 s.
		Car.transform.rotation = Quaternion.Euler(0, 0, 90);
		Car.transform.position = new Vector3(0, 5, 0);
		Car.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		Run(0.2f);
		Assert.True(Car.transform.up.y > 0.1f);
	}

	[Fact]
	public void KeyCPushesTheCar() {
		Start(seconds: 3);
		Do("key C");
		Run(0.02f);
		// After 0.02 s the upward speed is 13 × 0.4 = 5.2, to three decimals.
		Assert.Equal(13 * 0.4f, Car.GetComponent<Rigidbody>().velocity.y, 3);
	}

	[Fact]
	public void InspectorButtonsCompleteOrFailTheLevel() {
		Start(seconds: 1);
		Do("inspector LevelFail");
		Assert.Equal(1, Dependencies.Get<Game>().DeathsThisLevel);
		Do("inspector LevelComplete");
		Assert.Equal(new[] { PlayerKilled, LevelComplete }, Example.Sent);
	}

	[Fact]
	public void MonstersChaseTheDecoyForItsLifeTime() {
		Start();
		Find<Decoy>().LifeTime = 3.5f;
		Transform worm = Find<MonsterManager>().Monsters[0], decoy = Find<Decoy>().transform;
		float before = (worm.position - decoy.position).magnitude;
		Run(3.4f);
		// The worm closes on the decoy at 8 units per second: 3.4 s takes 27.2 off the distance.
		Assert.Equal(before - 8 * 3.4f, (worm.position - decoy.position).magnitude, 0.01f);
		Run(0.2f);
		// At 3.6 s the 3.5 s lifetime is over, so the decoy and its PulseRing are gone.
		Assert.Empty(Host.Live<Decoy>());
		Assert.DoesNotContain(Host.Live<Transform>(), t => t.gameObject.name == "PulseRing");
		Vector3 from = worm.position;
		Run(0.5f);
		Vector3 car = Car.transform.position;
		// Heights are matched so that only the horizontal approach to the car counts: 4 units in
		// 0.5 s, again 8 per second.
		car.y = from.y;
		Assert.Equal((car - from).magnitude - 4, (car - worm.position).magnitude, 0.01f);
	}

	[Fact]
	public void DifficultyLabelShowsTheSavedDifficulty() {
		Start("{\"Settings\":{\"Difficulty\":1.5}}", seconds: 0.02f);
		Assert.Equal("diff: 1.50", Find<DifficultyLabel>().GetComponent<Text>().text);
	}

	[Fact]
	public void AnErrorIsShownOnceInTheDialog() {
		Start(seconds: 0.02f);
		Text dialog = Find<GenericDialogManager>().MessageText;
		Debug.LogError("boom");
		Debug.LogError("boom");
		Debug.LogError("bang");
		// The repeated boom is shown once, and bang waits until OK is clicked.
		Assert.Equal("boom\n", dialog.text);
		Do("click OK");
		Assert.Equal("bang\n", dialog.text);
	}

	[Fact]
	public void GameMenuRetriesOrGoesToTheMenu() {
		Start(seconds: 0.02f);
		AudioLowPassFilter filter = Find<AudioLowPassFilter>();
		Game game = Dependencies.Get<Game>();
		Assert.True(filter.enabled);
		Do("click Retry");
		Run(0.04f);
		Assert.NotSame(game, Find<Game>());
		Do("click Menu");
		Run(0.02f);
		// Each Retry or Menu click sends PreLevelLoad, and nothing else is sent.
		Assert.Equal(new[] { PreLevelLoad, PreLevelLoad }, Example.Sent);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.Live<Game>());
		Assert.False(filter.enabled);
	}

	/// <summary>
	/// Skidmark sections are told apart by red byte and width; sections with alpha 0 are left out.
	/// </summary>
	internal static IEnumerable<Skidmarks.MarkSection> Marks(byte red, float width) =>
		Find<Skidmarks>().Marks.Where(m => m.Color.r == red && m.Width == width && m.Color.a > 0);

	[Fact]
	public void SlippingWheelsLeaveSkidmarksAndDust() {
		Start(seconds: 3);
		Do("axis Vertical 1");
		Run(0.5f);
		Assert.NotEmpty(Marks(40, 1));
		Assert.Empty(Marks(120, 1));
		Assert.DoesNotContain(Car.GetComponent<Player>().Wheels, w => w.DustShapeFx.activeSelf);
		// At x 20 the wheels leave red-120 marks and show dust, which they did not do near the
		// start.
		Car.transform.position = new Vector3(20, 0.5f, 0);
		Run(0.5f);
		Assert.NotEmpty(Marks(120, 1));
		Assert.Contains(Car.GetComponent<Player>().Wheels, w => w.DustShapeFx.activeSelf);
	}

	[Fact]
	public void TailEmitsPerDistanceOnSoftGround() {
		Start(seconds: 3);
		ParticleSystem tail = Car.GetComponentInChildren<ParticleTailEmitter>().GetComponent<ParticleSystem>();
		Do("axis Vertical 1");
		Run(0.5f);
		Assert.Equal(0, tail.particleCount);
		Car.transform.position = new Vector3(20, 0.5f, 0);
		Run(1);
		// No particles in 0.5 s near the start, but 8 to 12 in one second at x 20.
		Assert.InRange(tail.particleCount, 8, 12);
	}

	[Fact]
	public void WormLeavesTailParticlesAndSkidmarks() {
		Start(seconds: 2);
		Assert.InRange(Find<WormTailEmitter>().GetComponent<ParticleSystem>().particleCount, 12, 14);
		Assert.InRange(Marks(120, 2).Count(), 7, 9);
		// Every worm mark of width 2 lies at height 0.1.
		Assert.All(Marks(120, 2), m => Assert.Equal(0.1f, m.Pos.y));
	}

	[Fact]
	public void ShadowCameraRendersByHandSquare() {
		Start(seconds: 0.02f);
		Camera shadow = Find<ShadowRenderer>().GetComponent<Camera>();
		Assert.False(shadow.enabled);
		// The shadow camera stays disabled and square, with aspect 1.
		Assert.Equal(1, shadow.aspect);
	}

	[Fact]
	public void TextEffectAnimatesItsMaterialAndOverridesTheText() {
		Start(seconds: 0.5f);
		Text text = Find<TextEffectAnimator>().GetComponentInChildren<Text>();
		Assert.Equal("Collect every pickup", text.text);
		Assert.Equal(35, text.material.GetFloat("_AnimationTime"), 2);
	}
}
