/*
 * Register gives Host one builder per level in index order: the menu as 0 and the same Arena
 * builder for 1 to 3. It also adds a Utility asset. Host runs a builder when its level loads. The
 * small helpers make objects, screen-fraction panels, labels, buttons with listeners, box meshes
 * and colliders, and the level builders wire scripts' fields with them. The touch command and
 * JoystickCS measure against the panel anchors, and the click command invokes button listeners by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The engine's part: the menu (level 0) and three arenas, built in code and wired as the editor would.
/// Objects whose Awake reads their wiring are built inactive and switched on once wired.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Levels take indices in the order they are added: Menu is 0, and Arena1 to Arena3 are 1
		// to 3. All three arenas are built by the same Arena method.
		Host.AddLevel("Menu", Menu);
		for (int i = 1; i <= 3; i++)
		{
			Host.AddLevel("Arena" + i, Arena);
		}
		var utility = new GameObject("Utility");
		// As an asset, Utility stays out of the scene and level loads skip it. Scripts reach it
		// through Resources.Load with the name Utility.
		Host.AddResource("Utility", utility);
		utility.AddComponent<Utility>().loadingTexture = new Texture2D(4, 4);
	}

	static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		var g = new GameObject(name);
		g.SetActive(active);
		// A null parent makes a root object. Passing false keeps the given local values rather
		// than the world position.
		g.transform.SetParent(parent, false);
		return g;
	}

	static RectTransform Panel(string name, Transform parent, float x0, float y0, float x1, float y1, bool active = true)
	{
		// Adding a RectTransform replaces the Transform that Obj gave, keeping its parent and
		// local position (see Host.Attach). Anchors are fractions of the screen, so (0.2,
		// 0.2)-(0.8, 0.8) is the middle 60% each way.
		RectTransform r = Obj(name, parent, active).AddComponent<RectTransform>();
		r.anchorMin = new Vector2(x0, y0);
		r.anchorMax = new Vector2(x1, y1);
		return r;
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		// Anchors of 0..1 make a label cover its parent's area.
		Text t = Panel(name, parent, 0f, 0f, 1f, 1f).gameObject.AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Button Btn(string name, Transform parent, params UnityAction[] clicks)
	{
		// Every button gets the same bottom-left anchors, so buttons overlap on screen. The click
		// command reaches them by name and never uses these anchors.
		RectTransform r = Panel(name, parent, 0f, 0f, 0.2f, 0.1f);
		r.gameObject.AddComponent<Image>();
		Button b = r.gameObject.AddComponent<Button>();
		foreach (UnityAction click in clicks)
		{
			b.onClick.AddListener(click);
		}
		return b;
	}

	// The sound buttons swap on click, as their listeners in the editor do.
	static void SoundButtons(UtilityUI ui, Transform parent)
	{
		GameObject on = Btn("SoundOnButton", parent).gameObject, off = Btn("SoundOffButton", parent).gameObject;
		// SoundOnButton turns sound off and swaps itself for SoundOffButton, and SoundOffButton
		// does the reverse. Both buttons start active.
		on.GetComponent<Button>().onClick.AddListener(() => { ui.SoundOnOff(false); ui.MenuDisable(on); ui.MenuEnable(off); });
		off.GetComponent<Button>().onClick.AddListener(() => { ui.SoundOnOff(true); ui.MenuDisable(off); ui.MenuEnable(on); });
	}

	static Mesh Box(float x, float y, float z)
	{
		var mesh = new Mesh();
		var v = new List<Vector3>();
		for (int i = 0; i < 8; i++)
		{
			// Bits 0, 1 and 2 of i pick the sign of x, y and z, so each of the eight corners comes
			// up once; i = 5 (binary 101) gives (x, -y, z). The arguments are half sizes, so
			// Box(1, 0.5, 2) is 2 by 1 by 4.
			v.Add(new Vector3((i & 1) == 0 ? -x : x, (i & 2) == 0 ? -y : y, (i & 4) == 0 ? -z : z));
		}
		mesh.vertices = v.ToArray();
		// Two triangles for each of the six faces make 36 indices in all.
		mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		return mesh;
	}

	static Collider Body(GameObject g, Vector3 center, Vector3 size)
	{
		Collider c = g.AddComponent<Collider>();
		c.center = center;
		c.size = size;
		return c;
	}

	static void Menu()
	{
		GameObject canvas = Obj("Canvas");
		UtilityUI ui = canvas.AddComponent<UtilityUI>();
		GameObject main = Panel("MenuMain", canvas.transform, 0f, 0f, 1f, 1f).gameObject;
		// The store panel starts hidden. StoreButton and BackButton swap it with MenuMain.
		GameObject store = Panel("MenuStore", canvas.transform, 0f, 0f, 1f, 1f, false).gameObject;

		UIElementsMainMenu elements = Obj("UIElementsMainMenu").AddComponent<UIElementsMainMenu>();
		elements.menuMain = main;
		elements.menuStore = store;
		elements.creditsText = Label("CreditsText", store.transform);
		elements.selectButton = Btn("SelectButton", store.transform);
		elements.selectButtonText = Label("SelectButtonText", elements.selectButton.transform);

		UILevelSelection levels = Panel("LevelSelection", main.transform, 0.1f, 0.3f, 0.9f, 0.9f).gameObject.AddComponent<UILevelSelection>();
		// Three level buttons, matching the arenas registered as levels 1 to 3.
		levels.levels = 3;
		levels.levelsPerRow = 2;
		levels.levelsPerPage = 2;
		levels.xStart = 0.1f;
		levels.yStart = 0.5f;
		levels.xSpacing = 0.05f;
		levels.ySpacing = 0.05f;
		levels.levelButtonSize = 0.3f;
		levels.levelButtonTextureUnlocked = new Sprite { name = "unlocked" };
		levels.levelButtonTextureLocked = new Sprite { name = "locked" };
		levels.fontSize = 30;
		levels.course = Label("CourseText", main.transform, "Course 1");
		Btn("PreviousPage", main.transform, () => levels.Select(-1));
		Btn("NextPage", main.transform, () => levels.Select(1));
		// Listeners run in the order they were added, so MenuMain is hidden and then MenuStore is
		// shown.
		Btn("StoreButton", main.transform, () => ui.MenuDisable(main), () => ui.MenuEnable(store));
		Btn("MoreGamesButton", main.transform, ui.LinkMoreGames);
		Btn("LicenseButton", main.transform, ui.LinkCC);
		Btn("MusicCreditButton", main.transform, ui.LinkCredit);
		Btn("QuitButton", main.transform, ui.Quit);
		SoundButtons(ui, main.transform);

		GameObject cars = Obj("StoreCars");
		// UIStore stays inactive until its objects array and the select listener are set. It is
		// switched on at the end of the store wiring.
		GameObject storeObject = Obj("UIStore", null, false);
		UIStore shop = storeObject.AddComponent<UIStore>();
		shop.objects = new UIStore.SelectionObject[3];
		// Car 1 costs 0 credits, Car 2 costs 100 and Car 3 costs 1000.
		int[] costs = { 0, 100, 1000 };
		for (int i = 0; i < 3; i++)
		{
			shop.objects[i] = new UIStore.SelectionObject { gameObject = Obj("StoreCar" + i, cars.transform), name = "Car " + (i + 1), creditCost = costs[i] };
		}
		elements.selectButton.onClick.AddListener(shop.SelectButton);
		Btn("PreviousCar", store.transform, () => shop.Switch(-1));
		Btn("NextCar", store.transform, () => shop.Switch(1));
		Btn("BackButton", store.transform, () => ui.MenuDisable(store), () => ui.MenuEnable(main));
		storeObject.SetActive(true);

		GameObject cookie = Panel("CookiePopup", canvas.transform, 0.2f, 0.2f, 0.8f, 0.8f).gameObject;
		CookiePopup popup = cookie.AddComponent<CookiePopup>();
		Label("CookieText", cookie.transform, "This game uses cookies.");
		Btn("Close", cookie.transform, popup.Close);
		Btn("Link", cookie.transform, popup.Link);

		CrossPromoNewGUI promo = Obj("CrossPromo").AddComponent<CrossPromoNewGUI>();
		// This is a plain relative path, which WWW here reads as a file under the program's folder
		// rather than over http.
		promo.crossPromoXMLUrlWeb = "promo/feed.xml";
		promo.promoObject = Panel("PromoBanner", canvas.transform, 0.7f, 0f, 1f, 0.2f).gameObject;
		promo.promoImage = promo.promoObject.AddComponent<Image>();
		promo.promoTextField = Label("PromoText", promo.promoObject.transform);
		Btn("PromoLink", promo.promoObject.transform, promo.LinkPromoGame);
	}

	static void Arena()
	{
		// StoreSelection comes first, so its Start hides the other player cars before anything else starts.
		StoreSelection selection = Obj("StoreSelection").AddComponent<StoreSelection>();
		GameManager game = Obj("GameManager").AddComponent<GameManager>();
		game.activeCars = new List<Transform>();
		game.waypointGroup = Obj("Waypoints").AddComponent<WaypointGroup>();
		// The values are pairs of x and z. The waypoints sit at (30, 30), (-30, 30), (-30, -30)
		// and (30, -30), a square loop around the origin at height 0.5.
		float[] corners = { 30f, 30f, -30f, 30f, -30f, -30f, 30f, -30f };
		for (int i = 0; i < 4; i++)
		{
			Obj("Waypoint" + i, game.waypointGroup.transform).transform.localPosition = new Vector3(corners[i * 2], 0.5f, corners[i * 2 + 1]);
		}

		// A centre of -0.5 with height 1 puts the ground's top at y 0, under cars built at y 0.5.
		// The ground spans 400 by 400.
		Body(Obj("Ground"), new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 400f));
		GameObject skid = Obj("Skidmarks");
		// The MeshFilter must exist first, because skidmarks.Awake fetches it and gives it a new
		// mesh.
		skid.AddComponent<MeshFilter>();
		skid.AddComponent<skidmarks>();

		GameObject cam = Obj("MainCamera");
		// The MainCamera tag lets Camera.main find this camera. StoreSelection.Start uses it to
		// hand cameraController the chosen car.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<cameraController>();
		cam.transform.position = new Vector3(0f, 5f, -10f);

		GameObject canvas = Obj("Canvas");
		UtilityUI ui = canvas.AddComponent<UtilityUI>();
		UIElements elements = Obj("UIElements").AddComponent<UIElements>();
		elements.menuIngame = Panel("MenuIngame", canvas.transform, 0f, 0.8f, 1f, 1f).gameObject;
		// The win and game-over panels start hidden.
		elements.menuWin = Panel("MenuWin", canvas.transform, 0.2f, 0.2f, 0.8f, 0.8f, false).gameObject;
		elements.menuGameOver = Panel("MenuGameOver", canvas.transform, 0.2f, 0.2f, 0.8f, 0.8f, false).gameObject;
		elements.healthBarImage = Panel("PlayerHealth", elements.menuIngame.transform, 0f, 0f, 0.3f, 1f).gameObject.AddComponent<Image>();
		elements.activeCarsText = Label("ActiveCarsText", elements.menuIngame.transform);
		Btn("MenuButton", elements.menuIngame.transform, ui.LoadMainMenu);
		SoundButtons(ui, elements.menuIngame.transform);
		elements.clearedLevelText = Label("ClearedLevelText", elements.menuWin.transform);
		elements.creditsGainedText = Label("CreditsGainedText", elements.menuWin.transform);
		elements.nextLevelButton = Btn("NextButton", elements.menuWin.transform, ui.LoadNextLevel);
		// Both end panels get ReplayButton, MenuButton and StoreButton under the same names, and
		// MenuIngame has a MenuButton too. Clicking by name therefore relies on only one such
		// panel being active.
		foreach (GameObject menu in new[] { elements.menuWin, elements.menuGameOver })
		{
			Btn("ReplayButton", menu.transform, ui.LoadCurrentLevel);
			Btn("MenuButton", menu.transform, ui.LoadMainMenu);
			Btn("StoreButton", menu.transform, ui.LoadStore);
		}

		// Steering covers the bottom-left 40% by 40%, and Brake (x 0.6..0.8) and Gas (x 0.8..1)
		// sit along the bottom. Each JoystickCS turns a touch in its area into a -1..1 offset, so
		// touch Steering -1 lands at x 0 and gives -1 on x.
		MobileControls controls = Panel("MobileControls", canvas.transform, 0f, 0f, 1f, 1f).gameObject.AddComponent<MobileControls>();
		controls.steering = Panel("Steering", controls.transform, 0f, 0f, 0.4f, 0.4f).gameObject.AddComponent<JoystickCS>();
		controls.brake = Panel("Brake", controls.transform, 0.6f, 0f, 0.8f, 0.4f).gameObject.AddComponent<JoystickCS>();
		controls.gas = Panel("Gas", controls.transform, 0.8f, 0f, 1f, 0.4f).gameObject.AddComponent<JoystickCS>();
		Panel("Healthbars", canvas.transform, 0f, 0f, 1f, 1f);

		GameObject bar = Obj("HealthBar");
		// HealthBar and Smoke become assets, so they leave the scene and outlive level loads. Each
		// car's Health gets them as hb and smokePrefab.
		Host.AddResource("HealthBar", bar);
		bar.AddComponent<RectTransform>();
		bar.AddComponent<Image>();
		Obj("Fill", bar.transform).AddComponent<Image>();
		GameObject smoke = Obj("Smoke");
		Host.AddResource("Smoke", smoke);
		smoke.AddComponent<ParticleEmitter>().emit = true;

		selection.cars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// There are three player cars, one per store item, all at the origin with 100 health
			// and power 600, 800 and 1000. StoreSelection.Start leaves only the saved one active.
			GameObject car = Car("PlayerCar", new Vector3(0f, 0.5f, 0f), 0f, bar, smoke, 100, 600f + 200f * i);
			car.AddComponent<CarPlayer>();
			// The collider tagged Player sits on a child, while the car itself is tagged Car.
			// Host.Collide climbs from this child to the car's Rigidbody, so hits reach the car's
			// scripts.
			Body(Obj("PlayerBody", car.transform), new Vector3(0f, 0.3f, 0f), new Vector3(2f, 1f, 4f)).gameObject.tag = "Player";
			selection.cars[i] = car;
		}
		for (int i = 1; i <= 2; i++)
		{
			// AICar1 stands at x 12 and AICar2 at x -12, both at z 15 and turned 180 degrees
			// toward the origin, with 20 health and power 600. Their collider is on the car object
			// itself.
			GameObject car = Car("AICar" + i, new Vector3(i == 1 ? 12f : -12f, 0.5f, 15f), 180f, bar, smoke, 20, 600f);
			car.AddComponent<CarAI>().maxSteer = 1f;
			Body(car, new Vector3(0f, 0.3f, 0f), new Vector3(2f, 1f, 4f));
		}

		GameObject hydrantObject = Obj("Hydrant", null, false);
		hydrantObject.transform.position = new Vector3(15f, 0.5f, -10f);
		hydrantObject.AddComponent<Rigidbody>().isKinematic = true;
		Body(hydrantObject, Vector3.zero, new Vector3(0.5f, 1f, 0.5f));
		hydrant water = hydrantObject.AddComponent<hydrant>();
		water.fountainPosition = Obj("Outlet", hydrantObject.transform).transform;
		water.fountainPosition.localPosition = new Vector3(0f, 0.6f, 0f);
		water.waterPressure = Obj("WaterPressure", hydrantObject.transform).AddComponent<ParticleEmitter>();
		water.waterSplashTop = Obj("WaterSplashTop", hydrantObject.transform).AddComponent<ParticleEmitter>();
		water.waterSplashDown = Obj("WaterSplashDown", hydrantObject.transform).AddComponent<ParticleEmitter>();
		water.waterGround = Obj("WaterGround", hydrantObject.transform).AddComponent<ParticleEmitter>();
		water.physbox = Obj("HydrantPhysbox", hydrantObject.transform);
		water.physbox.transform.localPosition = new Vector3(0f, -3f, 0f);
		// The physbox sits 3 below the hydrant as a trigger collider carrying a ConstantForce.
		Body(water.physbox, Vector3.zero, new Vector3(1f, 0.5f, 1f)).isTrigger = true;
		water.physbox.AddComponent<ConstantForce>();
		water.pressurePower = 20;
		water.duration = 5;
		hydrantObject.SetActive(true);

		GameObject barrierObject = Obj("Barrier", null, false);
		barrierObject.transform.position = new Vector3(-15f, 0.5f, -10f);
		barrierObject.AddComponent<MeshRenderer>();
		Body(barrierObject, Vector3.zero, new Vector3(3f, 1f, 0.5f));
		breakableBarrier barrier = barrierObject.AddComponent<breakableBarrier>();
		barrier.strength = 10;
		// Both break-apart parts start inactive under the barrier.
		barrier.Part1 = Obj("BarrierPart1", barrierObject.transform, false);
		barrier.Part2 = Obj("BarrierPart2", barrierObject.transform, false);
		barrierObject.SetActive(true);

		GameObject box = Obj("Cardboard");
		box.transform.position = new Vector3(0f, 0.5f, -15f);
		box.AddComponent<MeshFilter>().mesh = Box(0.5f, 0.5f, 0.5f);
		Body(box, Vector3.zero, Vector3.one);
		cardboard crush = box.AddComponent<cardboard>();
		// The crushed mesh keeps the 1 by 1 footprint but is 0.2 high, against 1 for the intact
		// box.
		crush.destroyedMesh = Box(0.5f, 0.1f, 0.5f);
		crush.dustEmitter = Obj("Dust", box.transform).AddComponent<ParticleEmitter>();
	}

	static GameObject Car(string name, Vector3 position, float heading, GameObject bar, GameObject smoke, int health, float power)
	{
		GameObject car = Obj(name);
		car.tag = "Car";
		car.transform.position = position;
		// heading turns the car about y in degrees.
		car.transform.rotation = Quaternion.Euler(0f, heading, 0f);
		car.AddComponent<Rigidbody>();
		car.AddComponent<MeshFilter>().mesh = Box(1f, 0.5f, 2f);
		carController control = car.AddComponent<carController>();
		control.power = power;
		control.gears = new[] { 2.5f, 1.8f, 1.2f };
		control.wheels = new Wheels[4];
		string[] names = { "FL", "FR", "RL", "RR" };
		for (int i = 0; i < 4; i++)
		{
			GameObject wheel = Obj("Wheel" + names[i], car.transform);
			// An even i puts the wheel on the left (x -0.9), and i below 2 puts it at the front (z
			// 1.3). So 0 is FL, 1 is FR, 2 is RL and 3 is RR.
			wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0f, i < 2 ? 1.3f : -1.3f);
			WheelCollider collider = wheel.AddComponent<WheelCollider>();
			collider.isGrounded = true;
			// The front pair steers and the rear pair drives. Each wheel's mesh object is a child
			// of the car, not of its WheelCollider object.
			control.wheels[i] = new Wheels { collider = collider, wheelPref = new[] { Obj("WheelMesh" + names[i], car.transform).transform }, steerWheel = i < 2, driveWheel = i >= 2, rearWheel = i >= 2 };
		}
		Health life = car.AddComponent<Health>();
		life.maxHealth = health;
		life.hb = bar;
		life.smokePrefab = smoke;
		MeshDeform deform = car.AddComponent<MeshDeform>();
		deform.deformMesh = true;
		deform.healthDamageMultiplier = 10f;
		return car;
	}
}
