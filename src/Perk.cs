using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A perk of a character, a piece of equipment or a home upgrade: an effect of some strength that
/// holds under a condition. The personal perks and home upgrades are kept in the catalog below,
/// the equipment perks in Equipment's. Perks are shared objects, looked up by id.
/// </summary>
public class Perk {

	public enum EffectType {None, AllGlory, CombatGlory, DeathGlory, Damage, Defense, Dominance, Speed, Stamina, StaminaRecovery, ShieldDefense, Health, Money}
	public enum Condition {Always, AttackFast, AttackPower, ShieldBash, NotTired, Tired, First15Seconds, RandomIntervals, VsAttackCarefulFast, VsDarkness, VsNonWarrior, VsWarrior, VsSpear, VsSword, VsStronger}
	public enum EffectTextFormat {Full, NoCondition}

	/// <summary>
	/// Raised by SetActive when a perk switches on or off during a fight, with the warrior whose
	/// perk it is. Only the timed conditions (First15Seconds, RandomIntervals) switch.
	/// </summary>
	public static event Action<Perk, IWarrior> PerkActivationChanged;

	/// <summary>
	/// Opponents of this level or higher count as warriors for VsWarrior and VsNonWarrior.
	/// </summary>
	private const int warriorLevel = 4;

	public string id;
	public string name;
	public int tier;
	public EffectType effectType;
	public Condition condition;
	public string description;
	public bool isActive;

	/// <summary>
	/// How rarely a condition holds, 1 for always. Equipment.GetDefaultEpicPrice makes perks with
	/// rarer conditions cheaper.
	/// </summary>
	public static readonly Dictionary<Condition, float> effectConditionFactors = new Dictionary<Condition, float>() {
		{Condition.Always, 1},
		{Condition.NotTired, 2},
		{Condition.AttackFast, 3},
		{Condition.AttackPower, 3},
		{Condition.First15Seconds, 4},
		{Condition.VsNonWarrior, 4},
		{Condition.VsWarrior, 4},
		{Condition.VsSword, 4},
		{Condition.ShieldBash, 5},
		{Condition.Tired, 5},
		{Condition.RandomIntervals, 5},
		{Condition.VsStronger, 5},
		{Condition.VsAttackCarefulFast, 6},
		{Condition.VsSpear, 6},
		{Condition.VsDarkness, 8}
	};

	/// <summary>
	/// Strength of one tier of each effect. Glory, money, speed and stamina effects are fractions
	/// (0.1 is 10 % more); damage, defense, shield defense and dominance are points added to the
	/// warrior's own; health is hearts.
	/// </summary>
	private static readonly Dictionary<EffectType, float> strengthPerTier = new Dictionary<EffectType, float>() {
		{EffectType.None, 0f},
		{EffectType.AllGlory, 0.1f},
		{EffectType.CombatGlory, 0.15f},
		{EffectType.DeathGlory, 0.25f},
		{EffectType.Damage, 2f},
		{EffectType.Defense, 2f},
		{EffectType.Dominance, 1f},
		{EffectType.Speed, 0.1f},
		{EffectType.Stamina, 0.15f},
		{EffectType.StaminaRecovery, 0.2f},
		{EffectType.ShieldDefense, 3f},
		{EffectType.Health, 1f},
		{EffectType.Money, 0.1f}
	};

	/// <summary>
	/// The personal perks and the home upgrades, keyed by perk id. Clan, religion and personality
	/// perks set those fields in CharacterData.AddPerk. Home upgrade ids are home_SLOT_NAME: one
	/// upgrade is kept per SLOT, the higher tier replacing the lower.
	/// </summary>
	public static readonly Dictionary<string, Perk> perks = new Dictionary<string, Perk>() {
		// Clans
		{"elk_clan", new Perk ("elk_clan", "Elk Clan", 1, EffectType.Defense, Condition.Always, "Born to the Elk Clan of the lake shore, who hold their ground when others run.")},
		{"eagle_clan", new Perk ("eagle_clan", "Eagle Clan", 1, EffectType.Speed, Condition.Always, "Born to the Eagle Clan of the high crags, quick to strike and quick to leave.")},
		{"darkness_clan", new Perk ("darkness_clan", "Clan of Darkness", 1, EffectType.Damage, Condition.Always, "Born to the clan that keeps to the deep woods and the night. Others lock their doors.")},
		{"bear_clan", new Perk ("bear_clan", "Bear Clan", 1, EffectType.Dominance, Condition.Always, "Born to the Bear Clan, broad of shoulder and slow to back down.")},
		{"clanless", new Perk ("clanless", "Clanless", "No clan stands behind you, and no clan feud follows you either.")},
		{"foreigner", new Perk ("foreigner", "Foreigner", "Raised far across the sea. The locals find your manners odd and your accent odder.")},
		// Religions
		{"christian", new Perk ("christian", "Christian", "Baptized in the new faith that came with the traders from the south.")},
		{"pagan", new Perk ("pagan", "Pagan", "Keeps to the old gods of the forest, the sky and the hearth.")},
		{"worldly", new Perk ("worldly", "Worldly", "Trusts in no god, only in a sharp blade and a full purse.")},
		// Personalities
		{"openminded", new Perk ("openminded", "Open-minded", "Willing to hear out strangers and try new ways.")},
		{"conservative", new Perk ("conservative", "Conservative", "The old ways were good enough for your grandfather, and they are good enough for you.")},
		{"organized", new Perk ("organized", "Organized", 1, EffectType.StaminaRecovery, Condition.Always, "Everything in its place, including your breath between blows.")},
		{"impulsive", new Perk ("impulsive", "Impulsive", 1, EffectType.Damage, Condition.AttackFast, "Acts first and thinks later, which makes for fierce quick strikes.")},
		{"social", new Perk ("social", "Social", 1, EffectType.AllGlory, Condition.Always, "Knows everyone in the village, and everyone hears of your deeds.")},
		{"loner", new Perk ("loner", "Loner", 1, EffectType.Stamina, Condition.Always, "Long days alone in the woods have made you hardy.")},
		{"friendly", new Perk ("friendly", "Friendly", "Greets friend and stranger alike with a smile.")},
		{"selfish", new Perk ("selfish", "Selfish", 1, EffectType.Money, Condition.Always, "Looks after number one, and number one's purse.")},
		{"stable", new Perk ("stable", "Stable", 1, EffectType.Defense, Condition.NotTired, "Steady as a rock, at least while there is strength left.")},
		{"moody", new Perk ("moody", "Moody", 1, EffectType.Dominance, Condition.RandomIntervals, "Dark moods come and go, and in a black one you are terrible to face.")},
		// Traits named by the adventures and the combat
		{"weak_hearted", new Perk ("weak_hearted", "Weak Heart", "A weak heart from birth: you start with one wound already.")},
		{"honor_code", new Perk ("honor_code", "Code of Honor", 1, EffectType.DeathGlory, Condition.Always, "You live by a warrior's code, and the skalds sing of those who die by it.")},
		{"shaman", new Perk ("shaman", "Shaman", 1, EffectType.Defense, Condition.VsDarkness, "Learned in the old lore of spirits and the things that walk at night.")},
		{"for_wealth", new Perk ("for_wealth", "Fights for Wealth", 1, EffectType.Money, Condition.Always, "You draw your blade for silver. Everyone has a price, and you know yours.")},
		{"for_pride", new Perk ("for_pride", "Fights for Pride", 1, EffectType.CombatGlory, Condition.Always, "You draw your blade for your name. An insult is never left unanswered.")},
		// Perks that a level-up can give
		{"quick_feet", new Perk ("quick_feet", "Quick Feet", 1, EffectType.Speed, Condition.Always, "Light on your feet and hard to pin down.")},
		{"thick_skin", new Perk ("thick_skin", "Thick Skin", 1, EffectType.Defense, Condition.Always, "Blows that would fell another man only bruise you.")},
		{"heavy_hand", new Perk ("heavy_hand", "Heavy Hand", 1, EffectType.Damage, Condition.AttackPower, "Your big swings land like a falling tree.")},
		{"shield_wall", new Perk ("shield_wall", "Shield Wall", 1, EffectType.ShieldDefense, Condition.Always, "Drilled to hold the shield high and firm.")},
		{"shield_breaker", new Perk ("shield_breaker", "Shield Breaker", 2, EffectType.Damage, Condition.ShieldBash, "Your shield is a weapon too.")},
		{"deep_lungs", new Perk ("deep_lungs", "Deep Lungs", 1, EffectType.Stamina, Condition.Always, "You can fight long after others gasp for air.")},
		{"second_wind", new Perk ("second_wind", "Second Wind", 2, EffectType.StaminaRecovery, Condition.Tired, "When you are nearly spent, new strength finds you.")},
		{"fresh_fury", new Perk ("fresh_fury", "Opening Fury", 2, EffectType.Damage, Condition.First15Seconds, "You open every fight like a storm.")},
		{"battle_trance", new Perk ("battle_trance", "Battle Trance", 2, EffectType.Dominance, Condition.RandomIntervals, "Now and then the world goes quiet and every blow finds its mark.")},
		{"giant_slayer", new Perk ("giant_slayer", "Giant Slayer", 2, EffectType.Dominance, Condition.VsStronger, "The bigger they are, the harder you hit.")},
		{"spear_dancer", new Perk ("spear_dancer", "Spear Dancer", 1, EffectType.Defense, Condition.VsSpear, "You know how to slip past a spear point.")},
		{"sword_breaker", new Perk ("sword_breaker", "Sword Breaker", 1, EffectType.Defense, Condition.VsSword, "You have seen every trick a swordsman knows.")},
		{"bully", new Perk ("bully", "Bully", 1, EffectType.Dominance, Condition.VsNonWarrior, "Farmers and fishermen wilt under your glare.")},
		{"duelist", new Perk ("duelist", "Duelist", 2, EffectType.Dominance, Condition.VsWarrior, "A fair fight against a trained warrior is what you live for.")},
		{"patient", new Perk ("patient", "Patient", 1, EffectType.Defense, Condition.VsAttackCarefulFast, "You wait out the careful jabs of a cautious foe.")},
		{"tough", new Perk ("tough", "Tough", 2, EffectType.Health, Condition.Always, "You have walked away from wounds that should have killed you.")},
		{"famous", new Perk ("famous", "Famous", 2, EffectType.AllGlory, Condition.Always, "People already know your name, and they talk of all you do.")},
		{"death_wish", new Perk ("death_wish", "Death Wish", 2, EffectType.DeathGlory, Condition.Always, "You mean to die with a sword in hand, and to be remembered for it.")},
		// Home upgrades: home_SLOT_NAME
		{"home_poplar_sapling", new Perk ("home_poplar_sapling", "Poplar Sapling", "A young poplar planted by the door.")},
		{"home_poplar_carving", new Perk ("home_poplar_carving", "Carved Poplar", 1, EffectType.AllGlory, Condition.Always, "The old poplar in the yard, carved with the tale of your deeds.")},
		{"home_poplar_knight", new Perk ("home_poplar_knight", "Poplar Guardian", 2, EffectType.AllGlory, Condition.Always, "A warrior figure carved from the poplar trunk, watching over the yard.")},
		{"home_smithy_forge", new Perk ("home_smithy_forge", "Forge", 1, EffectType.Damage, Condition.Always, "A forge of your own to keep your blade keen.")},
		{"home_smithy_anvil", new Perk ("home_smithy_anvil", "Great Anvil", 2, EffectType.Damage, Condition.Always, "A heavy anvil brought by ship, for finer work than the village smith can do.")},
		{"home_bed_straw", new Perk ("home_bed_straw", "Straw Bed", 1, EffectType.StaminaRecovery, Condition.Always, "A proper bed of fresh straw. You wake rested.")},
		{"home_bed_furs", new Perk ("home_bed_furs", "Bed of Furs", 2, EffectType.StaminaRecovery, Condition.Always, "A bed heaped with bear and wolf furs.")},
		{"home_storehouse_shed", new Perk ("home_storehouse_shed", "Storehouse", 1, EffectType.Money, Condition.Always, "A dry shed to keep goods for trade.")},
		{"home_storehouse_cellar", new Perk ("home_storehouse_cellar", "Stone Cellar", 2, EffectType.Money, Condition.Always, "A cellar of stone where trade goods keep for years.")},
		{"home_fence_wicker", new Perk ("home_fence_wicker", "Wicker Fence", "A wicker fence around the yard. It keeps the goats in.")},
		{"home_fence_palisade", new Perk ("home_fence_palisade", "Palisade", 1, EffectType.Defense, Condition.Always, "A palisade of sharpened logs. You sleep more soundly behind it.")}
	};

	/// <summary>
	/// A perk with no effect.
	/// </summary>
	public Perk (string id, string name, string description) : this(id, name, 0, EffectType.None, Condition.Always, description) {
	}

	public Perk (string id, string name, int tier, EffectType effectType, Condition condition, string description) {
		this.id = id;
		this.name = name;
		this.tier = tier;
		this.effectType = effectType;
		this.condition = condition;
		this.description = description;
		// Timed perks start a fight switched off; all others hold whenever their condition does.
		this.isActive = condition != Condition.First15Seconds && condition != Condition.RandomIntervals;
	}

	/// <summary>
	/// The personal perk or home upgrade with this id, or null for an unknown id.
	/// </summary>
	public static Perk Get (string id) {
		Perk perk;
		if (id != null && perks.TryGetValue(id, out perk)) {
			return perk;
		}
		if (Debug.isDebugBuild) {
			Debug.LogWarning("Perk " + id + " not found");
		}
		return null;
	}

	/// <summary>
	/// The strength of the perk's effect: its tier times the strength of one tier of the effect,
	/// e.g. a tier 2 AllGlory perk gives 0.2. Zero for a perk with no effect.
	/// </summary>
	public static float GetEffectStrength (Perk perk) {
		if (perk == null) {
			return 0f;
		}
		return strengthPerTier[perk.effectType] * perk.tier;
	}

	/// <summary>
	/// The strongest effect of this type among the perks; 0 when none has it. Unknown ids count
	/// as no perk.
	/// </summary>
	public static float GetMaximumEffectStrength (EffectType effectType, List<string> perkIds) {
		float max = 0f;
		for (int i = 0; i < perkIds.Count; i++) {
			max = Mathf.Max(max, GetEffectStrength(effectType, Get(perkIds[i])));
		}
		return max;
	}

	public static float GetMaximumEffectStrength (EffectType effectType, List<Perk> perkList) {
		float max = 0f;
		for (int i = 0; i < perkList.Count; i++) {
			max = Mathf.Max(max, GetEffectStrength(effectType, perkList[i]));
		}
		return max;
	}

	/// <summary>
	/// The strongest effect of this type among the character's own perks, equipment perks and
	/// home upgrades together.
	/// </summary>
	public static float GetMaximumEffectStrength (EffectType effectType, CharacterData character) {
		float max = GetMaximumEffectStrength(effectType, character.perks);
		max = Mathf.Max(max, GetMaximumEffectStrength(effectType, character.equipmentPerks));
		max = Mathf.Max(max, GetMaximumEffectStrength(effectType, character.homeUpgrades));
		return max;
	}

	private static float GetEffectStrength (EffectType effectType, Perk perk) {
		if (perk == null || perk.effectType != effectType) {
			return 0f;
		}
		return GetEffectStrength(perk);
	}

	/// <summary>
	/// Whether the condition holds before the fight, from the two characters alone. Conditions
	/// that only the fight decides (attacks, tiredness, timing) give whenCombatDecides.
	/// </summary>
	public bool IsActiveBeforeCombat (CharacterData character, CharacterData opponent, bool whenCombatDecides) {
		switch (condition) {
		case Condition.Always:
			return true;
		case Condition.VsDarkness:
			return opponent.clan == Clan.Darkness;
		case Condition.VsWarrior:
			return opponent.level >= warriorLevel;
		case Condition.VsNonWarrior:
			return opponent.level < warriorLevel;
		case Condition.VsStronger:
			return opponent.level > character.level;
		case Condition.VsSpear:
			return HasWeapon(opponent, "spear");
		case Condition.VsSword:
			return HasWeapon(opponent, "sword") || HasWeapon(opponent, "basicsword");
		default:
			return whenCombatDecides;
		}
	}

	/// <summary>
	/// True when one of the character's selected weapons has the word in its id, e.g. "spear" in
	/// "spear_hunting".
	/// </summary>
	private static bool HasWeapon (CharacterData character, string word) {
		for (int i = 0; i < character.selectedEquipment.Count; i++) {
			string equipmentId = character.selectedEquipment[i];
			if (Equipment.GetSlot(equipmentId) == Equipment.Slot.WeaponHand &&
				Array.IndexOf(equipmentId.Split('_'), word) >= 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Switches a timed perk on or off for its owner, raising PerkActivationChanged when the state
	/// changes.
	/// </summary>
	public void SetActive (bool active, IWarrior owner) {
		if (isActive == active) {
			return;
		}
		isActive = active;
		if (PerkActivationChanged != null) {
			PerkActivationChanged(this, owner);
		}
	}

	/// <summary>
	/// The effect as the player reads it, e.g. "+20% Glory vs spears". NoCondition leaves out the
	/// condition. Empty for a perk with no effect.
	/// </summary>
	public static string GetEffectText (Perk perk, EffectTextFormat format) {
		if (perk == null || perk.effectType == EffectType.None) {
			return string.Empty;
		}
		float strength = GetEffectStrength(perk);
		string text;
		switch (perk.effectType) {
		case EffectType.AllGlory:
			text = "+" + Mathf.RoundToInt(strength * 100) + "% Glory";
			break;
		case EffectType.CombatGlory:
			text = "+" + Mathf.RoundToInt(strength * 100) + "% Combat Glory";
			break;
		case EffectType.DeathGlory:
			text = "+" + Mathf.RoundToInt(strength * 100) + "% Glory on Death";
			break;
		case EffectType.Money:
			text = "+" + Mathf.RoundToInt(strength * 100) + "% Silver";
			break;
		case EffectType.Speed:
			text = "+" + Mathf.RoundToInt(strength * 100) + "% Speed";
			break;
		case EffectType.Stamina:
			text = "+" + Mathf.RoundToInt(strength * 100) + "% Stamina";
			break;
		case EffectType.StaminaRecovery:
			text = "+" + Mathf.RoundToInt(strength * 100) + "% Stamina Recovery";
			break;
		case EffectType.ShieldDefense:
			text = "+" + strength + " Shield Defense";
			break;
		case EffectType.Health:
			text = "+" + strength + (strength == 1 ? " Heart" : " Hearts");
			break;
		default:
			text = "+" + strength + " " + perk.effectType;
			break;
		}
		if (format == EffectTextFormat.NoCondition || perk.condition == Condition.Always) {
			return text;
		}
		return text + " " + GetConditionText(perk.condition);
	}

	private static string GetConditionText (Condition condition) {
		switch (condition) {
		case Condition.AttackFast:
			return "on fast attacks";
		case Condition.AttackPower:
			return "on power attacks";
		case Condition.ShieldBash:
			return "on shield bash";
		case Condition.NotTired:
			return "when not tired";
		case Condition.Tired:
			return "when tired";
		case Condition.First15Seconds:
			return "for the first 15 seconds";
		case Condition.RandomIntervals:
			return "at random moments";
		case Condition.VsAttackCarefulFast:
			return "vs careful attacks";
		case Condition.VsDarkness:
			return "vs Darkness";
		case Condition.VsNonWarrior:
			return "vs non-warriors";
		case Condition.VsWarrior:
			return "vs warriors";
		case Condition.VsSpear:
			return "vs spears";
		case Condition.VsSword:
			return "vs swords";
		case Condition.VsStronger:
			return "vs stronger foes";
		default:
			return string.Empty;
		}
	}
}
