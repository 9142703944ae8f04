using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps which one-time messages to the player have been shown, so that none is shown twice. The
/// record is saved with the player's data.
/// </summary>
public class PriorityMessageManager : MonoBehaviour
{
	/// <summary>
	/// The shown messages as the save keeps them.
	/// </summary>
	[Serializable]
	public class SavedMessages
	{
		public List<string> shown = new List<string>();
	}

	/// <summary>
	/// Where the oldest versions kept the shown messages, ';'-separated.
	/// </summary>
	private const string legacyPrefsKey = "priority_messages_shown";

	public static PriorityMessageManager Instance;

	public SavedMessages messages = new SavedMessages();

	void Awake()
	{
		Instance = this;
	}

	public void InitSyncV2()
	{
		messages = SaveManager.Instance.LocalSave.priorityMessages ?? new SavedMessages();
	}

	public void InitSyncV1()
	{
		messages = SaveManager.Instance.GetSerializable<SavedMessages>("PriorityMessages") ?? new SavedMessages();
	}

	/// <summary>
	/// Takes the shown messages from where the oldest versions kept them, and removes them there.
	/// </summary>
	public static void MigrateSaveManager()
	{
		Instance.messages = new SavedMessages();
		string[] ids = PlayerPrefs.GetString(legacyPrefsKey).Split(new char[] { CharacterData.separatorLevel2 }, StringSplitOptions.RemoveEmptyEntries);
		Instance.messages.shown.AddRange(ids);
		PlayerPrefs.DeleteKey(legacyPrefsKey);
	}
}
