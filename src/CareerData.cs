using System;
using System.Collections.Generic;
using UnityEngine;
using SaveManagers;

/// <summary>
/// Saved state of one character's life: glory, experience, silver, what was lived through
/// (memories, tags, choices, adventures), the fights and where in the world the character is.
/// </summary>
[Serializable]
public class CareerData
{
	/// <summary>
	/// Data version of new careers; Experience reads it for the level curve.
	/// </summary>
	public const int currentVersion = 2;

	public int glory;
	public int experience;
	public int money;
	public int victories;
	public int version = currentVersion;
	[SerializeField]
	private string titleText = string.Empty;
	[SerializeField]
	private int titleGlory;
	public List<string> memories;
	public List<Adventure.Tag> tags;
	public List<int> choices;
	public List<int> adventures;
	public CombatStats combatStats;
	/// <summary>
	/// Indexed by the Clan and Religion values, like the arrays of TotalStats.
	/// </summary>
	public int[] defeatedClans;
	public int[] defeatedReligions;
	public RegionId lastRegion = RegionId.Home;
	/// <summary>
	/// Where the character stood in each region, as an offset from the home spawn point; indexed
	/// by the RegionId value.
	/// </summary>
	[SerializeField]
	private Vector3[] regionPositions;

	public CareerData()
	{
		memories = new List<string>();
		tags = new List<Adventure.Tag>();
		choices = new List<int>();
		adventures = new List<int>();
		combatStats = new CombatStats();
		defeatedClans = new int[Enum.GetValues(typeof(Clan)).Length];
		defeatedReligions = new int[Enum.GetValues(typeof(Religion)).Length];
		regionPositions = new Vector3[Enum.GetValues(typeof(RegionId)).Length];
	}

	/// <summary>
	/// The title the character is remembered by; empty until TotalStats.AddDeath gives one.
	/// </summary>
	public LifeTitle title
	{
		get { return new LifeTitle(titleText, titleGlory); }
		set
		{
			titleText = value.title ?? string.Empty;
			titleGlory = value.glory;
		}
	}

	public void AddGlory(int amount)
	{
		glory += amount;
	}

	/// <summary>
	/// Records the region the character is in, and makes it the current one.
	/// </summary>
	public void SetRegion(RegionId region)
	{
		lastRegion = region;
		Region.current = region;
	}

	public void SetRegionPosition(RegionId region, Vector3 position)
	{
		regionPositions[(int)region] = position;
	}

	/// <summary>
	/// Zero for a region the character has not left yet.
	/// </summary>
	public Vector3 GetRegionPosition(RegionId region)
	{
		return regionPositions[(int)region];
	}

	public static CareerData LoadSyncV2()
	{
		return Loaded(SaveManager.Instance.LocalSave.careerData);
	}

	public static CareerData LoadSyncV1()
	{
		return Loaded(SaveManager.Instance.GetSerializable<CareerData>("Career"));
	}

	/// <summary>
	/// Fills in what an older save lacks, and takes the saved region as the current one.
	/// </summary>
	private static CareerData Loaded(CareerData career)
	{
		if (career == null)
		{
			return null;
		}
		if (career.defeatedClans.Length < Enum.GetValues(typeof(Clan)).Length)
		{
			Array.Resize(ref career.defeatedClans, Enum.GetValues(typeof(Clan)).Length);
		}
		if (career.defeatedReligions.Length < Enum.GetValues(typeof(Religion)).Length)
		{
			Array.Resize(ref career.defeatedReligions, Enum.GetValues(typeof(Religion)).Length);
		}
		if (career.regionPositions.Length < Enum.GetValues(typeof(RegionId)).Length)
		{
			Array.Resize(ref career.regionPositions, Enum.GetValues(typeof(RegionId)).Length);
		}
		Region.current = career.lastRegion;
		return career;
	}

	/// <summary>
	/// Builds the career from the legacy keys; lists are ';'-separated. Careers saved before the
	/// version key are version 1.
	/// </summary>
	public static CareerData GetLegacy(SaveManagerLegacy saveManager)
	{
		CareerData result = new CareerData();
		result.glory = saveManager.GetInt("career_glory");
		result.experience = saveManager.GetInt("career_experience");
		result.money = saveManager.GetInt("career_money");
		result.victories = saveManager.GetInt("career_victories");
		result.version = saveManager.HasInt("career_version") ? saveManager.GetInt("career_version") : 1;
		result.title = new LifeTitle(saveManager.GetString("career_title"), result.glory);
		result.lastRegion = (RegionId)saveManager.GetInt("career_lastregion");

		foreach (string memory in SplitLegacy(saveManager.GetString("career_memories")))
		{
			result.memories.Add(memory);
		}
		foreach (string tag in SplitLegacy(saveManager.GetString("career_tags")))
		{
			int value;
			if (int.TryParse(tag, out value))
			{
				result.tags.Add((Adventure.Tag)value);
			}
		}
		foreach (string choice in SplitLegacy(saveManager.GetString("career_choices")))
		{
			int value;
			if (int.TryParse(choice, out value))
			{
				result.choices.Add(value);
			}
		}
		foreach (string adventure in SplitLegacy(saveManager.GetString("career_adventures")))
		{
			int value;
			if (int.TryParse(adventure, out value) && !result.adventures.Contains(value))
			{
				result.adventures.Add(value);
			}
		}
		ReadLegacyCounts(SplitLegacy(saveManager.GetString("career_defeatedclans")), result.defeatedClans);
		ReadLegacyCounts(SplitLegacy(saveManager.GetString("career_defeatedreligions")), result.defeatedReligions);
		return Loaded(result);
	}

	private static string[] SplitLegacy(string value)
	{
		return value.Split(new char[] { CharacterData.separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
	}

	private static void ReadLegacyCounts(string[] items, int[] counts)
	{
		for (int i = 0; i < items.Length && i < counts.Length; i++)
		{
			int.TryParse(items[i], out counts[i]);
		}
	}
}
