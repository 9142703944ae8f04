using System;
using System.Collections.Generic;
using UnityEngine;
using SaveManagers;

/// <summary>
/// Opponents made up on the spot for adventure characters whose name starts with "_" (a bandit,
/// a raider, ...). Each entry point keeps its opponent until the player beats it, so fleeing and
/// coming back meets the same one; the kept opponents are saved with the rest.
/// </summary>
[Serializable]
public class GenericOpponent
{
	/// <summary>
	/// The opponents as the save keeps them.
	/// </summary>
	[Serializable]
	public class SavedOpponents
	{
		public List<GenericOpponent> opponents = new List<GenericOpponent>();
	}

	private static readonly string[] maleNames = {"Arvid", "Bodvar", "Eskil", "Gorm", "Halvdan", "Ingvar", "Kettil", "Orm", "Sigvald", "Toke", "Ulv", "Vemund"};
	private static readonly string[] femaleNames = {"Alvhild", "Bergny", "Eydis", "Gunnvor", "Hjordis", "Ragna", "Solvi", "Tordis"};
	private static readonly string[] clanPerks = {"elk_clan", "eagle_clan", "darkness_clan", "bear_clan"};
	private static readonly string[] religionPerks = {"christian", "pagan", "worldly"};

	public static List<GenericOpponent> opponents = new List<GenericOpponent>();

	public int entryPointId;
	public CharacterData characterData;

	public static void LoadSyncV2()
	{
		opponents = SaveManager.Instance.LocalSave.genericOpponents.opponents ?? new List<GenericOpponent>();
	}

	public static void LoadSyncV1()
	{
		SavedOpponents saved = SaveManager.Instance.GetSerializable<SavedOpponents>("GenericOpponents");
		opponents = saved != null && saved.opponents != null ? saved.opponents : new List<GenericOpponent>();
	}

	/// <summary>
	/// The legacy save listed the entry points ';'-separated under "genericopponents", each
	/// opponent kept as a character record under its entry point id.
	/// </summary>
	public static void GetLegacy(SaveManagerLegacy saveManager)
	{
		opponents = new List<GenericOpponent>();
		string[] ids = saveManager.GetString("genericopponents").Split(new char[] { CharacterData.separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < ids.Length; i++)
		{
			GenericOpponent opponent = new GenericOpponent();
			if (int.TryParse(ids[i], out opponent.entryPointId))
			{
				opponent.characterData = CharacterData.GetByIdLegacy(ids[i], saveManager);
				opponents.Add(opponent);
			}
		}
	}

	/// <summary>
	/// The opponent kept for the entry point, or a new one made from the template: the template's
	/// looks, gear and perks, a name of its own ("Orm the Bandit" for "_Bandit"), a clan and a
	/// religion if the template has none, and a level near the player's.
	/// </summary>
	public static CharacterData GetOpponent(int entryPointId, CharacterData template)
	{
		GenericOpponent kept = opponents.Find(o => o.entryPointId == entryPointId);
		if (kept != null)
		{
			return kept.characterData;
		}

		CharacterData data = new CharacterData();
		data.id = template.id;
		data.gender = template.gender;
		data.model = template.model;
		data.Texture = template.Texture;
		data.aging = template.aging;
		data.isAlive = true;
		data.equipment = new List<string>(template.equipment);
		data.selectedEquipment = new List<string>(template.selectedEquipment);
		data.availableSkins = new List<string>(template.availableSkins);
		for (int i = 0; i < template.perks.Count; i++)
		{
			data.AddPerk(template.perks[i]);
		}
		if (!HasAny(data, clanPerks))
		{
			data.AddPerk(clanPerks[UnityEngine.Random.Range(0, clanPerks.Length)]);
		}
		if (!HasAny(data, religionPerks))
		{
			data.AddPerk(religionPerks[UnityEngine.Random.Range(0, religionPerks.Length)]);
		}

		int playerLevel = Player.GetCharacterData() != null ? Player.GetCharacterData().level : 1;
		data.level = Mathf.Max(1, template.level, playerLevel + UnityEngine.Random.Range(-1, 2));

		string[] names = data.gender == Gender.Female ? femaleNames : maleNames;
		data.name = names[UnityEngine.Random.Range(0, names.Length)];
		string kind = template.name.Substring(1).Trim();
		if (kind.Length > 0)
		{
			data.name += " the " + kind;
		}

		GenericOpponent opponent = new GenericOpponent();
		opponent.entryPointId = entryPointId;
		opponent.characterData = data;
		opponents.Add(opponent);
		return data;
	}

	/// <summary>
	/// Forgets a beaten opponent, so its entry point makes a new one next time.
	/// </summary>
	public static void RemoveOpponent(CharacterData characterData)
	{
		opponents.RemoveAll(o => o.characterData == characterData);
	}

	private static bool HasAny(CharacterData data, string[] perkIds)
	{
		for (int i = 0; i < perkIds.Length; i++)
		{
			if (data.perks.Contains(perkIds[i]))
			{
				return true;
			}
		}
		return false;
	}
}
