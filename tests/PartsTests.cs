/*
 * Tests single components outside any level. Each test builds bare GameObjects, wires their fields
 * and drives them through Host Frame, SetAxis and Hit calls. Helpers build a tagged wall collider,
 * an eight-vertex cube and a fully wired breakableCarParts car. That car starts inactive through
 * Part and is activated only after wiring. Assertions check vertices, transforms, renderers and
 * which components are present after each step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : Game
{
	/// <summary>
	/// This is vertex 7 in Cube's vertex order.
	/// </summary>
	static readonly Vector3 Corner = new Vector3(1f, 1f, 1f);

	static Collider Wall(string tag = "Untagged")
	{
		var wall = new GameObject("Wall") { tag = tag };
		return wall.AddComponent<Collider>();
	}

	static MeshFilter Cube(GameObject g)
	{
		var mesh = new Mesh();
		// Bits 0, 1 and 2 of i choose -1 or +1 for x, y and z, so vertex 0 is (-1,-1,-1), vertex 3
		// is (1,1,-1), vertex 5 is (1,-1,1) and vertex 7 is (1,1,1).
		mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f)).ToArray();
		MeshFilter filter = g.AddComponent<MeshFilter>();
		filter.mesh = mesh;
		g.AddComponent<Collider>();
		return filter;
	}

	static GameObject Piece(string name, Transform car)
	{
		var g = new GameObject(name);
		g.transform.SetParent(car, false);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<Collider>();
		g.AddComponent<MeshFilter>();
		return g;
	}

	/// <summary>
	/// The car stays inactive until every piece and the Sparks explosionPrefab are wired; the
	/// sparks show up as Sparks(Clone).
	/// </summary>
	static breakableCarParts CarWithParts()
	{
		GameObject car = Part("Car");
		car.AddComponent<Rigidbody>();
		breakableCarParts parts = car.AddComponent<breakableCarParts>();
		var sparks = new GameObject("Sparks");
		Host.AddResource("Sparks", sparks);
		parts.explosionPrefab = sparks.transform;
		parts.durability = 5;
		parts.RightHeadLight = Piece("headlightRight", car.transform);
		parts.LeftHeadLight = Piece("headlightLeft", car.transform);
		parts.RightRearLight = Piece("rearlightRight", car.transform);
		parts.LeftRearLight = Piece("rearlightLeft", car.transform);
		parts.RightMirror = Piece("mirrorRight", car.transform);
		parts.LeftMirror = Piece("mirrorLeft", car.transform);
		parts.FrontBumper = Piece("frontBumper", car.transform);
		parts.RearBumper = Piece("rearBumper", car.transform);
		parts.FrontBumperAlternateMesh = new Mesh();
		parts.windows = Piece("windows", car.transform);
		parts.brokenWindows = new Texture2D(2, 2);
		parts.brakeSignalRight = Piece("brakeRight", car.transform);
		parts.brakeSignalLeft = Piece("brakeLeft", car.transform);
		// WheelsFL is a child that no field references, used to show that a hit on it spawns no
		// sparks.
		Piece("WheelsFL", car.transform);
		car.SetActive(true);
		return parts;
	}

	/// <summary>
	/// Hits the named piece with a fresh wall carrying the given tag, at a straight-up relative
	/// speed and with a default contact point.
	/// </summary>
	static void HitPart(string name, float speed, string tag = "Untagged") => Host.Hit(GameObject.Find(name).GetComponent<Collider>(), Wall(tag), Vector3.up * speed, new ContactPoint());

	[Fact]
	public void CarPartsSparkBreakAndFallOff()
	{
		breakableCarParts parts = CarWithParts();
		// A headlight hit sparks, turns the light off and makes it a trigger. A mirror hit
		// detaches the mirror and gives it a Rigidbody. Once the right rear light is broken,
		// braking lights only the left signal.
		HitPart("WheelsFL", 20);
		Assert.Null(GameObject.Find("Sparks(Clone)"));
		HitPart("headlightRight", 20);
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));
		Assert.False(parts.RightHeadLight.GetComponent<Renderer>().enabled);
		Assert.True(parts.RightHeadLight.GetComponent<Collider>().isTrigger);
		HitPart("mirrorRight", 20);
		Assert.Null(parts.RightMirror.transform.parent);
		Assert.NotNull(parts.RightMirror.GetComponent<Rigidbody>());
		HitPart("rearlightRight", 20);
		Host.SetAxis("Vertical", -1f);
		Host.Frame();
		Assert.False(parts.brakeSignalRight.activeSelf);
		Assert.True(parts.brakeSignalLeft.activeSelf);
		Host.SetAxis("Vertical", 0f);
		Host.Frame();
		Assert.False(parts.brakeSignalLeft.activeSelf);
	}

	[Fact]
	public void BumperFallsOffOnlyOnTheThirdHardHit()
	{
		breakableCarParts parts = CarWithParts();
		// A speed-5 hit and a nonDamage hit do not count. The first hard hit swaps in the
		// alternate bumper mesh and the broken window texture, the second leaves the bumper
		// attached, and the third drops it with a Rigidbody.
		HitPart("frontBumper", 5);
		HitPart("frontBumper", 20, "nonDamage");
		Assert.Equal(0, parts.FrontBumperCollisionCount);
		HitPart("frontBumper", 20);
		Assert.Same(parts.FrontBumperAlternateMesh, parts.FrontBumper.GetComponent<MeshFilter>().mesh);
		Assert.Same(parts.brokenWindows, parts.windows.GetComponent<Renderer>().material.mainTexture);
		HitPart("frontBumper", 20);
		Assert.NotNull(parts.FrontBumper.transform.parent);
		HitPart("frontBumper", 20);
		Assert.Null(parts.FrontBumper.transform.parent);
		Assert.NotNull(parts.FrontBumper.GetComponent<Rigidbody>());
	}

	[Fact]
	public void SignalsLightWhileBraking()
	{
		GameObject g = Part("Car");
		signals lights = g.AddComponent<signals>();
		lights.brakeSignalRight = new GameObject("Right");
		lights.brakeSignalLeft = new GameObject("Left");
		g.SetActive(true);
		// A Vertical axis of -0.5 counts as braking and lights both signals; 0 turns them off.
		Host.SetAxis("Vertical", -0.5f);
		Host.Frame();
		Assert.True(lights.brakeSignalRight.activeSelf && lights.brakeSignalLeft.activeSelf);
		Host.SetAxis("Vertical", 0f);
		Host.Frame();
		Assert.False(lights.brakeSignalRight.activeSelf || lights.brakeSignalLeft.activeSelf);
	}

	[Fact]
	public void CarDamageDentsNearEachContactOnce()
	{
		GameObject g = new GameObject("Body");
		carDamage damage = g.AddComponent<carDamage>();
		damage.mainMesh = Cube(g);
		Host.Frame();
		// Two contacts at opposite corners, at speed 25·√3 ≈ 43.3, each dent their nearest vertex,
		// 7 and 0, by the same amount, more than 0.1. Vertex 5, near neither contact, stays put,
		// and a nonDamage wall leaves vertex 7 unchanged.
		Host.Hit(g.GetComponent<Collider>(), Wall(), -Corner * 25f, Contact(Corner * 1.1f, -Corner.normalized), Contact(-Corner * 1.1f, Corner.normalized));
		Vector3[] v = damage.mainMesh.mesh.vertices;
		float dentNear = (Corner - v[7]).magnitude, dentFar = (-Corner - v[0]).magnitude;
		Assert.True(dentNear > 0.1f);
		Assert.Equal(dentNear, dentFar, 4);
		Assert.Equal(new Vector3(1f, -1f, 1f), v[5]);
		Host.Hit(g.GetComponent<Collider>(), Wall("nonDamage"), -Corner * 25f, Contact(Corner * 1.1f, -Corner.normalized));
		Assert.Equal(v[7], damage.mainMesh.mesh.vertices[7]);
	}

	[Fact]
	public void MeshDamageDentsAlongTheContactNormal()
	{
		GameObject g = Part("Box");
		MeshFilter filter = Cube(g);
		g.AddComponent<meshDamage>();
		g.SetActive(true);
		// A speed-5 hit leaves vertex 7 alone. A speed-20 hit with normal -up pushes it down 0.4
		// to y 0.6, while vertex 3, two units away, is untouched.
		Host.Hit(g.GetComponent<Collider>(), Wall(), Vector3.up * 5f, Contact(Corner, -Vector3.up));
		Assert.Equal(Corner, filter.mesh.vertices[7]);
		Host.Hit(g.GetComponent<Collider>(), Wall(), Vector3.up * 20f, Contact(Corner, -Vector3.up));
		Assert.Equal(new Vector3(1f, 0.6f, 1f), filter.mesh.vertices[7]);
		Assert.Equal(new Vector3(1f, 1f, -1f), filter.mesh.vertices[3]);
	}

	[Fact]
	public void AutoDestroyAndDestroyRemoveTheirObjects()
	{
		// The autoDestroy object with time 0.1 survives 4 frames and is gone by frame 7; the
		// destroy object survives 99 frames and is gone by frame 101.
		var timed = new GameObject("Timed");
		timed.AddComponent<autoDestroy>().time = 0.1f;
		var later = new GameObject("Later");
		later.AddComponent<destroy>();
		Host.Frame(4);
		Assert.True(timed);
		Host.Frame(3);
		Assert.False(timed);
		Host.Frame(92);
		Assert.True(later);
		Host.Frame(2);
		Assert.False(later);
	}

	[Fact]
	public void CarSteersTowardInputAndDrivesTheRearWheels()
	{
		GameObject g = new GameObject("Car");
		Car car = g.AddComponent<Car>();
		WheelCollider Wheel(string name) => new GameObject(name).AddComponent<WheelCollider>();
		car.wheelFL = Wheel("FL"); car.wheelFR = Wheel("FR"); car.wheelRL = Wheel("RL"); car.wheelRR = Wheel("RR");
		car.maxSteer = 30f; car.maxTorque = 100f; car.brakeTorque = 50f;
		// The front wheels steer toward 30 in steps, at 1.8 after one frame and 30 after 21
		// frames. The rear wheels get the full torque of 100 and the front wheels none, and a
		// brake input of 0.5 gives 25 brake torque.
		car.input = new Vector3(1f, 1f, 0.5f);
		Host.Frame();
		Assert.Equal(1.8f, car.wheelFR.steerAngle, 3);
		Assert.Equal(100f, car.wheelRL.motorTorque);
		Assert.Equal(0f, car.wheelFL.motorTorque);
		Assert.Equal(25f, car.wheelFL.brakeTorque);
		Host.Frame(20);
		Assert.Equal(30f, car.wheelFL.steerAngle);
	}

	[Fact]
	public void WheelFollowsItsColliderPose()
	{
		// The wheel copies the collider's steer yaw of 30 and, with changePosition on, its y of 2
		// plus the 0.2 correction.
		WheelCollider collider = new GameObject("Collider").AddComponent<WheelCollider>();
		collider.transform.position = new Vector3(0f, 2f, 0f);
		collider.steerAngle = 30f;
		Wheel wheel = new GameObject("Wheel").AddComponent<Wheel>();
		wheel.wCollider = collider;
		wheel.changePosition = true;
		wheel.correction = new Vector3(0f, 0.2f, 0f);
		Host.Frame();
		Assert.Equal(30f, wheel.transform.eulerAngles.y, 3);
		Assert.Equal(2.2f, wheel.transform.position.y, 3);
	}

	[Fact]
	public void StartHelperResetsOffsetsAndHidesThePanel()
	{
		// Adding UIStartHelper alone zeroes both offsets and deactivates the panel, with no frame
		// run.
		GameObject g = new GameObject("Panel");
		RectTransform r = g.AddComponent<RectTransform>();
		r.offsetMin = new Vector2(5f, 5f);
		r.offsetMax = new Vector2(9f, 9f);
		g.AddComponent<UIStartHelper>();
		Assert.Equal(0f, r.offsetMin.x + r.offsetMin.y + r.offsetMax.x + r.offsetMax.y);
		Assert.False(g.activeSelf);
	}

	[Fact]
	public void SkidmarksJoinEachMarkToTheOneItContinues()
	{
		GameObject g = Part("Skidmarks");
		MeshFilter filter = g.AddComponent<MeshFilter>();
		skidmarks marks = g.AddComponent<skidmarks>();
		// With maxMarks 3, marks take slots 0, 1 and 2, and the fourth reuses slot 0 while
		// continuing mark 2. Only marks that continue another mark form a quad of 6 indices, so 12
		// means two quads; vertex 0 sits 0.15 to the side of and 0.02 above the first point.
		marks.maxMarks = 3;
		g.SetActive(true);
		int first = marks.AddSkidMark(Vector3.zero, Vector3.up, 1f, -1);
		int second = marks.AddSkidMark(Vector3.forward, Vector3.up, 1f, first);
		Assert.Equal(new[] { 0, 1 }, new[] { first, second });
		Assert.Equal(new Vector3(0.15f, 0.02f, 0f).ToString(), filter.mesh.vertices[0].ToString());
		marks.AddSkidMark(Vector3.forward * 5f, Vector3.up, 1f, -1);
		Assert.Equal(0, marks.AddSkidMark(Vector3.forward * 6f, Vector3.up, 1f, 2));
		Assert.Equal(12, filter.mesh.triangles.Length);
	}
}
