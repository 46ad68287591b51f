/*
 * Plays whole levels of the racing game through the Game base class. Each test saves any
 * PlayerPrefs values, starts the program and loads a level. It then feeds text commands to advance
 * frames and to simulate hits, touches, clicks and moves. Assertions read scene objects by name,
 * component fields, saved prefs and the captured log. The Arena, Wheel and Destroy helpers wrap
 * the shared setup, the wheel lookup and the two-hit kill, so each test reads as a script of
 * inputs followed by checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArenaTests : Game
{
	/// <summary>
	/// Saved values must be set before Start so the program sees them on startup; the two frames
	/// after LoadLevel mean every test begins in a level that has already ticked.
	/// </summary>
	static void Arena(int level, params (string, int)[] saved)
	{
		Start(saved);
		Utility.instance.LoadLevel(level);
		Run("frames 2");
	}

	/// <summary>
	/// The index follows GetComponentsInChildren order: the tests read steerAngle from index 0, a
	/// front wheel, and motorTorque or brakeTorque from index 2, a driven wheel.
	/// </summary>
	static WheelCollider Wheel(string car, int index) => GameObject.Find(car).transform.GetComponentsInChildren<WheelCollider>()[index];

	/// <summary>
	/// Two 40-speed hits from the player's body: one such hit takes an AI car from 20 to 10 health,
	/// so the second hit kills it, and the extra frame lets the death handling run.
	/// </summary>
	static void Destroy(string car) => Run("hit PlayerBody " + car + " 40", "hit PlayerBody " + car + " 40", "frames 1");

	[Fact]
	public void DestroyingTheLastAICarWinsAndPays()
	{
		Arena(1);
		Assert.Equal(3, GameManager.instance.cars);
		Assert.Equal(5, GameManager.instance.waypoints.Length);
		// With one AI car still alive the round keeps playing and neither end menu shows.
		Destroy("AICar1");
		Assert.True(GameManager.instance.playing);
		Assert.False(Active("MenuWin") || Active("MenuGameOver"));
		// Destroying the last AI car wins the round: level 1 pays 100 credits, saves level 1 as
		// reached and pauses the game with time scale 0.
		Destroy("AICar2");
		Assert.True(Active("MenuWin"));
		Assert.Equal("Cleared Level 1", Text("ClearedLevelText"));
		Assert.Equal("+100 Credits", Text("CreditsGainedText"));
		Assert.Equal(1, PlayerPrefs.GetInt("level"));
		Assert.Equal(100, PlayerPrefs.GetInt("Credits"));
		Assert.True(Active("NextButton"));
		Assert.False(Active("MenuIngame") || Active("MobileControls"));
		Assert.Equal(0f, Time.timeScale);
		Assert.DoesNotContain("not shown", log.ToString());
		// Once the round is won, the player's later death must not bring up the game-over menu.
		KillPlayer();
		Run("frames 1");
		Assert.False(Active("MenuGameOver"));
	}

	[Fact]
	public void WinningTheLastLevelClearsAllAndKeepsAHigherSavedLevel()
	{
		// Level 3 is the last level, so there is no Next button; the saved level 5 is higher and
		// is kept. The reward of 300 matches 100 times the level number, as in the level 1 test.
		Arena(3, ("level", 5));
		Destroy("AICar1");
		Destroy("AICar2");
		Assert.Equal("Cleared All Levels", Text("ClearedLevelText"));
		Assert.False(Active("NextButton"));
		Assert.Equal(5, PlayerPrefs.GetInt("level"));
		Assert.Equal(300, PlayerPrefs.GetInt("Credits"));
	}

	[Fact]
	public void ThePlayersDeathLosesAndLaterWinsDoNotCount()
	{
		Arena(1);
		KillPlayer();
		Run("frames 1");
		Assert.True(Active("MenuGameOver"));
		Assert.False(Active("MenuIngame"));
		// After a loss, destroying every AI car brings neither the win menu nor the credit reward.
		Destroy("AICar1");
		Destroy("AICar2");
		Assert.False(Active("MenuWin"));
		Assert.Equal(0, PlayerPrefs.GetInt("Credits"));
	}

	[Fact]
	public void AdPauseEndsAfterFiveSecondsOrOnFocus()
	{
		Arena(1);
		KillPlayer();
		// Time stays frozen for 249 frames after the death and resumes within two more frames,
		// when the interstitial is logged as destroyed.
		Run("frames 249");
		Assert.Equal(0f, Time.timeScale);
		Run("frames 2");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("interstitial for YOUR_INTERSTITIAL_AD_UNIT_ID destroyed", log.ToString());
		// A second interstitial is ended by the focus command rather than by the timer.
		Utility.instance.Interstitial();
		Run("frames 1", "focus");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void WinMenuButtonsLoadNextReplayAndMenu()
	{
		Arena(1);
		Destroy("AICar1");
		Destroy("AICar2");
		// Each click follows a focus command. Next loads level 2, Menu loads scene 0, and Replay
		// after a loss reloads level 1.
		Run("focus", "click NextButton", "frames 1");
		Assert.Equal(2, Application.loadedLevel);
		Run("frames 1", "click MenuButton", "frames 1");
		Assert.Equal(0, Application.loadedLevel);
		Utility.instance.LoadLevel(1);
		Run("frames 2");
		KillPlayer();
		Run("focus", "frames 1", "click ReplayButton", "frames 1");
		Assert.Equal(1, Application.loadedLevel);
		// Right after the Replay click the load is still pending and no ad is queued for after it.
		Assert.False(Utility.instance.showAdAfterNextLoad);
		Assert.True(Utility.instance.loading);
	}

	[Fact]
	public void TouchesDriveThePlayersCar()
	{
		Arena(1);
		// Gas gives the rear wheel 600 × 2.5 = 1500 motor torque, and a steering touch of -1 turns
		// the front wheel negative.
		Run("touch Gas", "touch Steering -1", "frames 5");
		Assert.Equal(600f * 2.5f, Wheel("PlayerCar", 2).motorTorque);
		Assert.True(Wheel("PlayerCar", 0).steerAngle < 0f);
		Run("release Gas", "release Steering", "frames 2");
		Assert.Equal(0f, Wheel("PlayerCar", 2).motorTorque);
		// Braking while rolling forward at speed 5 applies 2300 brake torque. With the car rolling
		// backward, the held brake becomes reverse drive: no brake and -1500 motor torque.
		Run("speed PlayerCar 0 0 5", "touch Brake", "frames 2");
		Assert.Equal(2300f, Wheel("PlayerCar", 2).brakeTorque);
		Run("speed PlayerCar 0 0 -5", "frames 2");
		Assert.Equal(0f, Wheel("PlayerCar", 2).brakeTorque);
		Assert.Equal(-600f * 2.5f, Wheel("PlayerCar", 2).motorTorque);
	}

	[Fact]
	public void PlayerHealthBarEasesTowardHealth()
	{
		Arena(1);
		// A 40-speed hit from the ground leaves 90 health, and 50 frames later the bar's fill
		// reads 0.9, so the fill follows health divided by 100.
		Run("hit PlayerBody Ground 40", "frames 50");
		Assert.Equal(90, Find<Health>("PlayerCar").curHealth);
		Assert.Equal(0.9f, UIElements.instance.healthBarImage.fillAmount, 3);
	}

	[Fact]
	public void AICarsDriveAndReverseWhenBlocked()
	{
		Arena(1);
		Run("frames 10");
		Assert.NotEqual(CarAI.State.Reversing, Find<CarAI>("AICar1").state);
		Assert.Equal(600f * 2.5f, Wheel("AICar1", 2).motorTorque);
		// The cardboard moved to (12, 0.5, 12) blocks AICar1. Within 500 frames the car switches
		// to Reversing and drives at -0.75 × 1500 = -1125 torque.
		Run("move Cardboard 12 0.5 12", "frames 500");
		Assert.Equal(CarAI.State.Reversing, Find<CarAI>("AICar1").state);
		Assert.Equal(-0.75f * 600f * 2.5f, Wheel("AICar1", 2).motorTorque);
		// AICar2's steering stays inside its controller's maxWheelAngle range.
		Assert.InRange(Wheel("AICar2", 0).steerAngle, -Find<carController>("AICar2").maxWheelAngle, Find<carController>("AICar2").maxWheelAngle);
	}

	[Fact]
	public void HardHitsCostHealthAndDentTheMeshUntilTheCarDies()
	{
		Arena(1);
		Collider ai = Find<Collider>("AICar1"), ground = Find<Collider>("Ground");
		// The contact sits at the local corner (1, 0.5, 2) with its normal along -forward. After
		// one hit, health drops from 20 to 10 and a mesh vertex is found at (1, 0.5, 1).
		Vector3 corner = GameObject.Find("AICar1").transform.TransformPoint(new Vector3(1f, 0.5f, 2f));
		Vector3 normal = GameObject.Find("AICar1").transform.forward * -1f;
		Host.Hit(ai, ground, normal * 40f, Contact(corner, normal));
		Assert.Equal(10, Find<Health>("AICar1").curHealth);
		Assert.Contains(Find<MeshFilter>("AICar1").mesh.vertices, v => Vector3.Distance(v, new Vector3(1f, 0.5f, 1f)) < 0.01f);
		// The second child of Healthbars belongs to AICar1. After the car moves, the bar's left
		// anchor equals the car's screen x as a fraction of screen width, minus 0.125.
		RectTransform bar = GameObject.Find("Healthbars").transform.GetChild(1).GetComponent<RectTransform>();
		Run("move AICar1 0 0.5 20", "frames 1");
		Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(0f, 0.5f, 20f)).x / Screen.width - 0.125f, bar.anchorMin.x, 3);
		// The killing hit hides the bar and spawns smoke at once. One frame later the car has lost
		// its AI and controller, and activeCars holds 2.
		Host.Hit(ai, ground, normal * 40f, Contact(corner, normal));
		Assert.False(bar.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("Smoke(Clone)"));
		Run("frames 1");
		Assert.Null(GameObject.Find("AICar1").GetComponent<CarAI>());
		Assert.Null(GameObject.Find("AICar1").GetComponent<carController>());
		Assert.Equal(2, GameManager.instance.activeCars.Count);
	}

	[Fact]
	public void SoftHitsAndNonDamageHitsCostNothing()
	{
		Arena(1);
		// Hits at speeds 5 and 6 leave the car at 20 health, while speed 40 did damage earlier; a
		// hit from an object tagged nonDamage costs nothing even at 40.
		Run("hit PlayerBody AICar1 5", "hit PlayerBody AICar1 6");
		Assert.Equal(20, Find<Health>("AICar1").curHealth);
		GameObject.Find("Ground").tag = "nonDamage";
		Run("hit AICar1 Ground 40");
		Assert.Equal(20, Find<Health>("AICar1").curHealth);
	}

	[Fact]
	public void SteeringLockShrinksWithSpeedAndWheelMeshesSitOnTheGround()
	{
		Arena(1);
		// At speed 50, full steering reaches only -12.5 degrees. The front wheel mesh sits at y
		// 0.5, and its yaw reads 347.5, which is the same angle written in the 0–360 range.
		Run("speed PlayerCar 0 0 50", "touch Steering -1", "frames 100");
		Assert.Equal(-12.5f, Wheel("PlayerCar", 0).steerAngle, 1);
		Transform mesh = GameObject.Find("WheelMeshFL").transform;
		Assert.Equal(0.5f, mesh.position.y, 3);
		Assert.Equal(360f - 12.5f, mesh.eulerAngles.y, 1);
		Run("release Steering", "frames 100");
		Assert.Equal(0f, Wheel("PlayerCar", 0).steerAngle);
	}

	[Fact]
	public void ControllerBrakesAgainstTheSpinAndShiftsGears()
	{
		Arena(1);
		// With gas held and the wheel spinning at -100 rpm, 1000 brake torque is applied. At +500
		// rpm the brake lifts and motor torque becomes 600 × 1.8 = 1080, where the factor at start
		// was 2.5.
		Run("touch Gas", "rpm PlayerCar -100", "frames 2");
		Assert.Equal(1000f, Wheel("PlayerCar", 2).brakeTorque);
		Run("rpm PlayerCar 500", "frames 2");
		Assert.Equal(0f, Wheel("PlayerCar", 2).brakeTorque);
		Assert.Equal(600f * 1.8f, Wheel("PlayerCar", 2).motorTorque);
		// DisableCarControl puts 100 brake torque on the front wheel at once; the controller
		// component is gone one frame later.
		Find<carController>("PlayerCar").DisableCarControl();
		Assert.Equal(100f, Wheel("PlayerCar", 0).brakeTorque);
		Run("frames 1");
		Assert.Null(GameObject.Find("PlayerCar").GetComponent<carController>());
	}

	[Fact]
	public void SlippingWheelLeavesATrailAndStartsANewOneAfterGrip()
	{
		Arena(1);
		Mesh marks = Find<MeshFilter>("Skidmarks").mesh;
		WheelCollider wheel = Wheel("PlayerCar", 2);
		// A sideways slip of 20 on the rear wheel lays skidmarks. Two one-unit moves add two
		// segments, which is 12 triangle indices, lying flat on the ground and 0.3 wide.
		wheel.groundHit.sidewaysSlip = 20f;
		Run("frames 1", "move PlayerCar 0 0.5 1", "frames 1", "move PlayerCar 0 0.5 2", "frames 1");
		Assert.Equal(12, marks.triangles.Length);
		Assert.Equal(0f, marks.vertices[0].y, 1);
		Assert.Equal(0.3f, Vector3.Distance(marks.vertices[0], marks.vertices[1]), 3);
		// One frame of grip ends the trail. The next slipping frame adds no triangles until the
		// car moves again, and that move adds one more segment, taking the count to 18.
		wheel.groundHit.sidewaysSlip = 0f;
		Run("frames 1");
		wheel.groundHit.sidewaysSlip = 20f;
		Run("frames 1");
		Assert.Equal(12, marks.triangles.Length);
		Run("move PlayerCar 0 0.5 3", "frames 1");
		Assert.Equal(18, marks.triangles.Length);
	}

	[Fact]
	public void CameraFollowsTheSavedCarAndOrbitsWithTheMouse()
	{
		// A saved SelectedObject of 2 activates only the third car. Its power is 600 + 400, and
		// the camera targets it.
		Arena(1, ("SelectedObject", 2));
		StoreSelection selection = Find<StoreSelection>("StoreSelection");
		Assert.Equal(new[] { false, false, true }, selection.cars.Select(c => c.activeSelf));
		Assert.Equal(600f + 400f, Find<carController>("PlayerCar").power);
		Transform cam = Camera.main.transform;
		Assert.Same(selection.cars[2].transform, cam.GetComponent<cameraController>().target);
		// After 200 frames the camera sits about 9.5 behind and 5.5 above.
		Run("frames 200");
		Assert.Equal(-9.5f, cam.position.z, 0);
		Assert.Equal(5.5f, cam.position.y, 1);
		// Holding mouse button 1 with the X axis at 1 and the Y axis at -100 leaves the camera at
		// a yaw of 5 and a pitch of 80 degrees.
		Run("mouse 1", "axis Mouse X 1", "axis Mouse Y -100", "frames 1");
		Assert.Equal(5f, cam.eulerAngles.y, 1);
		Assert.Equal(80f, cam.eulerAngles.x, 1);
	}

	[Fact]
	public void BarrierBreaksOnceAboveItsStrength()
	{
		Arena(1);
		// A hit of 10 leaves the barrier standing and a hit of 11 breaks it; its parts become
		// active and unparented.
		Run("hit PlayerBody Barrier 10", "frames 1");
		Assert.True(Active("Barrier"));
		Run("hit PlayerBody Barrier 11", "frames 1");
		Assert.False(Active("Barrier"));
		Assert.True(Active("BarrierPart1") && Active("BarrierPart2"));
		Assert.Null(GameObject.Find("BarrierPart1").transform.parent);
	}

	[Fact]
	public void CardboardIsCrushedAndDustsOnce()
	{
		Arena(1);
		cardboard box = Find<cardboard>("Cardboard");
		// A hit of 10 does not crush the box, while 11 swaps in destroyedMesh and starts the dust.
		// The dust stops within 25 frames, and a later hit of 20 does not restart it.
		Run("hit PlayerBody Cardboard 10");
		Assert.False(box.destroyed);
		Run("hit PlayerBody Cardboard 11");
		Assert.Same(box.destroyedMesh, Find<MeshFilter>("Cardboard").mesh);
		Assert.True(box.dustEmitter.emit);
		Run("frames 25");
		Assert.False(box.dustEmitter.emit);
		Run("hit PlayerBody Cardboard 20", "frames 1");
		Assert.False(box.dustEmitter.emit);
	}

	[Fact]
	public void HydrantFallsToAPlayerHitAndPushesThePlayerUpUntilItShutsDown()
	{
		Arena(1);
		hydrant water = Find<hydrant>("Hydrant");
		// An AI hit at speed 20 and a player hit at 5 leave the hydrant standing. A player hit at
		// 6 frees its rigidbody, starts the ground water and makes the physbox solid.
		Run("hit AICar1 Hydrant 20", "hit PlayerBody Hydrant 5");
		Assert.False(water.destroyed);
		Run("hit PlayerBody Hydrant 6", "frames 1");
		Assert.False(Find<Rigidbody>("Hydrant").isKinematic);
		Assert.True(water.waterGround.emit);
		Assert.False(water.physbox.GetComponent<Collider>().isTrigger);
		// With the player moved to (15, 3, -10), the physbox force pushes up with 20. The pressure
		// water has stopped 251 frames in, and 30 frames later the hydrant component is removed
		// and the ground water stops too.
		Run("move PlayerCar 15 3 -10", "frames 1");
		Assert.Equal(20f, water.physbox.GetComponent<ConstantForce>().relativeForce.y);
		Run("frames 250");
		Assert.False(water.waterPressure.emit);
		Run("frames 30");
		Assert.Null(GameObject.Find("Hydrant").GetComponent<hydrant>());
		Assert.False(water.waterGround.emit);
	}
}
