using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What Unity's scene and prefab files hold: a builder for each scene the code loads by name, making
/// its objects and setting the inspector fields the scripts read, and the prefabs the code loads
/// from Resources. Nothing is drawn, so there is no art: only the objects, colliders and texts.
/// </summary>
public static class Scenes
{
	static readonly string[] arenas = {
		"Arena", "Arena-Forest", "Arena-Hill", "Arena-SmallVillage", "Arena-Cliffside", "Arena-Campsite",
		"Arena-Hillfort", "Arena-Night", "Arena-DarkForest", "Arena-Kantele", "Arena-CursedForest",
		"Arena-Village", "Arena-HuntingCabin", "Arena-Home", "Arena-Gathering", "Arena-Broadhouse",
		"Arena-Thickwood", "Arena-ForeignStronghold", "Arena-RuinedVillage"
	};

	static readonly List<GameObject> made = new List<GameObject>();
	static readonly List<GameObject> roots = new List<GameObject>();

	public static void Register()
	{
		Prefabs();
		Scene("GameLoader", GameLoaderScene);
		Scene("MainMenu", MainMenuScene);
		foreach (RegionId region in Region.entrypointOffsets.Keys)
		{
			RegionId r = region;
			Scene(r.ToString(), () => RegionScene(r));
		}
		Scene("Empty", EmptyScene);
		Scene(Funeral.funeralScene, FuneralScene);
		foreach (string arena in arenas)
		{
			string a = arena;
			Scene(a, () => ArenaScene(a));
		}
	}

	/// <summary>
	/// As a scene file loads: every object is made and its fields set first, then the objects come
	/// to life (Awake, OnEnable).
	/// </summary>
	static void Scene(string name, Action build)
	{
		EngineHost.RegisterScene(name, () =>
		{
			roots.Clear();
			build();
			foreach (GameObject go in roots)
				go.SetActive(true);
		});
	}

	/// <summary>
	/// The last object of that name that a builder made and that still lives, active or not.
	/// </summary>
	public static GameObject Made(string name)
	{
		made.RemoveAll(go => !go);
		for (int i = made.Count - 1; i >= 0; i--)
			if (made[i] && made[i].name == name)
				return made[i];
		return null;
	}

	// Building blocks

	static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent)
		{
			go.transform.parent = parent;
		}
		else
		{
			go.SetActive(false);
			roots.Add(go);
		}
		go.transform.position = position;
		made.Add(go);
		return go;
	}

	/// <summary>
	/// Sets a field the inspector shows, public or [SerializeField] private.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static BoxCollider Box(GameObject go, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	static TextMesh Text3D(string name, Vector3 position, string text, Transform parent = null)
	{
		TextMesh mesh = Make(name, position, parent).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// A 3D button: a collider that TouchToMouseEvent finds under the pointer.
	/// </summary>
	static GenericButton Button3D(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = Make(name, position, parent);
		Box(go, new Vector3(1, 1, 0.2f));
		return go.AddComponent<GenericButton>();
	}

	static InputField Field(string name, Transform parent)
	{
		return Make(name, parent.position, parent).AddComponent<InputField>();
	}

	/// <summary>
	/// A prefab is built inactive so that its scripts get no messages; RegisterPrefab keeps it as a
	/// template and marks it active again.
	/// </summary>
	static GameObject Prefab(string path, Action<GameObject> build)
	{
		int count = made.Count;
		GameObject go = new GameObject(path);
		go.SetActive(false);
		build(go);
		made.RemoveRange(count, made.Count - count);
		EngineHost.RegisterPrefab(path, go);
		return go;
	}

	static Camera MainCamera(Vector3 position, Vector3 lookAt)
	{
		GameObject go = Make("Main Camera", position);
		go.tag = "MainCamera";
		go.transform.LookAt(lookAt);
		Camera cam = go.AddComponent<Camera>();
		go.AddComponent<TouchToMouseEvent>().cam = cam;
		return cam;
	}

	/// <summary>
	/// The ground the characters stand on and the player taps: its top is at height 0.
	/// </summary>
	static GameObject Ground()
	{
		GameObject go = Make("Ground", new Vector3(0, -0.5f, 0));
		Box(go, new Vector3(60, 1, 60));
		return go;
	}

	// Prefabs

	static GameObject gameManager;
	static GameObject heart;
	static GameObject perkTimer;

	static void Prefabs()
	{
		gameManager = Prefab("GameManager", go =>
		{
			go.AddComponent<Game>();
			go.AddComponent<Player>();
			PlayerController controller = go.AddComponent<PlayerController>();
			controller.cursorParticles = Make("CursorParticles", Vector3.zero, go.transform).AddComponent<ParticleSystem>();
			// On an object of its own: the adventure hides itself (SetActive) while the character sheet shows.
			AdventureManager adventures = Make("AdventureManager", Vector3.zero, go.transform).AddComponent<AdventureManager>();
			adventures.characterButtonStyle = new GUIStyle { name = "Character" };
			adventures.enabled = false;
			go.AddComponent<CharacterFactory>();
			go.AddComponent<SaveManager>();
			go.AddComponent<UnlockManager>();
			go.AddComponent<PriorityMessageManager>();
			go.AddComponent<ScreenManager>();
			go.AddComponent<LoadingScreen>();
			go.AddComponent<LoadingSpinner>();
			go.AddComponent<ModalDialogManager>();
			go.AddComponent<OverlayMessageManager>();
			go.AddComponent<SoundManager>();
			// Sign-in prompt for a de-authorised account, hidden until needed.
			GameObject view = Make("ReEnterCredentials", Vector3.zero, go.transform);
			ReEnterCredentialsView credentials = view.AddComponent<ReEnterCredentialsView>();
			GameObject root = Make("ReEnterCredentialsRoot", Vector3.zero, view.transform);
			Set(credentials, "_canvas", view.AddComponent<Canvas>());
			Set(credentials, "_root", root);
			Make("ReEnterTitle", Vector3.zero, root.transform).AddComponent<Text>().text = "Sign in again to keep saving in the cloud";
			Set(credentials, "_emailField", Field("ReEnterEmail", root.transform));
			Set(credentials, "_passwordField", Field("ReEnterPassword", root.transform));
			view.GetComponent<Canvas>().enabled = false;
			root.SetActive(false);
			// The sign-in form, hidden until its entry opens it (press SignInForm Open), in every scene.
			Make("SignInEntry", Vector3.zero, go.transform).AddComponent<Text>().text = "Cloud save: Sign in";
			GameObject form = Make("SignInForm", Vector3.zero, go.transform);
			SignInForm signIn = form.AddComponent<SignInForm>();
			Make("SignInTitle", Vector3.zero, form.transform).AddComponent<Text>().text = "Sign in to save in the cloud";
			Set(signIn, "emailField", Field("Email", form.transform));
			Set(signIn, "passwordField", Field("Password", form.transform));
			form.SetActive(false);
		});

		Prefab("SceneNameRender", go =>
		{
			go.AddComponent<TextMesh>();
			go.AddComponent<CombatSceneNameRenderer>();
		});

		heart = Prefab("Heart", go => go.AddComponent<MeshFilter>());

		perkTimer = Prefab("PerkTimer", go =>
		{
			PerkTimerDisplay display = go.AddComponent<PerkTimerDisplay>();
			GameObject root = Make("PerkTimerRoot", Vector3.zero, go.transform);
			Set(display, "root", root);
			Set(display, "fill", Make("PerkTimerFill", Vector3.zero, root.transform).transform);
			Set(display, "text", Text3D("PerkTimerText", Vector3.zero, "", root.transform));
		});
	}

	// Scenes

	static void GameLoaderScene()
	{
		MainCamera(new Vector3(0, 0, -10), Vector3.zero);
		GameObject manager = (GameObject)UnityEngine.Object.Instantiate(gameManager);
		manager.name = "GameManager";
		// Its parts are reached by name in every scene, the hidden sign-in form too.
		for (int i = 0; i < manager.transform.childCount; i++)
			made.Add(manager.transform.GetChild(i).gameObject);
		Make("GameLoader", Vector3.zero).AddComponent<GameLoader>();
	}

	static void MainMenuScene()
	{
		MainCamera(new Vector3(0, 0, -10), Vector3.zero);

		// The choice of a new character.
		Make("NewCharacter", Vector3.zero).AddComponent<CharacterMenu>().isNewCharacter = true;

		GameObject start = Make("StartGameButton", new Vector3(0, 1, 0));
		Box(start, new Vector3(3, 1, 0.2f));
		start.AddComponent<StartGameButton>();
		Text3D("StartGameLabel", start.transform.position, "Continue", start.transform);

		GameObject quality = Make("QualityMenu", new Vector3(0, -2, 0));
		QualityMenu menu = quality.AddComponent<QualityMenu>();
		menu.minusButton = Button3D("QualityMinus", new Vector3(-2, -2, 0), quality.transform);
		menu.plusButton = Button3D("QualityPlus", new Vector3(2, -2, 0), quality.transform);
		menu.autoButton = Button3D("QualityAuto", new Vector3(3.5f, -2, 0), quality.transform);
		menu.closeButton = Button3D("QualityClose", new Vector3(0, -3.5f, 0), quality.transform);
		menu.currentText = Text3D("QualityText", new Vector3(0, -2, 0), "", quality.transform);
		menu.notification = Text3D("QualityNotice", new Vector3(0, -2.7f, 0), "Restart the game to use the new quality.", quality.transform).gameObject;
	}

	/// <summary>
	/// Home and the other regions: the ground, the givers of adventures (giverId 0 to 3), the sauna,
	/// the customisation spot and the entries to the other regions, each a collider tagged
	/// "AdventureSource" that the character walks to.
	/// </summary>
	static void RegionScene(RegionId region)
	{
		Vector3 spawn = new Vector3(0, 0, -4);
		Camera cam = MainCamera(spawn + new Vector3(0, 12, -10), spawn);
		cam.gameObject.AddComponent<CameraController>();
		cam.gameObject.AddComponent<CameraFollowCharacter>();
		Ground();

		Home home = Make("Home", Vector3.zero).AddComponent<Home>();
		home.playerSpawnPos = Make("PlayerSpawn", spawn).transform;
		Make("ShieldRestPos", spawn + new Vector3(1, 0.5f, -1));

		for (int i = 0; i < 4; i++)
			Place("Giver" + i, new Vector3(-7.5f + i * 5, 0, 2)).AddComponent<AdventureGiver>().giverId = i;
		Place("Sauna", new Vector3(7, 0, -4)).AddComponent<HealingScreen>();

		AdventureList list = Make("AdventureList", Vector3.zero).AddComponent<AdventureList>();
		list.customizationEntry = Place("Customization", new Vector3(-7, 0, -4)).transform;
		list.indicator = Make("DirectionIndicator", Vector3.zero).AddComponent<DirectionIndicator>();

		float x = -5;
		foreach (RegionId other in Region.entrypointOffsets.Keys)
		{
			if (other == region || (region != RegionId.Home && other != RegionId.Home))
				continue;
			Place("To" + other, new Vector3(x, 0, 6)).AddComponent<RegionEntry>().region = other;
			x += 5;
		}
	}

	/// <summary>
	/// A place the character walks to: a box on the ground tagged "AdventureSource", with a
	/// kinematic rigidbody so that the character heads for its middle.
	/// </summary>
	static GameObject Place(string name, Vector3 position)
	{
		GameObject go = Make(name, position + Vector3.up * 0.5f);
		go.tag = "AdventureSource";
		Box(go, new Vector3(2, 1, 2));
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		return go;
	}

	/// <summary>
	/// The adventure screens of a resumed game are drawn over this scene; it has a sauna for the
	/// adventures that open it.
	/// </summary>
	static void EmptyScene()
	{
		MainCamera(new Vector3(0, 10, -10), Vector3.zero);
		Make("Sauna", Vector3.zero).AddComponent<HealingScreen>();
	}

	static void FuneralScene()
	{
		MainCamera(new Vector3(0, 2, -10), Vector3.zero);
		Make("Funeral", Vector3.zero).AddComponent<Funeral>();
	}

	/// <summary>
	/// Every arena: the ground, the place of the fight, the Combat object with its displays, and the
	/// 3D buttons on the camera (the pause button in the top bar, the shield button low on the left).
	/// </summary>
	static void ArenaScene(string scene)
	{
		Camera cam = MainCamera(new Vector3(0, 2, -7), new Vector3(0, 1.2f, 0));
		cam.gameObject.AddComponent<CombatCamera>();
		Ground();

		GameObject music = Make("AmbientMusic", Vector3.zero);
		music.AddComponent<AudioSource>();
		music.AddComponent<AmbientMusic>();

		// The place of the fight: chosen by the choice's tag that names this arena.
		GameObject place = Make("CombatLocation", Vector3.zero);
		CombatLocation location = place.AddComponent<CombatLocation>();
		Adventure.Tag tag;
		location.id = Enum.TryParse(scene.Replace("Arena-", "Combat"), out tag) ? tag : Adventure.Tag.CombatEmpty;
		location.playerOnePos = Marker("LocationOne", -1.5f, place.transform);
		location.playerTwoPos = Marker("LocationTwo", 1.5f, place.transform);
		Edge("EdgeLeft", -6);
		Edge("EdgeRight", 6);

		GameObject go = Make("Combat", Vector3.zero);
		Combat combat = go.AddComponent<Combat>();
		go.AddComponent<StyleRewardManager>();
		combat.combatCamera = cam.GetComponent<CombatCamera>();
		combat.guiCamera = cam;
		combat.touchToMouse = cam.GetComponent<TouchToMouseEvent>();
		combat.playerOnePos = Marker("PlayerOnePos", -1.5f, null);
		combat.playerTwoPos = Marker("PlayerTwoPos", 1.5f, null);
		combat.statusTextObject = Text3D("CombatStatus", new Vector3(0, 2.5f, 0), "");
		CombatStatusDisplayText log = Make("CombatLog", Vector3.zero).AddComponent<CombatStatusDisplayText>();
		log.textMesh = log.gameObject.AddComponent<TextMesh>();
		combat.statusDisplayText = log;
		combat.combatHitDisplay = Make("HitDisplay", Vector3.zero).AddComponent<CombatHitDisplay>();
		combat.combatHitDisplay.textMesh = combat.combatHitDisplay.gameObject.AddComponent<TextMesh>();

		// The top bar on the camera: names, hearts, shield symbols, perk timers and the pause button.
		Transform bar = Make("TopBar", Vector3.zero, cam.transform).transform;
		bar.localPosition = new Vector3(0, 2.3f, 5);
		bar.localRotation = Quaternion.identity;
		bar.gameObject.AddComponent<TopBarPositionManager>();
		combat.nameTextPlayerOne = Text3D("NamePlayerOne", Vector3.zero, "", bar);
		combat.nameTextPlayerTwo = Text3D("NamePlayerTwo", Vector3.zero, "", bar);
		combat.healthDisplayOne = Hearts("HeartsOne", -1, bar);
		combat.healthDisplayTwo = Hearts("HeartsTwo", 1, bar);
		combat.shieldSymbolOne = Make("ShieldSymbolOne", Vector3.zero, bar).AddComponent<MeshRenderer>();
		combat.shieldSymbolTwo = Make("ShieldSymbolTwo", Vector3.zero, bar).AddComponent<MeshRenderer>();
		combat.pauseButton = Button3D("PauseButton", Vector3.zero, bar);
		Local(combat.nameTextPlayerOne, -3, 0.3f);
		Local(combat.nameTextPlayerTwo, 3, 0.3f);
		Local(combat.healthDisplayOne, -1, 0);
		Local(combat.healthDisplayTwo, 1, 0);
		Local(combat.shieldSymbolOne, -0.6f, 0);
		Local(combat.shieldSymbolTwo, 0.6f, 0);
		Local(combat.pauseButton, 0, 0);
		Timers("PerkTimersOne", PerkTimerDisplayManager.WarriorNumber.WarriorOne, bar, -4);
		Timers("PerkTimersTwo", PerkTimerDisplayManager.WarriorNumber.WarriorTwo, bar, 4);
		Stamina("StaminaOne", true);
		Stamina("StaminaTwo", false);

		// The shield button, low on the left where ShieldButton reads the pointer (key Alpha1 too).
		GameObject shield = Make("ShieldButton", Vector3.zero, cam.transform);
		shield.transform.localPosition = new Vector3(-3.5f, -2f, 5);
		Box(shield, new Vector3(1, 1, 0.2f));
		ShieldButton button = shield.AddComponent<ShieldButton>();
		button.buttonRenderer = Make("ShieldButtonSprite", shield.transform.position, shield.transform).AddComponent<SpriteRenderer>();
		button.buttonTransform = button.buttonRenderer.transform;
		button.low = Text3D("ShieldLow", shield.transform.position, "Defence low", shield.transform).gameObject;
		button.broken = Text3D("ShieldBroken", shield.transform.position, "Shield broken", shield.transform).gameObject;
	}

	/// <summary>
	/// A fighter's place: on the ground, facing the other one across the middle.
	/// </summary>
	static Transform Marker(string name, float x, Transform parent)
	{
		Transform t = Make(name, new Vector3(x, 0, 0), parent).transform;
		t.rotation = Quaternion.Euler(0, x < 0 ? 90 : -90, 0);
		return t;
	}

	/// <summary>
	/// The rim of the arena, a trigger from 4 units out: a fighter there steps back no further.
	/// </summary>
	static void Edge(string name, float x)
	{
		GameObject go = Make(name, new Vector3(x, 1, 0));
		Box(go, new Vector3(4, 2, 20)).isTrigger = true;
		Set(go.AddComponent<CombatZone>(), "isEdge", true);
	}

	static void Local(Component c, float x, float y)
	{
		c.transform.localPosition = new Vector3(x, y, 0);
		c.transform.localRotation = Quaternion.identity;
	}

	static HealthDisplay Hearts(string name, int direction, Transform parent)
	{
		HealthDisplay hearts = Make(name, Vector3.zero, parent).AddComponent<HealthDisplay>();
		hearts.heartPrefab = heart;
		hearts.fullMesh = new Mesh { name = "HeartFull" };
		hearts.emptyMesh = new Mesh { name = "HeartEmpty" };
		hearts.direction = direction;
		return hearts;
	}

	static void Timers(string name, PerkTimerDisplayManager.WarriorNumber warrior, Transform parent, float x)
	{
		GameObject go = Make(name, Vector3.zero, parent);
		go.transform.localPosition = new Vector3(x, -0.6f, 0);
		PerkTimerDisplayManager timers = go.AddComponent<PerkTimerDisplayManager>();
		Set(timers, "displayPrefab", perkTimer.GetComponent<PerkTimerDisplay>());
		Set(timers, "yInterval", 0.4f);
		Set(timers, "warriorNumber", warrior);
	}

	static void Stamina(string name, bool playerOne)
	{
		GameObject go = Make(name, Vector3.zero);
		StaminaDisplay stamina = go.AddComponent<StaminaDisplay>();
		Set(stamina, "isPlayerOne", playerOne);
		Set(stamina, "barNormal", Make(name + "Normal", Vector3.zero, go.transform).AddComponent<Image>());
		Set(stamina, "barTired", Make(name + "Tired", Vector3.zero, go.transform).AddComponent<Image>());
		Set(stamina, "barExhausted", Make(name + "Exhausted", Vector3.zero, go.transform).AddComponent<Image>());
		GameObject status = Make(name + "Status", Vector3.zero, go.transform);
		Set(stamina, "statusTextObject", status);
		Set(stamina, "statusTextLabel", status.AddComponent<Text>());
	}
}
