/*
 * Records a dead character for later display: name, clan, level, glory and time of death, backed
 * by a CharacterData and CareerData pair. A record is built either from a live character and
 * career, which snapshots their glory and the current time, or from stored data. ToJson writes
 * every value as a string under a named key, with list entries numbered as equipment_i and
 * memory_i after their counts. ParseFromHashTable reads that same layout back. Parse reads the
 * shorter ';' form produced by ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class CharacterMemory
{
	public const int minVersionForDetailView = 2;
	public int Glory;
	public DateTime TimeOfDeath;
	public int version = 2;

	/// <summary>
	/// Null input marks the record invalid and leaves glory, time of death and both data objects
	/// unset.
	/// </summary>
	public CharacterMemory (CharacterData character, CareerData career)
	{
		if (character == null || career == null)
		{
			isValid = false;
			if (Debug.isDebugBuild)
			{
				Debug.LogError("Invalid CharacterMemory");
			}
			return;
		}
		
		this.Glory = career.glory;
		this.TimeOfDeath = System.DateTime.Now;
		this.characterData = character;
		this.careerData = career;
	}

	public CharacterMemory(string raw)
	{
		ParseFromJson(raw);
	}

	public CharacterMemory(System.Collections.Hashtable table)
	{
		ParseFromHashTable(table);
	}

	public string Name
	{
		get
		{
			// Trim drops the joining space when the title is empty: name "A" with title "" gives
			// "A".
			return (this.characterData.name + " " + this.careerData.title.title).Trim();
		}
	}

	public Clan Clan
	{
		get
		{
			return this.characterData.clan;
		}
	}

	public int Level
	{
		get
		{
			return this.characterData.level;
		}
	}

	public Adventure.Tag DeathMotivation { get; set; }

	public CharacterData characterData { get; private set; }
	public CareerData careerData { get; private set; }
	public bool isValid = true;

	public void ParseFromJson(string rawData)
	{
		Hashtable data = Json.Deserialize(rawData) as Hashtable;
		ParseFromHashTable(data);
	}

	/// <summary>
	/// Required keys are read with int.Parse or Enum.Parse, which throw if a key is missing or
	/// malformed. Only version, memory_count, money, memory_version and gender are optional, and an
	/// unparsable time of death only clears isValid.
	/// </summary>
	public void ParseFromHashTable(Hashtable data)
	{
		Glory = int.Parse(data["glory"] as string);
		characterData = new CharacterData();
		characterData.name = data["name"] as string;
		characterData.aging = int.Parse(data["age"] as string);
		characterData.clan = (Clan)Enum.Parse(typeof(Clan), data["clan"] as string);
		int equipmentCount = int.Parse(data["equipment_count"] as string);
		characterData.equipment = new List<string>();
		for (int i = 0;i < equipmentCount;i++)
		{
			characterData.equipment.Add(data["equipment_" + i] as string);
		}
		// Selected equipment becomes the same list instance as owned equipment, matching ToJson,
		// which stores only the selected items.
		characterData.selectedEquipment = characterData.equipment;
		characterData.id = int.Parse(data["id"] as string);
		characterData.level = int.Parse(data["level"] as string);
		characterData.model = data["model"] as string;
		characterData.religion = (Religion)Enum.Parse(typeof(Religion), data["religion"] as string);
		characterData.Texture = data["skin"] as string;
		
		careerData = new CareerData();
		careerData.title = new LifeTitle(data["title"] as string, Glory);
		
		careerData.victories = int.Parse(data["victories"] as string);
		if (!DateTime.TryParse(data["timeofdeath"] as string, out TimeOfDeath))
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("Invalid datetime");
			}
			isValid = false;
		}

		if (!data.ContainsKey("version") || !int.TryParse(data["version"] as string, out careerData.version))
		{
			// this is the first version (version was not in JSON before)
			careerData.version = 1;
		}

		if (data.ContainsKey("memory_count"))
		{
			int memoryCount = int.Parse(data["memory_count"] as string);
			careerData.memories = new List<string>();
			for (int i = 0;i < memoryCount;i++)
			{
				careerData.memories.Add(data["memory_" + i] as string);
			}
		}

		if (data.ContainsKey("money"))
		{
			careerData.money = int.Parse(data["money"] as string);
		}

		if (data.ContainsKey("memory_version"))
		{
			version = int.Parse(data["memory_version"] as string);
		}
		else
		{
			version = 1;
		}

		if (data.ContainsKey("gender"))
		{
			try
			{
				// If parsing fails, gender stays at the Male value the CharacterData constructor
				// set.
				characterData.gender = (Gender)Enum.Parse(typeof(Gender), data["gender"] as string);
			}
			catch
			{
				if (GameVersion.ShouldDebug())
				{
					Debug.LogError("Could not parse gender from " + (data["gender"] as string));
				}
			}
		}
	}

	/// <summary>
	/// Reads the five-field ';' form written by ToString: name, clan, glory, level and time of
	/// death. Any other field count, or an unparsable number or date, clears isValid. An unknown
	/// clan name throws from Enum.Parse. The name field receives the whole first field, including
	/// any title.
	/// </summary>
	public void Parse(string rawData)
	{
		string[] items = rawData.Split(';');
		careerData = new CareerData();
		characterData = new CharacterData();
		if (items.Length != 5)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("Invalid number of fields: " + items.Length);
			}
			isValid = false;
		}
		else
		{
			characterData.name = items[0];
			int i = 0;
			
			characterData.clan = (Clan)Enum.Parse(typeof(Clan), items[1]);
			i = 0;

			if (!int.TryParse(items[2], out i))
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("Invalid glory");
				}
				isValid = false;
			}
			Glory = i;
			i = 0;

			if (!int.TryParse(items[3], out i))
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("Invalid level");
				}
				isValid = false;
			}
			characterData.level = i;

			if (!DateTime.TryParse(items[4], out TimeOfDeath))
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("Invalid datetime");
				}
				isValid = false;
			}
		}

		if (!isValid && Debug.isDebugBuild)
		{
			Debug.LogError("Invalid CharacterMemory: " + rawData);
		}

	}

	public string ToString()
	{
		return Name + ";" + Clan + ";" + Glory + ";" + Level + ";" + TimeOfDeath;
	}

	/// <summary>
	/// Every value is stored as a string, the form ParseFromHashTable expects, and a null title,
	/// model or skin becomes an empty string.
	/// </summary>
	public string ToJson()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("id", characterData.id.ToString());
		data.Add("name", characterData.name);
		data.Add("title", careerData.title.title ?? string.Empty);
		data.Add("level", characterData.level.ToString());
		data.Add("glory", Glory.ToString());
		data.Add("victories", careerData.victories.ToString());
		data.Add("timeofdeath", TimeOfDeath.ToString());
		data.Add("clan", characterData.clan.ToString());
		data.Add("equipment_count", characterData.selectedEquipment.Count.ToString());

		for (int i = 0; i < characterData.selectedEquipment.Count;i++)
		{
			data.Add("equipment_" + i, characterData.selectedEquipment[i]);
		}

		data.Add("model", characterData.model ?? string.Empty);
		data.Add("skin", characterData.Texture ?? string.Empty);
		data.Add("age", characterData.aging.ToString());
		data.Add("religion", characterData.religion.ToString());

		data.Add("version", careerData.version.ToString());

		data.Add("memory_count", careerData.memories.Count.ToString());
		for (int i = 0;i < careerData.memories.Count;i++)
		{
			data.Add("memory_" + i, careerData.memories[i]);
		}
		data.Add("money", careerData.money.ToString());

		data.Add("gender", characterData.gender.ToString());
		data.Add("memory_version", this.version.ToString());

		return MiniJSON.Json.Serialize(data);
	}
}
