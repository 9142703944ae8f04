using System;
using System.Collections.Generic;
using UnityEngine;
using SaveManagers;

/// <summary>
/// Rewards that the player's lifetime glory unlocks for all characters to come. Unlocks holds the
/// ones reached so far; it is saved and loaded with the rest of the player's data.
/// </summary>
public class UnlockManager : MonoBehaviour
{
	[Serializable]
	public class Unlockable
	{
		public string id;
		public string name;
		public int glory;
	}

	/// <summary>
	/// The unlocks as the save keeps them.
	/// </summary>
	[Serializable]
	public class SavedUnlocks
	{
		public List<Unlockable> unlocks = new List<Unlockable>();
	}

	/// <summary>
	/// Everything that can be unlocked, with the lifetime glory it takes.
	/// </summary>
	public static readonly List<Unlockable> unlockables = new List<Unlockable>() {
		new Unlockable { id = "darkness_clan", name = "Clan of Darkness", glory = 5000 },
		new Unlockable { id = "foreigner", name = "Foreigner", glory = 15000 },
		new Unlockable { id = "shaman", name = "Shaman", glory = 30000 },
		new Unlockable { id = "honor_code", name = "Code of Honor", glory = 60000 }
	};

	public static UnlockManager Instance;

	public List<Unlockable> Unlocks { get; set; }

	void Awake()
	{
		Instance = this;
		Unlocks = new List<Unlockable>();
	}

	public void LoadSyncV1()
	{
		SavedUnlocks saved = SaveManager.Instance.GetSerializable<SavedUnlocks>("Unlocks");
		Unlocks = saved != null && saved.unlocks != null ? saved.unlocks : new List<Unlockable>();
	}

	/// <summary>
	/// The legacy save kept the unlocked ids ';'-separated; unknown ids are dropped.
	/// </summary>
	public static void InitFromLegacy(SaveManagerLegacy saveManager)
	{
		Instance.Unlocks = new List<Unlockable>();
		string[] ids = saveManager.GetString("unlocks").Split(new char[] { CharacterData.separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < ids.Length; i++)
		{
			Unlockable unlockable = unlockables.Find(u => u.id == ids[i]);
			if (unlockable != null && !IsUnlocked(unlockable.id))
			{
				Instance.Unlocks.Add(unlockable);
			}
		}
	}

	/// <summary>
	/// Unlocks everything the lifetime glory has reached, telling the player of each new one.
	/// </summary>
	public static void CheckUnlocks(int totalGlory)
	{
		for (int i = 0; i < unlockables.Count; i++)
		{
			if (totalGlory >= unlockables[i].glory && !IsUnlocked(unlockables[i].id))
			{
				Instance.Unlocks.Add(unlockables[i]);
				OverlayMessageManager.ShowMessage("Unlocked", unlockables[i].name + " is now open to new characters.");
			}
		}
	}

	public static bool IsUnlocked(string id)
	{
		return Instance.Unlocks.Exists(u => u.id == id);
	}
}
