/*
 * Unity and xUnit tests for the game's rules. Most tests start a scene through the static Jobs
 * helpers, send input with Do, advance simulated time with Run, and then assert on components, the
 * transform or Example.Sent. The exception is the PathEntry test, which only checks encoding.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Jobs;
using static Mevent.MeventType;

// The rules the jobs rest on.
public class Rules {
	/// <summary>
	/// Sorts the stored times for level L in ascending order, so the assertions do not depend on
	/// the order in which paths are returned.
	/// </summary>
	static float[] Times() => GhostStorage.GetPaths("L").Select(p => p.time).OrderBy(t => t).ToArray();

	[Fact]
	public void GhostStorageKeepsTheThreeBestPathsPerLevel() {
		Start();
		for (int i = 1; i <= 3; i++) {
			var path = new Path { levelId = "L", time = 10 * i, pathData = new List<int>() };
			File.WriteAllText(Application.persistentDataPath + "/level_L." + i + ".json", LitJson.JsonMapper.ToJson(path));
		}
		// Reads level L before any save, so the saves that follow work against the three paths
		// written to disk above.
		GhostStorage.GetPaths("L");
		// A time of 40 is slower than all three stored paths, so the best three stay 10, 20 and
		// 30. The later time of 15 then pushes out 30.
		GhostStorage.SavePath(new Path { time = 40, pathData = new List<int>() }, "L", true);
		Assert.Equal(new[] { 10f, 20f, 30f }, Times());
		GhostStorage.SavePath(new Path { time = 15, pathData = new List<int>() }, "L", true);
		Assert.Equal(new[] { 10f, 15f, 20f }, Times());
	}

	[Fact]
	public void PathEntryKeepsATenthOfAUnitAndAMillisecond() {
		var data = new List<int>();
		PathEntry.AddEntry(data, new PathEntry { Pos = new Vector3(1.26f, -4.54f, 7.8f), Rotation = new Quaternion(0.12f, 0.68f, -0.26f, 0.7f), DeltaTime = 0.1234f });
		PathEntry entry = PathEntry.GetEntry(data, 0);
		// One entry takes exactly StepSize ints in the list.
		Assert.Equal(PathEntry.StepSize, data.Count);
		// Rounding is traced here: 1.26 becomes 1.3 and -4.54 becomes -4.5. Quaternion components
		// also keep tenths, and 0.1234 keeps milliseconds as 0.123.
		Assert.Equal(new Vector3(1.3f, -4.5f, 7.8f), entry.Pos);
		Assert.Equal(new Quaternion(0.1f, 0.7f, -0.3f, 0.7f), entry.Rotation);
		Assert.Equal(0.123f, entry.DeltaTime);
	}

	[Fact]
	public void GhostMovesBetweenEntriesByTheirTimesAndStopsAtTheLast() {
		Start(seconds: 0.02f);
		var data = new List<int>();
		foreach (Vector3 pos in new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 20) }) {
			// The first entry waits 0.5 s and each later entry takes 1 s. That is why the test
			// expects x at 5 after one second, z at 10 after two seconds, and z at 20 with the
			// ghost disabled after three.
			PathEntry.AddEntry(data, new PathEntry { Pos = pos, Rotation = Quaternion.identity, DeltaTime = data.Count == 0 ? 0.5f : 1 });
		}
		Ghost ghost = new GameObject("Ghost").AddComponent<Ghost>();
		ghost.Path = new Path { pathData = data };
		Ghost single = new GameObject("Ghost").AddComponent<Ghost>();
		// A path with a single entry gives nothing to move toward, so this ghost is expected to
		// switch itself off within the first second.
		single.Path = new Path { pathData = data.GetRange(0, PathEntry.StepSize) };
		Run(1);
		Assert.False(single.enabled);
		Assert.Equal(5, ghost.transform.position.x, 0.01f);
		Run(1);
		Assert.Equal(10, ghost.transform.position.z, 0.01f);
		Run(1);
		Assert.Equal(20, ghost.transform.position.z, 0.01f);
		Assert.False(ghost.enabled);
	}

	[Fact]
	public void AntiStuckCapsuleCatchesWhatTheRayMissesAndUnblockingResetsStuckTime() {
		Start(seconds: 3);
		Rigidbody body = Car.GetComponent<Rigidbody>();
		GameObject wall = Wall(1.6f, 3.3f);
		Do("axis Horizontal 1");
		// With only the ray check, 1.2 s against the wall produces no turn.
		Run(1.2f);
		Assert.Equal(0, body.angularVelocity.y);
		Car.GetComponent<AntiStuck>().UseCapsuleCast = true;
		Run(0.8f);
		// Clearing the wall for one 0.02 s step counts as unblocking. The next 0.8 s still brings
		// no turn, but the 0.3 s after that (1.1 s blocked in all) does.
		wall.SetActive(false);
		Run(0.02f);
		wall.SetActive(true);
		Run(0.8f);
		Assert.Equal(0, body.angularVelocity.y);
		Run(0.3f);
		Assert.True(body.angularVelocity.y > 0);
	}

	[Fact]
	public void WheelEffectsStartANewStripAfterTheSlipStops() {
		Start(seconds: 3);
		Do("axis Vertical 1");
		Run(0.3f);
		// A mark with LastIndex -1 starts a strip. Requiring more marks than starts shows that the
		// strips continue past their first mark.
		int strips = Marks(40, 1).Count(m => m.LastIndex == -1);
		Assert.True(strips > 0 && Marks(40, 1).Count() > strips);
		Do("axis Vertical 0");
		Run(0.3f);
		Do("axis Vertical 1");
		Run(0.3f);
		Assert.Equal(2 * strips, Marks(40, 1).Count(m => m.LastIndex == -1));
	}

	[Fact]
	public void PickupZoneIgnoresEarlyEntryAndWhatIsNotThePlayer() {
		Start(seconds: 3);
		Vector3 zone = Find<PickupZone>().transform.position;
		// Entering the zone before any pickup is collected must not fire the event.
		Car.transform.position = zone;
		Run(0.1f);
		foreach (GameObject pickup in Find<PickupManager>().Pickups) {
			Car.transform.position = pickup.transform.position;
			Run(0.02f);
		}
		// A rigid body that is not the player enters the zone, and this must be ignored as well.
		var crate = new GameObject("Crate");
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<BoxCollider>();
		crate.transform.position = zone;
		Run(0.1f);
		Assert.DoesNotContain(PickupZoneActivated, Example.Sent);
		Car.transform.position = zone;
		Run(0.02f);
		Assert.Contains(PickupZoneActivated, Example.Sent);
	}

	[Fact]
	public void ALevelWithoutPickupsOpensTheZoneAtOnce() {
		Start();
		Find<PickupManager>().Pickups = new GameObject[0];
		Run(0.02f);
		Assert.True(Find<PickupZone>().PickupEnabledObjects[0].activeSelf);
	}

	class Thrower : MonoBehaviour {
		/// <summary>
		/// Throws on every frame to produce an unhandled exception with a stack trace.
		/// </summary>
		void Update() => throw new System.InvalidOperationException("bad");
	}

	[Fact]
	public void ExceptionInformerCutsLongMessagesAndTraces() {
		Start(seconds: 0.02f);
		UnityEngine.UI.Text dialog = Find<GenericDialogManager>().MessageText;
		Debug.LogError(new string('x', 150));
		Assert.Equal(new string('x', 100) + "...\n", dialog.text);
		new GameObject("Thrower").AddComponent<Thrower>();
		Run(0.04f);
		Do("click OK");
		Assert.StartsWith("InvalidOperationException: bad\n   at Rules.Thrower.Update()", dialog.text);
		// "InvalidOperationException: bad\n" is 31 characters. It is followed by the trace, cut to
		// 100 characters, and "...".
		Assert.Equal(31 + 100 + 3, dialog.text.Length);
	}
}
