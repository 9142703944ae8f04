using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes the characters of the home and of the arena from CharacterData, and the equipment objects
/// of the catalog. The art is a blank placeholder: the objects carry the components, clips and
/// colliders the code reads, and no meshes.
/// </summary>
public class CharacterFactory : MonoBehaviour {
	public static CharacterFactory Instance;

	// The clips the code plays, by name.
	public const string clipIdle = "idle";
	public const string clipWalk = "walk";
	public const string clipRun = "run";
	public const string clipIdleBattle = "idle_battle";
	public const string clipWalkBattle = "walk_battle";
	public const string clipAttackFast = "attack_fast";
	public const string clipAttackPower = "attack_power";
	public const string clipAttackCarefulFast = "attack_careful_fast";
	public const string clipAttackCarefulPower = "attack_careful_power";
	public const string clipBash = "bash";
	public const string clipGuard = "guard";
	public const string clipBlock = "block";
	public const string clipHit = "hit";
	public const string clipDeath = "death";
	public const string clipCelebrate = "celebrate";

	public float homeWalkSpeed = 3f;

	/// <summary>
	/// One inactive object per equipment id, kept across scenes, for callers that only read the
	/// Equipment component.
	/// </summary>
	private static Dictionary<string, GameObject> equipmentTemplates = new Dictionary<string, GameObject> ();

	private void Awake () {
		Instance = this;
	}

	/// <summary>
	/// The walking character of the home scenes; PlayerController switches its Warrior off.
	/// </summary>
	public GameObject GetHomeCharacter (CharacterData data) {
		return MakeCharacter (data, true);
	}

	/// <summary>
	/// A fighter for the arena, equipped with the selected equipment.
	/// </summary>
	public GameObject GetCombatCharacter (CharacterData data) {
		return MakeCharacter (data, false);
	}

	private GameObject MakeCharacter (CharacterData data, bool home) {
		if (data == null) {
			return null;
		}
		GameObject go = new GameObject (data.name);

		CharacterController controller = go.AddComponent<CharacterController> ();
		controller.center = new Vector3 (0, 1, 0);
		controller.height = 2;
		controller.radius = 0.4f;
		// Lets CombatZone find the warrior through attachedRigidbody.
		Rigidbody body = go.AddComponent<Rigidbody> ();
		body.isKinematic = true;
		body.useGravity = false;

		Animation anim = go.AddComponent<Animation> ();
		AnimationClip idle = AddClip (anim, clipIdle);
		AnimationClip walk = AddClip (anim, clipWalk);
		AnimationClip run = AddClip (anim, clipRun);
		anim.clip = idle;

		CharacterMover mover = go.AddComponent<CharacterMover> ();
		mover.idleAnimation = idle;
		mover.walkAnimation = walk;
		mover.runAnimation = run;
		mover.speed = homeWalkSpeed;

		GameObject hitBoxObject = new GameObject ("HitBox");
		hitBoxObject.layer = 2;		// Ignore Raycast: taps and ground probes pass through it
		hitBoxObject.transform.parent = go.transform;
		hitBoxObject.transform.localPosition = Vector3.zero;
		BoxCollider hitBox = hitBoxObject.AddComponent<BoxCollider> ();
		hitBox.center = new Vector3 (0, 0.9f, 0);
		hitBox.size = new Vector3 (0.8f, 1.8f, 0.6f);
		hitBox.isTrigger = true;

		Warrior warrior = go.AddComponent<Warrior> ();
		warrior.animator = anim;
		warrior.hitBox = hitBox;
		warrior.weaponHand = MakeChild (go.transform, "WeaponHand", new Vector3 (0.35f, 1.1f, 0.3f));
		warrior.shieldHand = MakeChild (go.transform, "ShieldHand", new Vector3 (-0.35f, 1.1f, 0.35f));
		warrior.idleBattle = AddClip (anim, clipIdleBattle);
		warrior.walkBattle = AddClip (anim, clipWalkBattle);
		warrior.attackFast = AddClip (anim, clipAttackFast);
		warrior.attackPower = AddClip (anim, clipAttackPower);
		warrior.attackCarefulFast = AddClip (anim, clipAttackCarefulFast);
		warrior.attackCarefulPower = AddClip (anim, clipAttackCarefulPower);
		warrior.bash = AddClip (anim, clipBash);
		warrior.guard = AddClip (anim, clipGuard);
		warrior.block = AddClip (anim, clipBlock);
		warrior.hit = AddClip (anim, clipHit);
		warrior.death = AddClip (anim, clipDeath);
		warrior.celebrate = AddClip (anim, clipCelebrate);

		warrior.characterData = data;
		warrior.InitEquipment (home);
		return go;
	}

	private static AnimationClip AddClip (Animation anim, string name) {
		AnimationClip clip = new AnimationClip ();
		clip.name = name;
		anim.AddClip (clip, name);
		return clip;
	}

	private static Transform MakeChild (Transform parent, string name, Vector3 localPosition) {
		Transform child = new GameObject (name).transform;
		child.parent = parent;
		child.localPosition = localPosition;
		child.localRotation = Quaternion.identity;
		return child;
	}

	/// <summary>
	/// The equipment of a catalog id as a GameObject with its Equipment component, or null for an
	/// id the catalog does not know. With instantiate false it is a shared inactive template that
	/// is only to be read; with true a new active object of its own.
	/// </summary>
	public static GameObject GetEquipment (string id, bool instantiate, bool female) {
		if (string.IsNullOrEmpty (id) || !Equipment.equipmentPerks.ContainsKey (id) || Equipment.GetSlot (id) == Equipment.Slot.Undefined) {
			return null;
		}
		if (instantiate) {
			return MakeEquipment (id, female, true);
		}

		string key = female ? id + "|female" : id;
		GameObject template;
		if (!equipmentTemplates.TryGetValue (key, out template) || !template) {
			template = MakeEquipment (id, female, false);
			DontDestroyOnLoad (template);
			equipmentTemplates[key] = template;
		}
		return template;
	}

	private static GameObject MakeEquipment (string id, bool female, bool active) {
		GameObject go = new GameObject (female ? id + " (female)" : id);
		// Kept inactive until the id is set, since Equipment reads it when enabled.
		go.SetActive (false);
		Equipment eq = go.AddComponent<Equipment> ();
		eq.id = id;
		eq.slot = Equipment.GetSlot (id);
		go.SetActive (active);
		return go;
	}

	/// <summary>
	/// Makes an equipment object a Weapon whose hit point sits length ahead of the hand.
	/// </summary>
	public static Weapon MakeWeapon (GameObject go, float length) {
		GameObject hitPoint = new GameObject ("HitPoint");
		hitPoint.layer = 2;
		hitPoint.transform.parent = go.transform;
		hitPoint.transform.localPosition = new Vector3 (0, 0, length);
		SphereCollider col = hitPoint.AddComponent<SphereCollider> ();
		col.radius = 0.15f;
		col.isTrigger = true;
		Weapon weapon = go.AddComponent<Weapon> ();
		weapon.hitCol = col;
		return weapon;
	}

	/// <summary>
	/// Reach of a weapon from the hand: spears reach furthest, maces least.
	/// </summary>
	public static float GetWeaponLength (string id) {
		if (id.StartsWith ("spear")) {
			return 2f;
		} else if (id.StartsWith ("axe")) {
			return 1f;
		} else if (id.StartsWith ("mace")) {
			return 0.9f;
		}
		return 1.1f;
	}
}
