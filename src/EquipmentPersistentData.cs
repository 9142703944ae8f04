using System;
using System.Collections.Generic;
using SaveManagers;

/// <summary>
/// Equipment that outlives the character: what the player has paid Epic Points for is kept here
/// and saved with the player's data, so it is not lost with a death.
/// </summary>
[Serializable]
public class EquipmentPersistentData
{
	public static EquipmentPersistentData Current = new EquipmentPersistentData();

	public List<string> boughtEquipment = new List<string>();

	/// <summary>
	/// With reset the kept equipment starts empty instead of being read from the save.
	/// </summary>
	public static void InitSyncV2(bool reset)
	{
		Current = reset ? null : SaveManager.Instance.LocalSave.equipment;
		if (Current == null)
		{
			Current = new EquipmentPersistentData();
		}
	}

	public static void InitSyncV1(bool reset)
	{
		Current = reset ? null : SaveManager.Instance.GetSerializable<EquipmentPersistentData>("EquipmentPersistentData");
		if (Current == null)
		{
			Current = new EquipmentPersistentData();
		}
	}

	/// <summary>
	/// The legacy save kept the bought equipment ';'-separated.
	/// </summary>
	public static void MigrateSaveManager(SaveManagerLegacy saveManager)
	{
		Current = new EquipmentPersistentData();
		string[] ids = saveManager.GetString("equipment_bought").Split(new char[] { CharacterData.separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < ids.Length; i++)
		{
			if (!Current.boughtEquipment.Contains(ids[i]))
			{
				Current.boughtEquipment.Add(ids[i]);
			}
		}
	}
}
