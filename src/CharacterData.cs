/*
 * Holds one player character's persistent state: perk ids and the clan, religion and personality
 * they imply, owned and selected equipment, home upgrades, looks and counters. It can be built
 * from three stored forms: a serialized object read through SaveManager, separate legacy keys, or
 * one '|'-delimited legacy string. Loaders fill the plain id lists first. Perks then go through
 * AddPerk and home upgrades through AddHomeUpgrade, so derived fields and slot replacement are
 * applied. equipmentPerks and homeUpgrades are not serialized: they are rebuilt from
 * selectedEquipment by SetEquipmentPerks and from homeUpgradesIds on load, and must be refreshed
 * after the selection changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SaveManagers;

[Serializable]
public class CharacterData
{
	/// <summary>
	/// Item ids that every new character owns: the constructor puts both into equipment, and
	/// SelectBasicEquipment also selects them.
	/// </summary>
	public const string defaultWeapon = "basicsword";
	public const string defaultShield = "basicshield";
	/// <summary>
	/// Fallback skins that Texture returns when no texture is stored, chosen by gender.
	/// </summary>
	public const string defaultSkinMale = "warrior_plain";
	public const string defaultSkinFemale = "warrior_female_ordinary";
	/// <summary>
	/// Added and selected by SelectBasicEquipment, for female characters only.
	/// </summary>
	public const string defaultHairFemale = "hair_ponytail_blond";
	
	public int id;
	public string name;
	public List<string> perks;
	public int level;
	public List<string> equipment;
	public List<string> selectedEquipment;
	[NonSerialized]
	public List<Perk> equipmentPerks;
	[NonSerialized]
	public List<Perk> homeUpgrades;
	[SerializeField]
	List<string> homeUpgradesIds;
	[SerializeField]
    private string _texture;
	public string model = string.Empty;
	public int aging;
	public int wounds;
	public List<string> availableSkins;
	public Gender gender;
	public bool isAlive;
	public Clan clan;
	public Religion religion;
	public Personality personality;

	/// <summary>
	/// Separators of the legacy string format: '|' between fields and ';' between the items of a
	/// list field, as in "7|2|0|A|skin1;skin2".
	/// </summary>
	public const char separatorLevel1 = '|';
	public const char separatorLevel2 = ';';

    /// <summary>
    /// Key prefix for legacy per-character strings; for example, save id "3" is read from
    /// "characterdata-3".
    /// </summary>
    public const string savePrefix = "characterdata-";
    /// <summary>
    /// Every character starts owning the default shield and weapon, with the other lists empty and
    /// gender Male; loaders rely on these lists being non-null.
    /// </summary>
    public CharacterData()
    {
		this.perks = new List<string>();
		this.equipment = new List<string>();
		equipment.Add(defaultShield);
		equipment.Add(defaultWeapon);
		this.selectedEquipment = new List<string>();
		this.availableSkins = new List<string>();
		this.equipmentPerks = new List<Perk>();
		this.homeUpgrades = new List<Perk>();
		this.homeUpgradesIds = new List<string>();
		this.gender = Gender.Male;
	}

    /// <summary>
    /// Resolved on each read, so a loader may store an empty texture before setting gender and
    /// still get the default for the final gender. When gender is neither Female nor Male, the
    /// stored value is returned as is, even if null or empty.
    /// </summary>
    public string Texture
    {
        get
        {
            if (string.IsNullOrEmpty(this._texture))
            {
                if (this.gender == Gender.Female)
                {
                    return CharacterData.defaultSkinFemale;
                }
                else if (this.gender == Gender.Male)
                {
                    return CharacterData.defaultSkinMale;
                }
            }
            return this._texture;
        }
        set { this._texture = value; }
    }

	/// <summary>
	/// Buckets level into four tiers: 0–3 gives 1, 4–7 gives 2, 8–12 gives 3, and anything higher
	/// gives 4. For example, level 10 fails the first two tests and yields 3; negative levels fall
	/// into tier 1.
	/// </summary>
	public int Tier
	{
		get
		{
			if (level <= 3)
			{
                return 1;
			}
			else if (level <= 7)
			{
				return 2;
			}
			else if (level <= 12)
			{
				return 3;
			}
			return 4;
		}
	}
	
	/// <summary>
	/// A recognised id also sets the single clan, religion or personality field, so a later id from
	/// the same group overwrites the earlier one while both stay in perks. "weak_hearted" adds a
	/// wound on every call, repeats included, because the duplicate check comes after the matching;
	/// the id itself is stored only once.
	/// </summary>
	public void AddPerk(string perkId)
	{
		if (perkId == "elk_clan")
		{
			clan = Clan.Elk;
		}
		else if (perkId == "eagle_clan")
		{
			clan = Clan.Eagle;
		}
		else if (perkId == "darkness_clan")
		{
			clan = Clan.Darkness;
		}
		else if (perkId == "bear_clan")
		{
			clan = Clan.Bear;
		}
		else if (perkId == "clanless")
		{
			clan = Clan.Clanless;
		}
		else if (perkId == "foreigner")
		{
			clan = Clan.Foreigner;
		}
		else if (perkId == "christian")
		{
			religion = Religion.Christian;
		}
		else if (perkId == "pagan")
		{
			religion = Religion.Pagan;
		}
		else if (perkId == "worldly")
		{
			religion = Religion.Worldly;
		}
		else if (perkId == "openminded")
		{
			personality = Personality.OpenMinded;
		}
		else if (perkId == "conservative")
		{
			personality = Personality.Conservative;
		}
		else if (perkId == "organized")
		{
			personality = Personality.Organized;
		}
		else if (perkId == "impulsive")
		{
			personality = Personality.Impulsive;
		}
		else if (perkId == "social")
		{
			personality = Personality.Social;
		}
		else if (perkId == "loner")
		{
			personality = Personality.Loner;
		}
		else if (perkId == "friendly")
		{
			personality = Personality.Friendly;
		}
		else if (perkId == "selfish")
		{
			personality = Personality.Selfish;
		}
		else if (perkId == "stable")
		{
			personality = Personality.Stable;
		}
		else if (perkId == "moody")
		{
			personality = Personality.Moody;
		}
		else if (perkId == "weak_hearted")
		{
			wounds += 1;
		}
		if (!perks.Contains(perkId))
		{
			perks.Add(perkId);
		}
	}

	/// <summary>
	/// Splits home upgrade ids on underscores to find their building slot.
	/// </summary>
	private static readonly char[] perkIdSeparator = { '_' };

	/// <summary>
	/// Keeps at most one upgrade per building slot, and ignores an upgrade that is already present.
	/// If an upgrade for the same slot exists, a new one with a lower tier or effect type None is
	/// rejected and nothing changes. Otherwise, at equal or higher tier, the old one is removed
	/// from both lists and the new one is added. Ids with no slot part are simply added.
	/// </summary>
	public void AddHomeUpgrade(Perk homeUpgrade)
	{
		if (homeUpgrades.Contains(homeUpgrade))
		{
			return;
		}

		string homeSlotId = GetHomePerkBuildingSlotId(homeUpgrade.id);
		if (homeSlotId != null)
		{
			for (int i = 0; i < homeUpgrades.Count; i++)
			{
				string currentHomeSlotId = GetHomePerkBuildingSlotId(homeUpgrades[i].id);
				if (currentHomeSlotId != null && currentHomeSlotId == homeSlotId)
				{
					// home upgrade is a replacement
					Perk oldHomeUpgrade = homeUpgrades[i];

					if (homeUpgrade.tier < oldHomeUpgrade.tier || homeUpgrade.effectType == Perk.EffectType.None)
					{
						return;
					}
					else
					{
						homeUpgrades.RemoveAt(i);
						homeUpgradesIds.Remove(oldHomeUpgrade.id);
						// Steps back so the element that shifted into index i is not skipped.
						i--;
					}
				}
			}
		}

		// The id is already present when this runs while rebuilding from homeUpgradesIds, so it is
		// not added twice.
		if (!homeUpgradesIds.Contains(homeUpgrade.id))
		{
			homeUpgradesIds.Add(homeUpgrade.id);
		}
		homeUpgrades.Add(homeUpgrade);
	}

	/// <summary>
	/// Returns the second underscore-separated word, with empty pieces dropped:
	/// "home_poplar_knight" gives "poplar", "home__x" gives "x", and "home" gives null, meaning no
	/// slot.
	/// </summary>
	private string GetHomePerkBuildingSlotId(string perkId)
	{
		// ex: home_poplar_knight
		string[] words = perkId.Split(perkIdSeparator, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length > 1)
		{
			return words[1];
		}
		return null;
	}
	
	/// <summary>
	/// Rebuilds selectedEquipment from owned items so that each (slot, subslot) pair holds one
	/// item. A candidate loses to an already chosen item with higher priority and otherwise
	/// replaces it, so at equal priority the later item in equipment wins. For example, priorities
	/// 2 then 2 in one slot keep the second, while 3 then 1 keep the first. Items without a found
	/// object or Equipment component are skipped, as are beards on female characters. The method
	/// ends by refreshing equipmentPerks.
	/// </summary>
	public void AutoSelectEquipment()
	{
		this.selectedEquipment.Clear();
		GameObject eqObj;
		Equipment eq = null;
		List<Equipment> chosenEq = new List<Equipment>();
		bool justSkipThisOne = false;
		// Remove invalid entries
		for (int i = 0;i < this.equipment.Count;i++)
		{
			// Null ids are removed from the owned list itself, not just skipped, before any
			// lookup.
			if (this.equipment[i] == null)
			{
				this.equipment.RemoveAt(i);
				i--;
				continue;
			}
		}
		for (int i = 0;i < this.equipment.Count;i++)
		{
			justSkipThisOne = false;
			eqObj = CharacterFactory.GetEquipment(this.equipment[i], false, this.gender == Gender.Female);
			if (eqObj != null)
			{
				eq = eqObj.GetComponent<Equipment>();
			}
			// eqObj is tested as well because eq keeps the previous iteration's component when the
			// lookup returns null.
			if (eqObj == null || eq == null)
			{
				continue;
			}
			if (eq.slot == Equipment.Slot.Beard && this.gender == Gender.Female)
			{
				// No beards on females!
				continue;
			}
			// Decide if it is equiped, or stored in uniform box
			if (!chosenEq.Contains(eq))
			{
				for (int j = 0;j < chosenEq.Count;j++)
				{
					if (eq.slot == chosenEq[j].slot && eq.subslot == chosenEq[j].subslot)
					{
						if (eq.priority < chosenEq[j].priority)
						{
							justSkipThisOne = true;
							break;
						}
						chosenEq.RemoveAt(j);
						j--;
					}
				}
				if (!justSkipThisOne)
				{
					chosenEq.Add(eq);
				}
			}
		}
		for (int i = 0;i < chosenEq.Count;i++)
		{
			this.selectedEquipment.Add(chosenEq[i].id);
		}
		this.SetEquipmentPerks();
	}

	/// <summary>
	/// Takes the character from the local save, or a fresh one if there is none. It then rebuilds
	/// the non-serialized homeUpgrades from the saved ids through AddHomeUpgrade, so the slot
	/// replacement rules apply again.
	/// </summary>
	public static CharacterData LoadSyncV2()
	{
		CharacterData result = SaveManager.Instance.LocalSave.characterData ?? new CharacterData();
		foreach (string homeUpgradeId in result.homeUpgradesIds)
		{
			// Unknown home upgrade ids are skipped, as the legacy loaders do.
			if (Perk.Get(homeUpgradeId) != null)
			{
				result.AddHomeUpgrade(Perk.Get(homeUpgradeId));
			}
		}
		return result;
	}

	/// <summary>
	/// Same rebuild as LoadSyncV2, but the object is read from the serializable entry stored under
	/// the "Character" key.
	/// </summary>
	public static CharacterData LoadSyncV1()
	{
		CharacterData result = SaveManager.Instance.GetSerializable<CharacterData>("Character")
			?? new CharacterData();
		foreach (string homeUpgradeId in result.homeUpgradesIds)
		{
			// Unknown home upgrade ids are skipped, as the legacy loaders do.
			if (Perk.Get(homeUpgradeId) != null)
			{
				result.AddHomeUpgrade(Perk.Get(homeUpgradeId));
			}
		}
		return result;
	}

	/// <summary>
	/// Clears both lists together so the ids and the objects stay in step.
	/// </summary>
	public void ClearHomeUpgrades()
	{
		this.homeUpgradesIds.Clear();
		this.homeUpgrades.Clear();
	}

    /// <summary>
    /// Builds a character from separate legacy keys. List values are split on ';' and merged into
    /// the constructor defaults without duplicates. Perks pass through AddPerk, so clan, religion,
    /// personality and wounds are derived from them. A gender value of 2 means Female; any other
    /// value, or a missing key, means Male. Unknown home upgrade ids are skipped, and
    /// equipmentPerks is filled at the end from the loaded selection.
    /// </summary>
    public static CharacterData GetLegacy(SaveManagerLegacy saveManager)
    {
        CharacterData result = new CharacterData();
        
        string[] items = saveManager.GetString("character_equipment").Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < items.Length; i++)
        {
            if (result.equipment.Contains(items[i]) == false)
            {
                result.equipment.Add(items[i]);
            }
        }
        
        items = saveManager.GetString("character_selectedequipment").Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
        
        for (int i = 0; i < items.Length; i++)
        {
            if (result.selectedEquipment.Contains(items[i]) == false)
            {
                result.selectedEquipment.Add(items[i]);
            }
        }
        result.id = saveManager.GetInt("character_id");
        result.wounds = saveManager.GetInt("character_wounds");
        result.aging = saveManager.GetInt("character_aging");
        result.level = saveManager.GetInt("character_level");
        result.model = saveManager.GetString("character_model");
        result.name = saveManager.GetString("character_name");
        
        items = saveManager.GetString("character_availableskins").Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < items.Length; i++)
        {
            if (result.availableSkins.Contains(items[i]) == false)
            {
                result.availableSkins.Add(items[i]);
            }
        }
        
        items = saveManager.GetString("character_perks").Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < items.Length; i++)
        {
            if (result.perks.Contains(items[i]) == false)
            {
                result.AddPerk(items[i]);
            }
        }
        // An empty stored texture leaves Texture resolving to the gender default, which follows
        // the gender read below.
        result.Texture = saveManager.GetString("character_texture");
        result.isAlive = saveManager.GetBool("character_isalive");

        items = saveManager.GetString("character_homeupgrades").Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < items.Length; i++)
        {
            if (!result.homeUpgrades.Contains(Perk.Get(items[i])) && Perk.Get(items[i]) != null)
            {
                result.AddHomeUpgrade(Perk.Get(items[i]));
            }
        }

        if (saveManager.HasInt("character_gender"))
        {
            int genderInt = saveManager.GetInt("character_gender");
            if (genderInt == 2)
            {
                result.gender = Gender.Female;
            }
            else
            {
                result.gender = Gender.Male;
            }
        }
        else
        {
            result.gender = Gender.Male;
        }

		result.SetEquipmentPerks();
		return result;
    }

	/// <summary>
	/// Ensures the default weapon and shield, plus the default hair for female characters, are both
	/// owned and selected; equipmentPerks is not refreshed here.
	/// </summary>
	internal void SelectBasicEquipment()
	{
		if (!this.equipment.Contains(defaultWeapon))
		{
			this.equipment.Add(defaultWeapon);
		}
		if (!this.selectedEquipment.Contains(defaultWeapon))
		{
			this.selectedEquipment.Add(defaultWeapon);
		}
		if (!this.equipment.Contains(defaultShield))
		{
			this.equipment.Add(defaultShield);
		}
		if (!this.selectedEquipment.Contains(defaultShield))
		{
			this.selectedEquipment.Add(defaultShield);
		}
		if (this.gender == Gender.Female)
		{
			if (!this.equipment.Contains(defaultHairFemale))
			{
				this.equipment.Add(defaultHairFemale);
			}
			if (!this.selectedEquipment.Contains(defaultHairFemale))
			{
				this.selectedEquipment.Add(defaultHairFemale);
			}
		}
	}

    /// <summary>
    /// Parses the legacy '|' string by position: 0 id, 1 aging, 2 wounds, 3 name, 4 skins, 5
    /// equipment, 6 perks, 7 selected equipment, 8 level, 9 model, 10 texture, 11 alive (only "1"
    /// counts), 12 home upgrades, 13 gender (2 means Female). Missing trailing fields keep the
    /// constructor defaults, and numbers that fail to parse become 0. For example, "7|2|0|A" gives
    /// id 7, aging 2, wounds 0, name "A" and defaults elsewhere. equipmentPerks is left empty.
    /// </summary>
    public static CharacterData MakeFromString(string dataString)
    {
        // Null or empty input logs an error and yields a default character instead of throwing.
        if (string.IsNullOrEmpty(dataString))
        {
            Debug.LogError("MakeFromString dataString: " + dataString);
            return new CharacterData();
        }
        CharacterData result = new CharacterData();
        
        string[] items = dataString.Split(separatorLevel1);
        if (items.Length > 0)
        {
            int.TryParse(items[0], out result.id);
        }
        if (items.Length > 1)
        {
            int.TryParse(items[1], out result.aging);
        }
        if (items.Length > 2)
        {
            int.TryParse(items[2], out result.wounds);
        }
        if (items.Length > 3)
        {
            result.name = items[3];
        }
        if (items.Length > 4)
        {
            string[] skinsSplit = items[4].Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < skinsSplit.Length; i++)
            {
                result.availableSkins.Add(skinsSplit[i]);
            }
        }
        if (items.Length > 5)
        {
            string[] equipmentSplit = items[5].Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < equipmentSplit.Length; i++)
            {
                // There is no duplicate check here, unlike in GetLegacy, so stored copies of the
                // default weapon or shield sit beside the constructor's copies.
                result.equipment.Add(equipmentSplit[i]);
            }
        }
        if (items.Length > 6)
        {
            string[] perksSplit = items[6].Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < perksSplit.Length; i++)
            {
                result.AddPerk(perksSplit[i]);
            }
        }
        if (items.Length > 7)
        {
            string[] selectedEquipmentSplit = items[7].Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < selectedEquipmentSplit.Length; i++)
            {
                result.selectedEquipment.Add(selectedEquipmentSplit[i]);
            }
        }
        if (items.Length > 8)
        {
            int.TryParse(items[8], out result.level);
        }
        if (items.Length > 9)
        {
            result.model = items[9];
        }
        if (items.Length > 10)
        {
            result.Texture = items[10];
        }
        if (items.Length > 11)
        {
            if (items[11] == "1")
            {
                result.isAlive = true;
            }
            else
            {
                result.isAlive = false;
            }
        }
        if (items.Length > 12)
        {
            string[] homeUpgradesSplit = items[12].Split(new char[] { separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < homeUpgradesSplit.Length; i++)
            {
                if (Perk.Get(homeUpgradesSplit[i]) != null)
                {
                    result.AddHomeUpgrade(Perk.Get(homeUpgradesSplit[i]));
                }
            }
        }
        
        if (items.Length > 13)
        {
            int genderInt = 1;
            // When parsing fails, TryParse overwrites genderInt with 0, which still maps to Male.
            int.TryParse(items[13], out genderInt);
            if (genderInt == 2)
            {
                result.gender = Gender.Female;
            }
            else
            {
                result.gender = Gender.Male;
            }
        }

        return result;
    }

    /// <summary>
    /// Reads the string stored under savePrefix plus saveId and parses it with MakeFromString.
    /// </summary>
    public static CharacterData GetByIdLegacy(string saveId, SaveManagerLegacy saveManager)
    {
        return CharacterData.MakeFromString(saveManager.GetString(savePrefix + saveId));
    }

	/// <summary>
	/// Rebuilds the list from scratch from selectedEquipment, keeping only perks whose effect type
	/// is not None; call it after any change to the selection.
	/// </summary>
	public void SetEquipmentPerks()
	{
		equipmentPerks.Clear();
		for (int i = 0; i < selectedEquipment.Count; i++)
		{
			if (Equipment.GetEquipmentPerk(selectedEquipment[i]).effectType != Perk.EffectType.None)
			{
				equipmentPerks.Add(Equipment.GetEquipmentPerk(selectedEquipment[i]));
			}
		}
	}

	/// <summary>
	/// Returns the perk of the first selected item in the slot, or null if the slot is empty; the
	/// perk is returned even when its effect type is None.
	/// </summary>
	public Perk GetEquipmentPerkForSlot(Equipment.Slot slot)
	{
		for (int i = 0; i < selectedEquipment.Count; i++)
		{
			if (Equipment.GetSlot(selectedEquipment[i]) == slot)
			{
				return Equipment.GetEquipmentPerk(selectedEquipment[i]);
			}
		}
		return null;
	}

	/// <summary>
	/// Removes every selected item in the slot, stepping the index back after each removal so
	/// neighbours are not skipped. equipmentPerks is not refreshed.
	/// </summary>
	public void Unequip(Equipment.Slot slot)
	{
		for (int i = 0; i < selectedEquipment.Count; i++)
		{
			if (Equipment.GetSlot(selectedEquipment[i]) == slot)
			{
				selectedEquipment.RemoveAt(i);
				i--;
			}
		}
	}
}
