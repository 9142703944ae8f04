using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fighter in the arena. Combat drives the hits, the player's input or AIWarrior drives the
/// actions. Every combat value comes from the character's level, perks, equipment perks and home
/// upgrades; wear from blows and the combat zones stood in change it during the fight.
/// </summary>
public class Warrior : MonoBehaviour, IWarrior {
	public enum State {
		Idle,
		Guarding,
		Attacking,
		Blocking,		// recoiling from a draw
		Staggered,		// recoiling from a wound or a bashed guard
		Dead,
		Celebrating
	}

	public enum Action {
		None,
		Fast,
		Power,
		CarefulFast,
		CarefulPower,
		Bash,
		StepBack
	}

	/// <summary>
	/// The numbers Combat reads. Worn down by blows during the fight.
	/// </summary>
	[System.Serializable]
	public class CombatData {
		public float damage;
		public float defense;
		public float shieldDefense;
		public float dominance;
		public float stamina;
		public float baseStamina;
		public float staminaRecovery;	// per second
		public float speed;				// swing speed factor
	}

	// Base values of a level 0 character, and what each level adds.
	public const float baseDamage = 10f;
	public const float baseDefense = 14f;
	public const float baseShieldDefense = 6f;
	public const float baseStaminaValue = 20f;
	public const float baseStaminaRecovery = 4f;
	public const float damagePerLevel = 1f;
	public const float defensePerLevel = 1f;
	public const float shieldDefensePerLevel = 0.5f;
	public const float dominancePerLevel = 1f;
	public const float staminaPerLevel = 1f;

	// Wear of a blow, as a share of the blow's strength.
	public const float defenseWearFactor = 0.15f;
	public const float shieldWearFactor = 0.05f;
	public const float bashShieldWearFactor = 2f;

	public const float runSpeed = 6f;
	public const float walkSpeed = 2.5f;

	public static event System.Action<Warrior> OnWarriorInit;

	public event System.Action OnWound;
	public event System.Action<Attack.Type> OnStartAttack;
	public event System.Action<Warrior> OnWarriorDeath;

	public CharacterData characterData;
	public Weapon weapon;
	public Equipment shield;
	public Collider hitBox;
	public Animation animator;
	public float minMoveDistance = 1.3f;
	/// <summary>
	/// How long a perk of the RandomIntervals condition stays on each time it switches on.
	/// </summary>
	public float RandomPerkTime = 5f;

	public AnimationClip idleBattle;
	public AnimationClip walkBattle;
	public AnimationClip attackFast;
	public AnimationClip attackPower;
	public AnimationClip attackCarefulFast;
	public AnimationClip attackCarefulPower;
	public AnimationClip bash;
	public AnimationClip guard;
	public AnimationClip block;
	public AnimationClip hit;
	public AnimationClip death;
	public AnimationClip celebrate;

	public Transform weaponHand;
	public Transform shieldHand;

	public Attack attack { get; private set; }
	public CombatData combatData { get; private set; }
	public State state { get; private set; }
	public Transform transformPointer { get; private set; }

	/// <summary>
	/// Seconds left of the current RandomIntervals activation, 0 while it is off.
	/// </summary>
	public float RandomActivationTimeLeft { get; private set; }

	private CharacterController controller;
	private List<GameObject> equipped = new List<GameObject>();
	private List<CombatZone> zones = new List<CombatZone>();
	private List<Perk> timedPerks = new List<Perk>();
	private Dictionary<Perk, bool> activeBeforeCombat = new Dictionary<Perk, bool>();

	private float defenseWear;
	private float shieldWear;
	private float fullShieldDefense;
	private bool isBroken;
	private bool guardRequested;
	private bool closingIn;
	private float closingTime;
	private float stateTimer;
	private float stepBackTime;
	private float nextRandomActivation;
	private bool isPrepared;

	// Pointer state for the player's attacks.
	private bool pointerDown;
	private Vector2 pointerStart;
	private Vector2 pointerLast;
	private float pointerTime;

	public bool IsAlive {
		get { return characterData == null || characterData.wounds < Hearts; }
	}

	/// <summary>
	/// One heart plus the strongest Health perk, as HealthDisplay draws them.
	/// </summary>
	public int Hearts {
		get { return 1 + Mathf.RoundToInt (Perk.GetMaximumEffectStrength (Perk.EffectType.Health, characterData)); }
	}

	public bool IsTired {
		get { return combatData.stamina < combatData.baseStamina * 0.5f; }
	}

	public bool IsExhausted {
		get { return combatData.stamina < combatData.baseStamina * 0.2f; }
	}

	public bool IsGuardUp {
		get { return state == State.Guarding; }
	}

	public bool IsBroken {
		get { return isBroken; }
	}

	/// <summary>
	/// The shield holds less than 40% of its full defense.
	/// </summary>
	public bool IsDefenseLow {
		get { return fullShieldDefense > 0 && combatData.shieldDefense < fullShieldDefense * 0.4f; }
	}

	/// <summary>
	/// True while standing in a zone that is the edge of the arena.
	/// </summary>
	public bool IsAtEdge {
		get {
			for (int i = 0; i < zones.Count; i++) {
				if (zones[i] && zones[i].IsEdge) {
					return true;
				}
			}
			return false;
		}
	}

	private Warrior Opponent {
		get {
			if (Combat.Instance == null || (Combat.Instance.warriorOne != this && Combat.Instance.warriorTwo != this)) {
				return null;
			}
			return Combat.Instance.GetOther (this);
		}
	}

	private void Awake () {
		transformPointer = transform;
		controller = GetComponent<CharacterController> ();
		if (animator == null) {
			animator = GetComponent<Animation> ();
		}
		combatData = new CombatData ();
		// Never null, so Combat can read the last attack of a warrior that has not swung yet.
		attack = new Attack (Attack.Type.Fast);
		state = State.Idle;
	}

	private void Start () {
		PrepareForCombat ();
	}

	/// <summary>
	/// Reads the perks against the opponent, fills stamina and tells the displays the warrior is
	/// ready.
	/// </summary>
	private void PrepareForCombat () {
		if (characterData == null) {
			return;
		}
		isPrepared = true;

		Warrior opponent = Opponent;
		CharacterData opponentData = opponent != null ? opponent.characterData : null;

		activeBeforeCombat.Clear ();
		timedPerks.Clear ();
		foreach (Perk perk in GetAllPerks ()) {
			if (perk.condition == Perk.Condition.First15Seconds || perk.condition == Perk.Condition.RandomIntervals) {
				if (!timedPerks.Contains (perk)) {
					timedPerks.Add (perk);
				}
			} else if (IsDecidedBeforeCombat (perk.condition) && !activeBeforeCombat.ContainsKey (perk)) {
				activeBeforeCombat.Add (perk, opponentData != null && perk.IsActiveBeforeCombat (characterData, opponentData, false));
			}
		}

		defenseWear = 0;
		shieldWear = 0;
		isBroken = false;
		RefreshCombatData ();
		fullShieldDefense = combatData.shieldDefense;
		combatData.stamina = combatData.baseStamina;
		nextRandomActivation = Random.Range (5f, 15f);

		for (int i = 0; i < timedPerks.Count; i++) {
			SetPerkActive (timedPerks[i], timedPerks[i].condition == Perk.Condition.First15Seconds);
		}

		PlayClip (idleBattle);

		if (OnWarriorInit != null) {
			OnWarriorInit (this);
		}
	}

	private static bool IsDecidedBeforeCombat (Perk.Condition condition) {
		switch (condition) {
		case Perk.Condition.Always:
		case Perk.Condition.AttackFast:
		case Perk.Condition.AttackPower:
		case Perk.Condition.ShieldBash:
		case Perk.Condition.NotTired:
		case Perk.Condition.Tired:
		case Perk.Condition.First15Seconds:
		case Perk.Condition.RandomIntervals:
		case Perk.Condition.VsAttackCarefulFast:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Personal perks, home upgrades and the perks of the equipment worn.
	/// </summary>
	private List<Perk> GetAllPerks () {
		List<Perk> all = new List<Perk> ();
		all.AddRange (GetPersonalPerks ());
		all.AddRange (OrEmpty (characterData.homeUpgrades));
		all.AddRange (OrEmpty (characterData.equipmentPerks));
		return all;
	}

	private static List<Perk> OrEmpty (List<Perk> perks) {
		return perks ?? new List<Perk> ();
	}

	private List<Perk> GetPersonalPerks () {
		List<Perk> personal = new List<Perk> ();
		for (int i = 0; i < characterData.perks.Count; i++) {
			Perk perk = Perk.Get (characterData.perks[i]);
			if (perk != null) {
				personal.Add (perk);
			}
		}
		return personal;
	}

	/// <summary>
	/// Whether a perk works at this moment of the fight.
	/// </summary>
	private bool IsPerkActive (Perk perk) {
		switch (perk.condition) {
		case Perk.Condition.Always:
			return true;
		case Perk.Condition.AttackFast:
			return state == State.Attacking && attack.type == Attack.Type.Fast;
		case Perk.Condition.AttackPower:
			return state == State.Attacking && attack.type == Attack.Type.Power;
		case Perk.Condition.ShieldBash:
			return state == State.Attacking && attack.type == Attack.Type.Bash;
		case Perk.Condition.NotTired:
			return !IsTired;
		case Perk.Condition.Tired:
			return IsTired;
		case Perk.Condition.First15Seconds:
		case Perk.Condition.RandomIntervals:
			return perk.isActive;
		case Perk.Condition.VsAttackCarefulFast:
			Warrior opponent = Opponent;
			return opponent != null && opponent.state == State.Attacking && opponent.attack.type == Attack.Type.CarefulFast;
		default:
			bool active;
			return activeBeforeCombat.TryGetValue (perk, out active) && active;
		}
	}

	/// <summary>
	/// The strongest active perk of the type among the personal perks, plus the strongest among
	/// the home upgrades, plus the strongest among the equipment perks.
	/// </summary>
	private float GetEffectStrength (Perk.EffectType type) {
		return GetMaximumActiveStrength (type, GetPersonalPerks ())
			+ GetMaximumActiveStrength (type, OrEmpty (characterData.homeUpgrades))
			+ GetMaximumActiveStrength (type, OrEmpty (characterData.equipmentPerks));
	}

	private float GetMaximumActiveStrength (Perk.EffectType type, List<Perk> perks) {
		float max = 0;
		for (int i = 0; i < perks.Count; i++) {
			if (perks[i] != null && perks[i].effectType == type && IsPerkActive (perks[i])) {
				max = Mathf.Max (max, Perk.GetEffectStrength (perks[i]));
			}
		}
		return max;
	}

	/// <summary>
	/// Works the combat values out again from level, perks, wear and zones. Stamina is kept.
	/// </summary>
	private void RefreshCombatData () {
		if (characterData == null) {
			return;
		}
		int level = characterData.level;
		float zoneDefense = 0;
		for (int i = 0; i < zones.Count; i++) {
			if (zones[i]) {
				zoneDefense += zones[i].DefenseModifier;
			}
		}

		combatData.damage = baseDamage + level * damagePerLevel + GetEffectStrength (Perk.EffectType.Damage);
		combatData.defense = Mathf.Max (0, baseDefense + level * defensePerLevel + GetEffectStrength (Perk.EffectType.Defense) + zoneDefense - defenseWear);
		combatData.shieldDefense = Mathf.Max (0, baseShieldDefense + level * shieldDefensePerLevel + GetEffectStrength (Perk.EffectType.ShieldDefense) - shieldWear);
		combatData.dominance = level * dominancePerLevel + GetEffectStrength (Perk.EffectType.Dominance);
		// Stamina, recovery and speed perks are shares: 0.15 is 15% more.
		combatData.baseStamina = (baseStaminaValue + level * staminaPerLevel) * (1 + GetEffectStrength (Perk.EffectType.Stamina));
		combatData.staminaRecovery = baseStaminaRecovery * (1 + GetEffectStrength (Perk.EffectType.StaminaRecovery));
		combatData.speed = 1 + GetEffectStrength (Perk.EffectType.Speed);
		if (isBroken) {
			combatData.shieldDefense = 0;
		}
	}

	/// <summary>
	/// Slowest move speed of the zones stood in, 1 outside them.
	/// </summary>
	private float ZoneSpeed {
		get {
			float speed = 1;
			for (int i = 0; i < zones.Count; i++) {
				if (zones[i]) {
					speed = Mathf.Min (speed, zones[i].MoveSpeed);
				}
			}
			return speed;
		}
	}

	public void AddZone (CombatZone zone) {
		if (!zones.Contains (zone)) {
			zones.Add (zone);
			RefreshCombatData ();
		}
	}

	public void RemoveZone (CombatZone zone) {
		if (zones.Remove (zone)) {
			RefreshCombatData ();
		}
	}

	/// <summary>
	/// Puts the selected equipment in the hands and on the body; the old pieces are taken off
	/// first. At home the shield is not held (PlayerController rests it or hides it).
	/// </summary>
	public void InitEquipment (bool home) {
		for (int i = 0; i < equipped.Count; i++) {
			if (equipped[i]) {
				equipped[i].SetActive (false);
				Destroy (equipped[i]);
			}
		}
		equipped.Clear ();
		weapon = null;
		shield = null;

		if (characterData == null) {
			return;
		}
		bool female = characterData.gender == Gender.Female;
		List<string> ids = new List<string> (characterData.selectedEquipment);
		bool hasWeapon = false;
		for (int i = 0; i < ids.Count; i++) {
			if (Equipment.GetSlot (ids[i]) == Equipment.Slot.WeaponHand) {
				hasWeapon = true;
			}
		}
		// A warrior never fights empty-handed.
		if (!hasWeapon) {
			ids.Add (CharacterData.defaultWeapon);
		}

		for (int i = 0; i < ids.Count; i++) {
			GameObject go = CharacterFactory.GetEquipment (ids[i], true, female);
			if (go == null) {
				continue;
			}
			Equipment eq = go.GetComponent<Equipment> ();
			Transform parent = transformPointer;
			if (eq.slot == Equipment.Slot.WeaponHand && weapon == null) {
				parent = weaponHand ? weaponHand : transformPointer;
				weapon = CharacterFactory.MakeWeapon (go, CharacterFactory.GetWeaponLength (eq.id));
			} else if (eq.slot == Equipment.Slot.ShieldHand && shield == null) {
				parent = shieldHand ? shieldHand : transformPointer;
				shield = eq;
				CharacterFactory.MakeWeapon (go, 0.3f);
			} else if (eq.slot == Equipment.Slot.WeaponHand || eq.slot == Equipment.Slot.ShieldHand) {
				Destroy (go);
				continue;
			}
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			equipped.Add (go);
		}

		if (characterData.equipmentPerks == null) {
			characterData.equipmentPerks = new List<Perk> ();
		}
		characterData.equipmentPerks.Clear ();
		for (int i = 0; i < characterData.selectedEquipment.Count; i++) {
			Perk perk = Equipment.GetEquipmentPerk (characterData.selectedEquipment[i]);
			if (perk != null && perk.effectType != Perk.EffectType.None) {
				characterData.equipmentPerks.Add (perk);
			}
		}
		if (!home) {
			RefreshCombatData ();
		}
	}

	private void Update () {
		if (Game.IsPaused || characterData == null) {
			return;
		}
		if (!isPrepared) {
			PrepareForCombat ();
		}

		float deltaTime = Time.deltaTime;
		bool inPlay = Combat.state == Gamestate.Play;
		Warrior opponent = Opponent;

		if (Combat.state == Gamestate.Over) {
			SwitchTimedPerksOff ();
		}
		if (inPlay) {
			UpdateTimedPerks (deltaTime);
			if (Combat.Instance && Combat.Instance.warriorOne == this && GetComponent<AIWarrior> () == null) {
				HandlePlayerInput ();
			}
		}

		RefreshCombatData ();

		switch (state) {
		case State.Attacking:
			UpdateAttack (deltaTime, opponent);
			break;
		case State.Blocking:
		case State.Staggered:
			stateTimer -= deltaTime;
			if (state == State.Staggered && opponent != null) {
				// Knocked back from the blow.
				Move (-DirectionTo (opponent), walkSpeed * 0.5f * deltaTime);
			}
			if (stateTimer <= 0) {
				ToIdle ();
			}
			break;
		case State.Idle:
		case State.Guarding:
			if (stepBackTime > 0 && state == State.Idle && opponent != null) {
				stepBackTime -= deltaTime;
				if (IsAtEdge) {
					stepBackTime = 0;
				}
				Move (-DirectionTo (opponent), walkSpeed * ZoneSpeed * deltaTime);
				PlayClip (walkBattle);
				if (stepBackTime <= 0) {
					PlayClip (idleBattle);
				}
			}
			break;
		}

		if (inPlay && state != State.Dead) {
			if (opponent != null) {
				LookAt (opponent.transformPointer.position);
			}
			// Swinging spends stamina; standing recovers it, at half the pace behind the shield.
			if (state != State.Attacking) {
				float recovery = combatData.staminaRecovery * deltaTime;
				if (state == State.Guarding) {
					recovery *= 0.5f;
				}
				combatData.stamina = Mathf.Min (combatData.baseStamina, combatData.stamina + recovery);
			}
		}
	}

	private void UpdateAttack (float deltaTime, Warrior opponent) {
		if (closingIn) {
			float gap = opponent != null ? Mathf.Sqrt (CharacterMover.GetPlanarDistanceSqr (transformPointer.position, opponent.transformPointer.position)) : 0;
			closingTime += deltaTime;
			// Runs in until minMoveDistance; the swing starts anyway after 1.5 seconds.
			if (gap > minMoveDistance && closingTime < 1.5f) {
				Move (DirectionTo (opponent), Mathf.Min (runSpeed * ZoneSpeed * deltaTime, gap - minMoveDistance));
				PlayClip (walkBattle);
				return;
			}
			closingIn = false;
			PlayClip (GetAttackClip (attack.type));
		}

		// Tired arms swing slower.
		float pace = combatData.speed;
		if (IsExhausted) {
			pace *= 0.7f;
		} else if (IsTired) {
			pace *= 0.85f;
		}
		if (!attack.Advance (deltaTime * pace)) {
			attack.isLethal = false;
			ToIdle ();
		}
	}

	private void UpdateTimedPerks (float deltaTime) {
		for (int i = 0; i < timedPerks.Count; i++) {
			Perk perk = timedPerks[i];
			if (perk.condition == Perk.Condition.First15Seconds) {
				bool active = Combat.Instance != null && Combat.Instance.combatTime < 15;
				if (active != perk.isActive) {
					SetPerkActive (perk, active);
				}
			}
		}

		if (!HasRandomIntervalPerk ()) {
			return;
		}
		if (RandomActivationTimeLeft > 0) {
			RandomActivationTimeLeft = Mathf.Max (0, RandomActivationTimeLeft - deltaTime);
			if (RandomActivationTimeLeft <= 0) {
				SetRandomIntervalPerks (false);
				nextRandomActivation = Random.Range (5f, 15f);
			}
		} else {
			nextRandomActivation -= deltaTime;
			if (nextRandomActivation <= 0) {
				RandomActivationTimeLeft = RandomPerkTime;
				SetRandomIntervalPerks (true);
			}
		}
	}

	private bool HasRandomIntervalPerk () {
		for (int i = 0; i < timedPerks.Count; i++) {
			if (timedPerks[i].condition == Perk.Condition.RandomIntervals) {
				return true;
			}
		}
		return false;
	}

	private void SetRandomIntervalPerks (bool active) {
		for (int i = 0; i < timedPerks.Count; i++) {
			if (timedPerks[i].condition == Perk.Condition.RandomIntervals) {
				SetPerkActive (timedPerks[i], active);
			}
		}
	}

	private void SwitchTimedPerksOff () {
		RandomActivationTimeLeft = 0;
		for (int i = 0; i < timedPerks.Count; i++) {
			if (timedPerks[i].isActive) {
				SetPerkActive (timedPerks[i], false);
			}
		}
	}

	private void SetPerkActive (Perk perk, bool active) {
		perk.SetActive (active, this);
	}

	/// <summary>
	/// The player's attacks: keys 2, 3 and 4, or the lower right of the screen: a tap is a fast
	/// attack, a press held for 0.35 seconds a power attack and a swipe down a careful attack.
	/// </summary>
	private void HandlePlayerInput () {
		if (Input.GetKeyDown (KeyCode.Alpha2)) {
			SetAction (Action.Fast);
		} else if (Input.GetKeyDown (KeyCode.Alpha3)) {
			SetAction (Action.Power);
		} else if (Input.GetKeyDown (KeyCode.Alpha4)) {
			SetAction (Action.CarefulFast);
		}

		bool down = false;
		Vector2 position = Vector2.zero;
		if (Input.touchCount > 0) {
			Touch[] touches = Input.touches;
			for (int i = 0; i < touches.Length; i++) {
				if (IsInAttackArea (touches[i].position)) {
					down = true;
					position = touches[i].position;
				}
			}
		} else if (Input.GetMouseButton (0) && IsInAttackArea (Input.mousePosition)) {
			down = true;
			position = Input.mousePosition;
		}

		if (down && !pointerDown) {
			pointerStart = position;
			pointerTime = 0;
		} else if (down) {
			pointerTime += Time.deltaTime;
		} else if (pointerDown) {
			if (pointerStart.y - pointerLast.y > Screen.height * 0.1f) {
				SetAction (Action.CarefulFast);
			} else if (pointerTime >= 0.35f) {
				SetAction (Action.Power);
			} else {
				SetAction (Action.Fast);
			}
		}
		if (down) {
			pointerLast = position;
		}
		pointerDown = down;
	}

	private static bool IsInAttackArea (Vector2 screenPosition) {
		// Screen y runs from the bottom: the lower right part, opposite the shield button.
		return screenPosition.x > Screen.width * 0.55f && screenPosition.y < Screen.height * 0.5f;
	}

	/// <summary>
	/// Starts an attack of the action's type, or steps back. Refused while another attack, a
	/// recoil or the end of the fight is going on; a bash needs a whole shield.
	/// </summary>
	public void SetAction (Action action) {
		// A bash comes from letting go of the shield button.
		if (action == Action.Bash) {
			guardRequested = false;
		}
		if (action == Action.None || Combat.state != Gamestate.Play || !IsAlive) {
			return;
		}
		if (state != State.Idle && state != State.Guarding) {
			return;
		}

		if (action == Action.StepBack) {
			if (state == State.Idle) {
				stepBackTime = 0.5f;
			}
			return;
		}
		if (action == Action.Bash && (isBroken || shield == null)) {
			return;
		}

		Attack.Type type = GetAttackType (action);
		attack = new Attack (type);
		combatData.stamina = Mathf.Max (0, combatData.stamina - attack.staminaCost);
		state = State.Attacking;
		stepBackTime = 0;
		closingIn = true;
		closingTime = 0;
		guardRequested = false;
		RefreshCombatData ();

		if (OnStartAttack != null) {
			OnStartAttack (type);
		}
	}

	private static Attack.Type GetAttackType (Action action) {
		switch (action) {
		case Action.Power:
			return Attack.Type.Power;
		case Action.CarefulFast:
			return Attack.Type.CarefulFast;
		case Action.CarefulPower:
			return Attack.Type.CarefulPower;
		case Action.Bash:
			return Attack.Type.Bash;
		default:
			return Attack.Type.Fast;
		}
	}

	/// <summary>
	/// Raises the shield, or raises it as soon as the current attack or recoil is over.
	/// </summary>
	public void Guard () {
		guardRequested = true;
		if (state == State.Idle && !isBroken && IsAlive) {
			state = State.Guarding;
			stepBackTime = 0;
			PlayClip (guard);
		}
	}

	public void ReleaseGuard () {
		guardRequested = false;
		if (state == State.Guarding) {
			state = State.Idle;
			PlayClip (idleBattle);
		}
	}

	/// <summary>
	/// Both weapons met: the attack is over and the warrior recoils for a moment.
	/// </summary>
	public void QuickBlock () {
		if (state == State.Dead) {
			return;
		}
		attack.isLethal = false;
		attack.hasHit = true;
		state = State.Blocking;
		stateTimer = 0.3f;
		PlayClip (block);
	}

	/// <summary>
	/// Takes Combat's blow: the killer's damage plus its attack's damage, less this defense, less
	/// the shield's defense while guarding, plus the domination gap. Above zero it is a wound, and
	/// the last heart's wound kills. Each blow wears the defense it meets down (a guarded one the
	/// shield, a bash twice as much, until the shield breaks; an unguarded one the defense).
	/// </summary>
	public void TakeHit (Warrior killer, float dominationDifference) {
		if (state == State.Dead || !IsAlive) {
			return;
		}
		RefreshCombatData ();
		float strength = killer.combatData.damage + killer.attack.damage;
		float damage = strength - combatData.defense + dominationDifference;
		bool bashed = killer.attack.type == Attack.Type.Bash;

		if (IsGuardUp) {
			damage -= combatData.shieldDefense;
			shieldWear += Mathf.Max (1f, strength) * shieldWearFactor * (bashed ? bashShieldWearFactor : 1f);
			RefreshCombatData ();
			if (combatData.shieldDefense <= 0) {
				BreakShield ();
			} else if (bashed) {
				// A bash knocks the guard aside.
				Stagger (0.4f);
			} else {
				PlayClip (block);
			}
		} else {
			defenseWear += Mathf.Max (0.5f, strength * defenseWearFactor);
			RefreshCombatData ();
		}

		if (damage > 0) {
			Wound ();
		}
	}

	private void BreakShield () {
		isBroken = true;
		guardRequested = false;
		combatData.shieldDefense = 0;
		SoundManager.PlaySound (SoundManager.SoundEffect.Break);
		if (shield) {
			shield.gameObject.SetActive (false);
		}
		Stagger (0.4f);
	}

	private void Wound () {
		characterData.wounds++;
		if (OnWound != null) {
			OnWound ();
		}
		if (!IsAlive) {
			Die ();
		} else {
			Stagger (0.5f);
			PlayClip (hit);
		}
	}

	private void Stagger (float time) {
		attack.isLethal = false;
		closingIn = false;
		state = State.Staggered;
		stateTimer = time;
	}

	private void Die () {
		attack.isLethal = false;
		state = State.Dead;
		SwitchTimedPerksOff ();
		PlayClip (death);
		if (OnWarriorDeath != null) {
			OnWarriorDeath (this);
		}
	}

	public void Celebrate () {
		if (state == State.Dead) {
			return;
		}
		attack.isLethal = false;
		state = State.Celebrating;
		PlayClip (celebrate);
	}

	private void ToIdle () {
		state = State.Idle;
		closingIn = false;
		PlayClip (idleBattle);
		if (guardRequested) {
			Guard ();
		}
	}

	private AnimationClip GetAttackClip (Attack.Type type) {
		switch (type) {
		case Attack.Type.Power:
			return attackPower;
		case Attack.Type.CarefulFast:
			return attackCarefulFast;
		case Attack.Type.CarefulPower:
			return attackCarefulPower;
		case Attack.Type.Bash:
			return bash;
		default:
			return attackFast;
		}
	}

	private void PlayClip (AnimationClip clip) {
		if (animator && clip && animator[clip.name] != null) {
			animator.CrossFade (clip.name);
		}
	}

	private Vector3 DirectionTo (Warrior other) {
		if (other == null) {
			return transformPointer.forward;
		}
		Vector3 direction = other.transformPointer.position - transformPointer.position;
		direction.y = 0;
		if (direction.sqrMagnitude < 0.0001f) {
			return transformPointer.forward;
		}
		return direction.normalized;
	}

	private void Move (Vector3 direction, float distance) {
		if (distance <= 0) {
			return;
		}
		if (controller && controller.enabled) {
			controller.Move (direction * distance);
		} else {
			transformPointer.position += direction * distance;
		}
	}

	private void LookAt (Vector3 position) {
		transformPointer.LookAt (new Vector3 (position.x, transformPointer.position.y, position.z));
	}
}
